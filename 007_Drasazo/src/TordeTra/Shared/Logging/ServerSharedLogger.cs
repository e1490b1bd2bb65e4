/*
 * Implements the shared logger methods by mapping each one onto a ServerLogger level on the static
 * _logger, with Log going to the Trace level.
 */
namespace TordeTra.Shared.Logging;

public class ServerSharedLogger : BaseSharedLogger
{
    public ServerSharedLogger()
    {
    }

    public override void Info(string message)
    {
        _logger.LogInformation(message);
    }

    public override void Log(string message)
    {
        _logger.LogTrace(message);
    }

    public override void Error(string message)
    {
        _logger.LogError(message);
    }

    public override void Warning(string message)
    {
        _logger.LogWarning(message);
    }

    public override void Debug(string message)
    {
        _logger.LogDebug(message);
    }
} // class ServerSharedLogger
