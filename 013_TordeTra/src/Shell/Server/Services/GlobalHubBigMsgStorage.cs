/*
 * Holds messages in the memory cache under a Guid for one-time pickup. SaveMsg stores or
 * overwrites an entry that expires one minute later, and GetMsg returns it once and removes it.
 */
using Microsoft.Extensions.Caching.Memory;
using System.Diagnostics.CodeAnalysis;

namespace TordeTra.Shell.Server.Services;

public class GlobalHubBigMsgStorage<T>: IGlobalHubBigMsgStorage<T>
{
    private IMemoryCache _memoryCache;
    private readonly MemoryCacheEntryOptions _cacheOptions;
    private object _lock=new object();
    public GlobalHubBigMsgStorage(IMemoryCache cache)
    {
        this._memoryCache = cache;
        this._cacheOptions = new MemoryCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(1)
        };
    }

    public bool GetMsg(Guid id, [MaybeNullWhen(false)] out T ms)
    {
        // Reading and removing under one lock means two concurrent callers can never both receive
        // the same message.
        lock(_lock)
        {
            ms = _memoryCache.Get<T>(id);
            if(ms!=null)
            {
                _memoryCache.Remove(id);
                return true;
            }
            return false;
        }

    }

    public void SaveMsg(Guid id, T ms)
    {
        lock (_lock)
            _memoryCache.Set(id, ms, _cacheOptions);
    }
}
