/*
 * Keeps uploaded files in memory for a short time under a new Guid, in one static dictionary
 * shared by all callers and guarded by locking on that dictionary. Each entry schedules its own
 * removal when it is created: after three minutes it takes itself out of the dictionary and
 * disposes its stream.
 */
using Microsoft.AspNetCore.Http;

namespace TordeTra.Shell.Server.Store;
public class FileInMemoryStore
{
    private static Dictionary<Guid, FileInMemory> store = new Dictionary<Guid, FileInMemory>();
    public static MemoryStream? GetFile(Guid id)
    {
        FileInMemory? file;
        lock (store)
        {
            store.TryGetValue(id, out file);
        }

        // Returns the stored stream itself, not a copy, or null for an unknown id or once the
        // entry has expired.
        return file?.Get();
    }
    public static async Task<Guid> AddFile(IFormFile file)
    {
        MemoryStream stream = new MemoryStream();
        await file.CopyToAsync(stream);
        return AddFileFromStream(stream);
    }

    private class FileInMemory : IDisposable
    {
        private readonly MemoryStream _file;
        private CancellationToken token;
        /// <summary>
        /// Task.Delay counts milliseconds, so 3 * 60_000 is 180000 ms, which is three minutes.
        /// </summary>
        private const int STORE_TIMEOUT = 3 * 60_000;
        public FileInMemory(MemoryStream file)
        {
            _file = file;
            //тут удаление запланировали    
            WaitForDispose();
        }

        private async void WaitForDispose()
        {
            token = new CancellationToken();
            await Task.Delay(STORE_TIMEOUT, token);
            lock (store)
            {
                // The entry does not know its own Guid, so it finds the key by scanning for the
                // dictionary value that is this instance.
                var key = store.FirstOrDefault(p => p.Value == this).Key;
                store.Remove(key);
            }
            Dispose();
        }
        public MemoryStream Get()
        {
            return _file;
        }

        public void Dispose()
        {
            _file.Dispose();
        }
    }

    public static Guid AddFileFromStream(MemoryStream stream)
    {
        var id = Guid.NewGuid();
        var entry = new FileInMemory(stream);
        lock (store)
        {
            store.Add(id, entry);
        }

        return id;
    }
}
