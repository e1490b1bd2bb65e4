/*
 * Holds the process-wide ISharedLogger. It starts as a DefaultSharedLogger, which prints every
 * level unchanged through Console.WriteLine. SetLogger replaces it, printing a warning only when a
 * non-default logger is being replaced. Creating the default instance also runs the
 * BaseSharedLogger constructor, so the shared ServerLogger exists from the start.
 */
namespace TordeTra.Shared.Logging
{
	public class SharedLoggerManager
	{
		private static ISharedLogger _instance = new DefaultSharedLogger();

		public static void SetLogger(ISharedLogger logger)
		{
			if (_instance is not DefaultSharedLogger)
			{
				Console.WriteLine("WARNING! Resetting shared logger!");
			}

			_instance = logger;
		} // SetLogger

		public static ISharedLogger GetLogger()
		{
			return _instance;
		} // GetLogger
	} // class SharedLoggerManager

	public class DefaultSharedLogger : BaseSharedLogger
	{
		public DefaultSharedLogger()
		{
		}

		public override void Info(string message)
		{
			Console.WriteLine(message);
		}

		public override void Error(string message)
		{
			Console.WriteLine(message);
		}

		public override void Log(string message)
		{
			Console.WriteLine(message);
		}

		public override void Warning(string message)
		{
			Console.WriteLine(message);
		}

		public override void Debug(string message)
		{
			Console.WriteLine(message);
		}
	} // class DefaultSharedLogger
} // namespace TordeTra.Shared.Logging
