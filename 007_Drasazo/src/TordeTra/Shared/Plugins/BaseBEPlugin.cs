/*
 * Runs the back end of a plugin process. The constructor reads the start arguments, sets up
 * logging, and when an rpcUri is given it builds the hub clients and starts a background task.
 * That task waits for the web server, then connects the plugin's hub client, then the WebCore
 * client, in that order. WaitForConnected awaits this task, and CancelConnection stops it through
 * the token source that every wait loop checks. Once WebCore is connected, system state events
 * keep _core in step with whether the first reported process status is Started. DisposeAsync
 * releases the core, then both clients, then calls the virtual overload.
 */
using Drasazo;
using Drasazo.Interop;
using TordeTra.FileRevision;
using TordeTra.Shared;
using TordeTra.Shared.Common;
using TordeTra.Shared.Interop;
using TordeTra.Shared.Logging;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using System.Runtime.Versioning;
using static TordeTra.Shared.Tools.Helpers;
using Process = System.Diagnostics.Process;

namespace TordeTra.Shared.Plugins;

/// <summary>
/// The two enum type parameters are only passed on to BackEndHubClient. Subclasses add their own
/// cleanup by overriding DisposeAsync(bool). The attribute marks the type as unsupported on the
/// browser platform for the platform analyzer.
/// </summary>
[UnsupportedOSPlatform("browser")]
public class BaseBEPlugin<MethodsEnum, TopicsEnum> : IAsyncDisposable 
    where MethodsEnum: Enum 
    where TopicsEnum: Enum 
{
    /// <summary>
    /// Stays null when no rpcUri argument is given, and WebCoreClientConnect then skips its work.
    /// </summary>
    protected string _baseUrl;
    protected ServerSharedLogger _logger;
    protected IPluginInfo _pluginInfo;
    protected BackEndHubClient<MethodsEnum, TopicsEnum> _client;
    /// <summary>
    /// Created only for plugins that are not the WebCore plugin, so it can be null while _client is
    /// set.
    /// </summary>
    protected WebCoreFEProxy _webCoreClient;
    /// <summary>
    /// Null means no core interface is held. TryGetCore sets it, and a non-Started system state or
    /// disposal clears it.
    /// </summary>
    protected CoreMarshal? _core;
    protected ParentProcessSlave? _parentProcessSlave;
    protected Task? _waitTask;
    /// <summary>
    /// One source shared by the wait task, every connect loop and WaitForConnected, so a single
    /// Cancel stops all of them.
    /// </summary>
    protected CancellationTokenSource? _clientConnectCTS;

    public event Action OnWebCoreClientConnected;
    public event Action OnClientConnected;
    public event Action<CoreMarshal> OnCoreObtain;

    public BaseBEPlugin(IPluginInfo pluginInfo, string[] args) {
        _logger = new ServerSharedLogger();
        SharedLoggerManager.SetLogger(_logger);
        
        _pluginInfo = pluginInfo;

        var progRev = FileRevisionT.ProgramRevision();
        // Empty when no revision date is known. Otherwise the date is parsed and reformatted with
        // the "G" general date/time pattern.
        var fileRevDt = progRev?.FInfo?.FileRevisionDate == null ? "" : DateTime.Parse(progRev!.FInfo.FileRevisionDate).ToString("G");
        _logger.Debug($"BackEnd for \"{_pluginInfo.GetName()}\" version: {progRev?.FInfo?.FileVersion}, date: {fileRevDt}");

        var startArgs = ParseStartArguments(args);
        // A parent watcher is created only when parentId is present and parses as an int.
        if(startArgs.TryGetValue("parentId", out var parentIdStr) && int.TryParse(parentIdStr, out var parentPID)) {
            _parentProcessSlave = new ParentProcessSlave(parentPID);
        }

        // Without rpcUri no clients, token source or wait task are created, so WaitForConnected
        // throws.
        if(startArgs.TryGetValue("rpcUri", out string baseUrlStr)) {
            SharedLoggerManager.GetLogger()!.Debug("baseUrl: " + baseUrlStr);
            _baseUrl = baseUrlStr;

            var isWebCorePlugin = false;
            // Defaults to false when the argument is missing or not a valid bool. For example,
            // "True" parses but "yes" does not.
            if(startArgs.TryGetValue("webCorePlugin", out var isWebCorePlugStr) && bool.TryParse(isWebCorePlugStr, out var isWebCorePlug)) {
                isWebCorePlugin = isWebCorePlug;
            }

            var hubUri = Helpers.MakeHubUriTo(pluginInfo.GetHubType(), baseUrlStr!);
            var webCoreHubUri = Helpers.MakeHubUriTo(HubConstants.HubTypes.WebCore, baseUrlStr!);

            // An ordinary plugin connects to the hub of its own hub type and also gets a WebCore
            // front-end client. The WebCore plugin itself points its back-end client at the
            // WebCore hub and gets no separate WebCore client.
            if(!isWebCorePlugin) {
                _client = new BackEndHubClient<MethodsEnum, TopicsEnum>(_pluginInfo, hubUri);

                WebCorePluginInfo webCorePluginInfo = new();
                var webCoreFeClient = webCorePluginInfo.MakeFrontEndHubClient(this, webCoreHubUri, null, new());
                _webCoreClient = new(webCoreFeClient);
            } else {
                _client = new BackEndHubClient<MethodsEnum, TopicsEnum>(_pluginInfo, webCoreHubUri);
            }

            _clientConnectCTS = new();

            // Hub connections start only after the web server is detected. Because .Wait() is
            // used, any failure surfaces as an AggregateException that faults the task.
            _waitTask = Task.Run(() => {
                WaitForWebserver().Wait();
                ClientConnect().Wait();
                WebCoreClientConnect().Wait();
            });
        }
    }

    /// <summary>
    /// Blocks the calling thread, polling once a second until the host terminates the assembly. If
    /// the logger injection fails, the exception is only printed and the loop still runs.
    /// </summary>
    public void WaitForTerminateFromHost() {
        var terminator = new ManagedAssemblyTerminator();
        try {
            var logger = ManagedAssemblyBridgeDllWrapper.inject(terminator.MakeInterop());
            _logger.SetManagedLogger(logger);
        } catch(Exception ex) {
            Console.WriteLine($"ex: {ex}");
        }
        while(!terminator.IsTerminated) {
            Thread.Sleep(1000);
        }
    }

    private async Task WaitForWebserver() {
        SharedLoggerManager.GetLogger()!.Log("Waitng for webserver starts...");
        var webSrvGlobObj = new GlobalObject(StaticValues.WEB_SERVER_GUID, false);
        var timeout = new GrowingTimeout();
        while(true) {
            _clientConnectCTS?.Token.ThrowIfCancellationRequested();
            // The web server counts as started once its global object file is found locked. Until
            // then the loop sleeps with growing delays.
            if(webSrvGlobObj.IsFileLocked(true))
                break;
            await Task.Delay(timeout.Next());
        }

        SharedLoggerManager.GetLogger()!.Log("WebServer start.");
    }

    /// <summary>
    /// Retries with growing delays while DrasazoException is thrown, and gives up with false on
    /// TimeoutException. OnCoreObtain is raised on the calling thread.
    /// </summary>
    private bool TryGetCore() {
        var ctop = new GrowingTimeout(iterBreak: 5);
        while(true) {
            try {
                _core = LibClient.Instance.CoreInterface();
                OnCoreObtain?.Invoke(_core);
                return true;
            } catch(DrasazoException) {
                Thread.Sleep(ctop.Next());
            } catch(TimeoutException ex) {
                return false;
            }
        }
    }

    public async Task ClientConnect() {
        if(_client != null) {
            _logger.Debug($"connecting to hub...");
            bool connecting = true;
            var waitTimeout = new GrowingTimeout();
            while(connecting) {
                try {
                    _clientConnectCTS?.Token.ThrowIfCancellationRequested();

                    // Only the Disconnected state triggers Connect. Any other state that is not
                    // Connected means a connection is in progress, so the loop waits and checks
                    // again. Connected falls through to success.
                    if(_client.HubConnectionState == HubConnectionState.Disconnected) {
                       await _client.Connect();
                    } else if(_client.HubConnectionState != HubConnectionState.Connected) {
                        _logger.Warning("Someone is connecting already, just wait...");
                        await Task.Delay(waitTimeout.Next());
                        continue;    
                    }
                    
                    _logger.Debug($"connected to hub");
                    OnClientConnected?.Invoke();
                    connecting = false;
                } catch(Exception ex) when(
                    ex is OperationCanceledException ||
                    ex is HttpRequestException ||
                    ex is TaskCanceledException ||
                    ex is InvalidDataException) {
                    // Cancellation, HTTP failures and invalid data end the loop and propagate to
                    // the caller. Any other exception is logged and retried after 500 ms.
                    throw;
                } catch(Exception ex) {
                    _logger.Error($"error occured on trying connect to hub: {ex.Message}");
                    await Task.Delay(500);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors ClientConnect for the WebCore client but also calls Start after connecting. Only
    /// after a successful connection does it subscribe to connection-state and system-state events.
    /// </summary>
    private async Task WebCoreClientConnect() {

        if(_webCoreClient != null && _baseUrl != null) {
            _logger.Debug($"connecting to webcore hub...");
            bool connecting = true;
            var waitTimeout = new GrowingTimeout();
            while(connecting) {
                try {
                    _clientConnectCTS?.Token.ThrowIfCancellationRequested();
                    
                    if(_webCoreClient.Client.HubConnectionState == HubConnectionState.Disconnected) {
                        await _webCoreClient.Client.Connect();
                        await _webCoreClient.Start();
                    } else if(_webCoreClient.Client.HubConnectionState != HubConnectionState.Connected) {
                        _logger.Warning("Someone is connecting already, just wait...");
                        await Task.Delay(waitTimeout.Next());
                        continue;
                    }

                    _logger.Debug($"connected to webcore hub");
                    connecting = false;
                } catch(Exception ex) when(
                    ex is OperationCanceledException ||
                    ex is HttpRequestException ||
                    ex is TaskCanceledException ||
                    ex is InvalidDataException) {
                    throw;
                } catch(Exception ex) {
                    _logger.Error($"error occured on trying connect to webcore hub: {ex.Message}");
                    await Task.Delay(500);
                }
            }

            // status changed
            _webCoreClient.Client.OnBEConnectionStateChanged += Client_OnBEConnectionStateChanged;
            // system state changed

            _webCoreClient.OnSystemStateChanged += OnSystemStateChanged;
        }
    }

    /// <summary>
    /// Being async void, it catches its own errors. Disconnected states are ignored. For any other
    /// state it re-reads the system status, applies it and raises OnWebCoreClientConnected, which
    /// is raised only here and not on the first connect.
    /// </summary>
    private async void Client_OnBEConnectionStateChanged(BEClientConnectionState newConnectionState) {
        if(_webCoreClient == null || newConnectionState == BEClientConnectionState.Disconnected)
            return;

        try {
            var states = await _webCoreClient.GetSystemStatus();
            OnSystemStateChanged(states);
            OnWebCoreClientConnected?.Invoke();
        } catch(Exception ex) {
            _logger.Error($"error occured on reading system status after reconnect: {ex.Message}");
        }
    }

    /// <summary>
    /// Throws when the plugin was built without rpcUri. Cancelling the token source ends the wait
    /// with OperationCanceledException.
    /// </summary>
    public async Task WaitForConnected() {
        if(_waitTask == null)
            throw new NullReferenceException("Wait task is not created!");
        if(_clientConnectCTS == null)
            throw new NullReferenceException("Cancellation is not created!");

        _logger.Debug($"Waiting for connected... {_waitTask?.Status}");
        await _waitTask!.WaitAsync(_clientConnectCTS.Token);
        _logger.Debug($"Wait complete { _waitTask?.Status}");
    }

    public void CancelConnection() {
        // Cancels only while the wait task is Running. A finished or faulted task leaves the
        // source untouched.
        if(_waitTask?.Status == TaskStatus.Running) {
            _clientConnectCTS?.Cancel();
        }
    }

    /// <summary>
    /// Only the first status is examined. For example, [Started, …] with no core calls TryGetCore.
    /// Null, an empty array, or any other first status disposes the held core and frees the
    /// LibClient client.
    /// </summary>
    private void OnSystemStateChanged(ProcessWatcher.ProcessStatusEnum[] states) {
        if(states != null && states.Length > 0 && states[0] == ProcessWatcher.ProcessStatusEnum.Started) {
            if(_core == null) {
                TryGetCore();
            }
        } else {
            if(_core != null) {
                _core.Dispose();
                _core = null;

                LibClient.Instance.FreeClient();
            }
        }
    }

    /// <summary>
    /// Releases the core before disposing the clients, then gives subclasses their turn through
    /// DisposeAsync(true).
    /// </summary>
    public async ValueTask DisposeAsync() {
        if(_core != null) {
            _core.Dispose();
            _core = null;

            LibClient.Instance.FreeClient();
        }

        if(_client != null) {
            await _client.DisposeAsync();
            _client = null;
        }
        if(_webCoreClient != null) {
            await _webCoreClient.DisposeAsync();
            _webCoreClient = null;
        }

        await DisposeAsync(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The default does nothing and exists for subclasses to override.
    /// </summary>
    public virtual ValueTask DisposeAsync(bool disposing) {
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Runs the same three steps as the constructor's background task, but synchronously on the
    /// calling thread.
    /// </summary>
    void ff() {
        WaitForWebserver().Wait();
        ClientConnect().Wait();
        WebCoreClientConnect().Wait();
    }
}
