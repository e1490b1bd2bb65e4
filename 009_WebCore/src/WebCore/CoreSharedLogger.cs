/*
 * Adapts the shared logger base to Microsoft.Extensions.Logging by sending each severity method to
 * the matching level on the inherited _logger.
 */
using TordeTra.Shared;
using TordeTra.Shared.Logging;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace WebCore
{
    public class CoreSharedLogger : BaseSharedLogger
    {
        public CoreSharedLogger() : base() { }

        public override void Info(string message)
        {
            _logger.LogInformation(message);
        }
        /// <summary>
        /// Plain Log messages go out at Trace, the lowest level.
        /// </summary>
        public override void Log(string message)
        {
            _logger.LogTrace(message);
        }
        public override void Warning(string message)
        {
            _logger.LogWarning(message);
        }
        public override void Error(string message)
        {
            _logger.LogError(message);
        }
        public override void Debug(string message)
        {
            _logger.LogDebug(message);
        }
    }
}
