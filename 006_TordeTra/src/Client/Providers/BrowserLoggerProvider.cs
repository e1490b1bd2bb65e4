/*
 * Hands out one browser logger per category name and caches it for later requests. Category names
 * match regardless of case, and every logger gets the JS runtime passed to the constructor.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using TordeTra.Shell.Client.Logger;

namespace TordeTra.Client.Providers
{
    public sealed class BrowserLoggerProvider : ILoggerProvider
    {
        private IJSRuntime jsRuntime;
        private readonly ConcurrentDictionary<string, BrowserLogger> loggers = new(StringComparer.OrdinalIgnoreCase);

        public BrowserLoggerProvider(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        public ILogger CreateLogger(string categoryName) => loggers.GetOrAdd(
            categoryName,
            name => new BrowserLogger(jsRuntime ,name)
        );

        /// <summary>
        /// Disposing only empties the cache; a later CreateLogger call builds fresh loggers.
        /// </summary>
        public void Dispose() => loggers.Clear();
    }
}
