/*
 * Adds logging configuration support and registers the browser console logger provider as a
 * singleton. TryAddEnumerable skips the registration if the same provider type is already present.
 */
using TordeTra.Client.Providers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Configuration;

namespace TordeTra.Shell.Client.Logger;

public static class BrowserLoggerExtensions
{
    public static ILoggingBuilder AddCustomLogger(this ILoggingBuilder builder)
    {
        builder.AddConfiguration();

        builder.Services.TryAddEnumerable(
            ServiceDescriptor.Singleton<ILoggerProvider, BrowserLoggerProvider>());

        return builder;
    }
}
