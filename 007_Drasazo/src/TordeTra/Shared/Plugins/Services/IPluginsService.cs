/*
 * Declares plugin lookup and backend control keyed by plugin Guid, plus an event raised when the
 * plugin list changes.
 */
using System.IO.Pipelines;
using System.Runtime.InteropServices;
using TordeTra.Shared.Interop;
using TordeTra.Shared.Logging;
using TordeTra.Shared.Models.Auth;
using static TordeTra.Shared.Tools.ProcessWatcher;

namespace TordeTra.Shared.Plugins.Services;

public interface IPluginsService
{
    event Action OnPluginsListUpdated;

    List<IPluginInfo> GetPlugins();
    IPluginInfo GetPluginById(Guid id);

    /// <summary>
    /// Status is returned asynchronously, but start and stop return nothing, so only a later status
    /// query shows their outcome.
    /// </summary>
    Task<ProcessStatusEnum> GetPluginBackendStatus(Guid id);
    void AttemptToStartBackend(Guid id);
    void AttemptToStopBackend(Guid id);
    Task<List<string>> GetPluginLog(Guid id, int startIndex, int count);
    void InvokeRemoteMethod(Guid id, string methodName, params object[] args);
}
