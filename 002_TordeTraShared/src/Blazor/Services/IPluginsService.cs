/*
 * Client-side plugin management: lists plugins, optionally by type, finds them by Guid, starts and
 * stops their backends, reads backend status and logs, and maps a plugin to the component type
 * that renders it. InitAsync receives browser local and session storage, and two events report
 * list changes and per-plugin state changes.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Plugins;
using static TordeTra.Shared.Tools.ProcessWatcher;
using Blazored.LocalStorage;
using Blazored.SessionStorage;

namespace TordeTra.Shared.Blazor.Services;

public interface IPluginsService
{
    event Action? OnPluginsListUpdated;
    event Action<Guid, ProcessStatusEnum>? OnPluginStateChanged;

    Task ApplyAuthHeader(ISessionStorageService sessionStorage);
    void AttemptToStartBackend(Guid id);
    void AttemptToStopBackend(Guid id);
    Task<ProcessStatusEnum> GetPluginBackendStatus(Guid id);
    IPluginInfo? GetPluginById(Guid id);
    Task<List<LogMessage>> GetPluginLogs(Guid id);
    List<IPluginInfo> GetPlugins();
    List<IPluginInfo> GetPlugins(PluginType pluginType);
    Type GetPluginRenderFragment(IPluginInfo pluginInfo);
    JProductInfo GetProductInfo();
    WFRInfo? GetUIPluginFileRevisionInfo(Guid id);
    Task InitAsync(ILocalStorageService localStorage, ISessionStorageService sessionStorage);
    bool IsHubConnected();
}
