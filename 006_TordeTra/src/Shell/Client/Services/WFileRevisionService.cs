/*
 * Provides revision info for the entry assembly, the executing assembly and plugin assemblies, and
 * caches each result in a process-wide dictionary. The entry and executing assemblies are
 * downloaded from the _framework folder through the API client and parsed as WebAssembly modules.
 * Plugin streams are parsed as PE images.
 */
using TordeTra.Shared.Models;
using System.Reflection;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shell.Client.Services.WFileRevision;
using System.Collections.Concurrent;

namespace TordeTra.Shell.Client.Services;

public class WFileRevisionService : IFileRevisionService
{
    /// <summary>
    /// Static, so every service instance shares one cache. ConcurrentDictionary allows lookups and
    /// writes from several threads at once.
    /// </summary>
    private static readonly ConcurrentDictionary<string, WFRInfo> _frInfoCache = new();
    private HttpClient _httpClient;

    public WFileRevisionService(IHttpClientFactory clientFactory)
    {
        _httpClient = clientFactory.CreateClient("API");
    }

    #region IWFileRevision

    public async Task<WFRInfo> ProgramRevision()
    {
        var pAssembly = Assembly.GetEntryAssembly();
        if (pAssembly == null)
        {
            throw new NullReferenceException("Can't find program assembly, unmanaged code?");
        }
        return await GetFRInfoForAssembly(pAssembly);
    }

    public async Task<WFRInfo> ThisBinaryRevision()
    {
        var thisAssembly = Assembly.GetExecutingAssembly();
        return await GetFRInfoForAssembly(thisAssembly);
    }

    /// <summary>
    /// A parse failure is logged, and an empty WFRInfo is cached and returned instead, so later
    /// lookups for that name also get the empty result. On success the stream stays open and is
    /// rewound for the caller.
    /// </summary>
    public WFRInfo AddPluginsFileRevisionInfo(Stream assemblyStr, string assemblyName)
    {
        WFRInfo fri = new WFRInfo();
        try
        {
            fri = WFileRevisionParser.BinaryRevision(assemblyStr, false, shouldCloseStream: false);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"file revision is bad {ex}");
        }
        // The indexer replaces any earlier entry stored under the same name.
        _frInfoCache[assemblyName] = fri;
        return fri;
    }

    public WFRInfo? GetFromCacheFileRevisionInfo(string assemblyName)
    {
        return _frInfoCache.GetValueOrDefault(assemblyName);
    }

    #endregion

    public async Task<WFRInfo> GetFRInfoForAssembly(Assembly ass)
    {
        var fileName = ass.GetName().Name;
        if (string.IsNullOrEmpty(fileName))
        {
            throw new FileNotFoundException("File name or path is empty!");
        }

        if (IsWasmAssembly(ass))
        {
            fileName += ".wasm";
        }
        else
        {
            fileName += ".wasm";
        }

        // The cache key is the name with the suffix added, so assembly "App" is cached as
        // "App.wasm".
        if (_frInfoCache.TryGetValue(fileName, out var fri))
        {
            return fri;
        }

        try
        {
            // A relative path resolved against the HttpClient's base address, for example
            // _framework/App.wasm.
            var pathToFile = Path.Combine("_framework", fileName);
            Console.WriteLine("Path: " + pathToFile);
            var fs = new MemoryStream(await _httpClient.GetByteArrayAsync(pathToFile));
            Console.WriteLine("resp != null" + fs?.ToString() != null);
            var res = WFileRevisionParser.BinaryRevision(fs, true, true);
            _frInfoCache[fileName] = res;
            return res;

        }
        catch (Exception ex)
        {
            // Any failure, whether in the download or the parsing, is wrapped in a
            // FileNotFoundException with the original as the inner exception.
            throw new FileNotFoundException("Can't load file, see inner exception", ex);
        }
    }

    /// <summary>
    /// Looks up a type by its full name in the given assembly and returns true only when that type
    /// exists there.
    /// </summary>
    public static bool IsWasmAssembly(Assembly assembly)
    {
        return assembly.GetType("Mono.WebAssembly.Interop.MonoWebAssemblyJSRuntime") != null;
    }
}
