/*
 * List subclasses with queue and stack operations. TryDequeue takes index 0 and shifts the rest,
 * and TryPop takes the last item. Both return false with a default value when empty, and indexed
 * Remove and LINQ still work.
 */
using System.Diagnostics.CodeAnalysis;

namespace TordeTra.Shell.Server.Hubs.Utils;
internal class ListBasedQueue<T> : List<T> {
    public bool TryDequeue([MaybeNullWhen(false)] out T result) {
        if (Count == 0) {
            result = default;
            return false;
        }
        result = this[0];
        RemoveAt(0);
        return true;
    }
    public void Enqueue(T item) => Add(item);
}

internal class ListBasedStack<T> : List<T> {
    public bool TryPop([MaybeNullWhen(false)] out T result) {
        if (Count == 0) {
            result = default;
            return false;
        }
        result = this[Count - 1];
        RemoveAt(Count - 1);
        return true;
    }
    public void Push(T item) => Add(item);
}
