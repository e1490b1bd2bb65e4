/*
 * Sends log messages to the browser console through JS interop and puts the logger's name in front
 * of each message. Each supported level maps to a console function, and any other level is
 * dropped.
 */
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TordeTra.Shell.Client.Logger;

public sealed class BrowserLogger(IJSRuntime jsRuntime, string name) : ILogger
{

    private readonly IJSRuntime _jsRuntime = jsRuntime;
    private readonly string name = name;

    /// <summary>
    /// Error and Critical both use console.error. IsEnabled treats any level missing from this
    /// table, such as Trace, as disabled.
    /// </summary>
    private static readonly Dictionary<LogLevel, string> LogMethods =
        new()
        {
            [LogLevel.Debug] = "console.log",
            [LogLevel.Information] = "console.info",
            [LogLevel.Warning] = "console.warn",
            [LogLevel.Error] = "console.error",
            [LogLevel.Critical] = "console.error",
        };

    public IDisposable BeginScope<TState>(TState state) => null;

    public bool IsEnabled(LogLevel logLevel)
    {
        return LogMethods.ContainsKey(logLevel);
    }

    public void Log<TState>(
        LogLevel logLevel,
        EventId eventId,
        TState state,
        Exception exception,
        Func<TState, Exception, string> formatter)
    {
        if (!IsEnabled(logLevel))
        {
            return;
        }

        ArgumentNullException.ThrowIfNull(formatter, nameof(formatter));

        // The returned ValueTask is discarded, so Log returns before the console call finishes.
        // For example, name "App" with message "started" at Information becomes console.info("App:
        // started").
        _ = _jsRuntime.InvokeVoidAsync(LogMethods[logLevel], $"{name}: {formatter(state, exception)}");
    }
}
