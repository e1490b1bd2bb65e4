using Drasazo;

namespace TordeTra.Shared.Logging;

/// <summary>
/// Abstract base of the shared loggers; every subclass writes through one static ServerLogger,
/// created by the first constructor that runs.
/// </summary>
public abstract class BaseSharedLogger : ISharedLogger
{
	protected static ServerLogger _logger;

	public abstract void Info(string message);
	public abstract void Log(string message);
	public abstract void Warning(string message);
	public abstract void Error(string message);
	public abstract void Debug(string message);

	public BaseSharedLogger()
	{
		if (_logger == null)
		{
			_logger = new ServerLogger();
		}
	}

	/// <summary>
	/// Because _logger is static, this redirects output for every instance of every subclass.
	/// </summary>
	public void SetManagedLogger(ManagedAssemblyLoggerMarshal managedLogger)
	{
		_logger.SetManagedLogger(managedLogger);
	}

} // class BaseSharedLogger
