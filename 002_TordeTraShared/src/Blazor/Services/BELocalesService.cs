/*
 * Loads translation JSON files from the platform locale folder under a fixed language subfolder,
 * resolves their includes and nested contexts recursively, and caches one LocalesService per file
 * path. The constructor starts loading a preset list in the background and raises LoadedComplete
 * when it ends. A path not yet cached is loaded on demand, blocking or awaited, and a lock guards
 * the shared dictionary.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Tools;
using TordeTra.Tools;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using System.Text.Json;

namespace TordeTra.Shared.Blazor.Services;

[UnsupportedOSPlatform("browser")]
public class BELocalesService : ICacheLocalesService
{
    public event Action? LoadedComplete;

    /// <summary>
    /// Subfolder placed between LocalePath and every requested file name.
    /// </summary>
    const string LANG = "rus";
    
    Dictionary<string, ILocalesService> _parsedFilesDict = [];

    readonly object _dictLock = new();

    /// <summary>
    /// Init is not awaited, so the constructor returns before loading finishes; callers that need
    /// the preset files should wait for LoadedComplete.
    /// </summary>
    public BELocalesService(string[] filePaths)
    {

        Init(filePaths);
    }


    private async Task Init(string[] filePaths)
    {
        foreach (var filePath in filePaths)
        {
            try
            {
                await AddLocalizationFile(filePath);
            }
            catch
            {
                // A file that fails to load is skipped so the remaining files still load.
            }
        }

        LoadedComplete?.Invoke();
    }


    /// <summary>
    /// Includes are inserted first, then contexts, then this object's own content; because
    /// InsertTranslates keeps the first value for a key, an included file wins over a later
    /// duplicate.
    /// </summary>
    private async Task Parse(ILocalesService locale, TRJSONObject trJsonObj)
    {

        foreach (var include in trJsonObj.Include)
        {
            var @result = await GetParsedFileByNameFromCache(include);
            if (result != null)
                await Parse(locale, @result);

        }

        if (trJsonObj.Contexts != null)
        {
            foreach (var context in trJsonObj.Contexts)
            {
                var @result = JsonSerializer.Deserialize<TRJSONObject>(context!);
                if (@result != null)
                    await Parse(locale, @result);
            }
        }

        if (trJsonObj.Content != null)
        {
            var content = trJsonObj.Content.AsObject();
            locale.InsertTranslates(content, trJsonObj.Context);
        }
    }


    /// <summary>
    /// Reads and deserializes LocalePath/rus/fileName on every call; any failure returns an empty
    /// TRJSONObject, so null only comes back when the file itself deserializes to null.
    /// </summary>
    private async Task<TRJSONObject?> GetParsedFileByNameFromCache(string fileName)
    {
        try
        {
            var localePath = ((CommonDrasazoEnvironment)PlatformDrasazoEnvironment.Instance).LocalePath;

            var json = await File.ReadAllTextAsync(Path.Combine(localePath!, LANG, fileName));

            return JsonSerializer.Deserialize<TRJSONObject?>(json);
        }
        catch
        {
            return new TRJSONObject();
        }
    }

    public ILocalesService GetLocalizationForFile(string filePath)
    {
        try
        {

            if (!TryGetCached(filePath, out _))
            {
                // Blocks the calling thread until the load, run on the thread pool, has finished.
                Task.Run(() => AddLocalizationFile(filePath)).GetAwaiter().GetResult();
            }

            // If loading failed the path is still uncached, so an empty LocalesService comes back
            // and its indexers return the key unchanged.
            return !TryGetCached(filePath, out var @result) ? new LocalesService() : @result;
        }
        catch
        {
            return new LocalesService();
        }
    }

    public async Task<ILocalesService> GetLocalizationForFileAsync(string filePath)
    {
        try
        {
            if (!TryGetCached(filePath, out _))
            {
                await AddLocalizationFile(filePath);
            }

            return !TryGetCached(filePath, out var @result) ? new LocalesService() : @result;
        }
        catch
        {
            return new LocalesService();
        }
    }

    private async Task AddLocalizationFile(string filePath)
    {
        LocalesService locale = new();
        var result = await GetParsedFileByNameFromCache(filePath);
        if (result != null)
        {
            await Parse(locale, result);
            // TryAdd keeps the first result when two loads of the same path finish together.
            lock (_dictLock)
                this._parsedFilesDict.TryAdd(filePath, locale);
        }
    }

    private bool TryGetCached(string filePath, [MaybeNullWhen(false)] out ILocalesService locale)
    {
        lock (_dictLock)
            return _parsedFilesDict.TryGetValue(filePath, out locale);
    }
}
