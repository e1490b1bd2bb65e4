/*
 * Keeps values by Guid; GetMsg returns false when none is stored.
 */
using System.Diagnostics.CodeAnalysis;

namespace TordeTra.Shell.Server.Services;

public interface IGlobalHubBigMsgStorage<T>
{
    bool GetMsg(Guid id, [MaybeNullWhen(false)] out T ms);
    void SaveMsg(Guid id, T ms);
}
