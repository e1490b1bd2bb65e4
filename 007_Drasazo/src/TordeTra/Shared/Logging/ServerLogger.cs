/*
 * Writes log messages at a chosen level either to standard output or, once SetManagedLogger has
 * been called, to a ManagedAssemblyLoggerMarshal. The level methods all funnel into WriteLog,
 * which holds a static lock so calls from any instance do not interleave.
 */
using Drasazo;
using Microsoft.Extensions.Logging;

namespace TordeTra.Shared.Logging;

public class ServerLogger
{
	ManagedAssemblyLoggerMarshal? _managedLogger;
	StreamWriter _consoleWriter;
	/// <summary>
	/// Never assigned here, so it keeps the default LogLevel.Trace and no level is filtered out.
	/// </summary>
	LogLevel _minLevel;

	public ServerLogger()
	{
		// The 0x4000 (16384-byte) buffer is flushed after each console line in WriteLog.
		_consoleWriter = new StreamWriter(
		 Console.OpenStandardOutput(), leaveOpen: false,
		 encoding: null,
		 bufferSize: 0x4000
	 );
	}

	public void SetManagedLogger(ManagedAssemblyLoggerMarshal managedLogger)
	{
		_managedLogger = managedLogger;
		_consoleWriter.WriteLine($"setting managedLogger: {managedLogger}");
	}

	public void LogTrace(string message)
	{
		WriteLog(message, LogLevel.Trace);
	}

	public void LogInformation(string message)
	{
		WriteLog(message, LogLevel.Information);
	}

	public void LogError(string message)
	{
		WriteLog(message, LogLevel.Error);
	}

	public void LogDebug(string message)
	{
		WriteLog(message, LogLevel.Debug);
	}

	public void LogWarning(string message)
	{
		WriteLog(message, LogLevel.Warning);
	}

	private void WriteLog(string message, LogLevel logLevel)
	{
		lock (_writeLocker)
		{
			if (logLevel >= _minLevel)
			{
				if (_managedLogger == null)
				{

					// Console prefix is the level's first letter in upper case; Warning prints as
					// "[W] message".
					_consoleWriter.WriteLine($"[{logLevel.ToString().ToUpper()[0]}] {message}");
					_consoleWriter.Flush();
				}
				else
				{
					// With a managed logger, Debug messages are not forwarded, and Trace or any
					// other unlisted level goes to LogMessage.
					switch (logLevel)
					{
						case LogLevel.Debug:
							{
								break;
							}
						case LogLevel.Information:
							{
								_managedLogger.LogInformation(message);
								break;
							}
						case LogLevel.Warning:
							{
								_managedLogger.LogWarning(message);
								break;
							}
						case LogLevel.Error:
							{
								_managedLogger.LogError(message);
								break;
							}
						default:
							{
								_managedLogger.LogMessage(message);
								break;
							}
					}
				}
			}
		} // lock

	}

	static readonly object _writeLocker = new();
} // class ServerLogger
