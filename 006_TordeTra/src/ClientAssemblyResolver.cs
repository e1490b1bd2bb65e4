/*
 * Hooks the app domain's AssemblyResolve event so that a failed assembly lookup is answered with
 * an already loaded assembly that has the same simple name. The constructor fills the static
 * fields (the "API" HttpClient, the logger and the plugins proxy client) that the static handler
 * reads. The handler returns null until a constructor has run, so an instance has to exist for the
 * resolver to match anything. The constructor also starts setting the bearer header from session
 * storage without waiting for it to finish.
 */
using Blazored.SessionStorage;
using Microsoft.Extensions.Logging;


namespace TordeTra
{
    using System.IO;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using TordeTra.Shared.ProxyClients;


    public class ClientAssemblyResolver
    {
        /// <summary>
        /// Static so the static resolver handler can read it; each new instance overwrites it.
        /// </summary>
        private static HttpClient? _httpClient;

        private static ILogger<ClientAssemblyResolver>? _logger;

        private static PluginsProxyClient<ClientAssemblyResolver>? _pluginsClient;


        public ClientAssemblyResolver(IHttpClientFactory httpFactory, ISessionStorageService sessionStorage, ILogger<ClientAssemblyResolver> logger)
        {
            _httpClient = httpFactory.CreateClient("API");
            _logger = logger;

            _pluginsClient = new PluginsProxyClient<ClientAssemblyResolver>(_httpClient, logger);

            ApplyAuthHeader(sessionStorage);
        }

        /// <summary>
        /// Falls back to the console when no instance has set the logger yet, as when ApplyResolver
        /// runs before any constructor.
        /// </summary>
        private static void PrintLog(string data)
        {
            if (_logger != null)
            {
                _logger.LogDebug(data);
            }
            else
            {
                Console.WriteLine(data);
            }
        }

        /// <summary>
        /// Runs as async void from the constructor, so the header may be set after the constructor
        /// returns, and an exception here never reaches the caller. Quote characters are removed
        /// from the token, so "abc" with quotes becomes abc. An empty or missing token clears the
        /// header.
        /// </summary>
        private async void ApplyAuthHeader(ISessionStorageService sessionStorage)
        {
            if (_httpClient == null)
            {
                return;
            }

            var token = await sessionStorage.GetItemAsStringAsync("accessToken");

            _httpClient.DefaultRequestHeaders.Authorization = !string.IsNullOrEmpty(token)
                ? new AuthenticationHeaderValue("Bearer", token.Replace("\"", ""))
                : null;
        }

        
        /// <summary>
        /// Each call adds another handler, so calling it twice makes both handlers run for every
        /// lookup.
        /// </summary>
        public static void ApplyResolver()
        {
            PrintLog($"apply resolver: {typeof(ClientAssemblyResolver)}");

            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                PrintLog($"resolving {args.Name} assembly...");
                if ((_httpClient == null) || (_pluginsClient == null))
                {
                    return null;
                }

                try
                {
                    var assemblyName = args.Name.Split(',')[0];

                    // Satellite resource assemblies are answered with null instead of a loaded
                    // assembly of the same name.
                    if (assemblyName.EndsWith(".resources"))
                    {
                        return null;
                    }

                    // Plug-in assemblies and their references are loaded from the server into the
                    // default context by simple name; a reference asking for another version of
                    // one of them gets the loaded copy.
                    return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == assemblyName);
                }
                catch (Exception)
                {
                    // Any failure while matching leaves the lookup unresolved instead of throwing
                    // out of the event handler.
                    return null;
                }
            };
        }

        /// <summary>
        /// Asks the plugins proxy for an assembly stream by full name; it needs a constructor to
        /// have run first, because the proxy field is null until then.
        /// </summary>
        private static async Task<Stream?> LoadAssemblyFromServer(string assemblyName)
        {
            var assemblyStream = await _pluginsClient!.GetAssemblyByFullName(assemblyName);

            return assemblyStream;
        }
    }
}
