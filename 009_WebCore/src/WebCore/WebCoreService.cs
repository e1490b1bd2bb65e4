/*
 * Runs the web core as a singleton. It starts or attaches to the core and server DB processes,
 * checks the key, and logs in a web user if needed. It then repeatedly launches the web shell and
 * the plugin back ends. Start extends PATH, calls StartSystem, and then loops once a second. On
 * each pass it creates a WebCorePlugin, and StartWebServer blocks until the shell exits. A failed
 * connection sets _badStart, after which the loop only sleeps until Stop or termination. A
 * one-shot timer rechecks the key each second and calls StopSystem and Stop when the key fails.
 */
using Drasazo;
using Drasazo.Interop;
using TordeTra.Shared.Common;
using TordeTra.Shared.Interop;
using TordeTra.Shared.Logging;
using TordeTra.Shared.Plugins;
using static TordeTra.Shared.ProxyClients.WebCoreEvents;
using static TordeTra.Shared.ProxyClients.WebCoreMethods;
using TordeTra.Shared.Tools;
using TordeTra.Tools;
using Helpers = TordeTra.Shared.Tools.Helpers;
using System.Runtime.Versioning;
using WebCore.Plugins;

namespace WebCore
{
    [UnsupportedOSPlatform("macOS")]
    [UnsupportedOSPlatform("OSX")]
    public class WebCoreService
    {
        /// <summary>
        /// Without an explicit construction this creates a service with autologin off. Because the
        /// constructor assigns _instance, building a service directly makes that object the
        /// instance.
        /// </summary>
        public static WebCoreService Instance => (_instance ??= new WebCoreService(false));

        private static WebCoreService? _instance;

        public PluginsManager PluginsManager { get; private set; }
        public bool SystemWasLoaded { get; private set; }
        public bool AutoLogin { get; private set; }

        public CoreMarshal? Core { get; private set; }
        public WebCorePlugin? Plugin { get; private set; }

        public event Action? OnSystemStatusChanged;

        public ManagedAssemblyTerminator _terminator;
        private ManagedAssemblyLoggerMarshal? _managedLogger;
        private readonly CoreSharedLogger? _logger;
        /// <summary>
        /// One-shot timer. It is armed after the key check in StartSystem and re-armed by
        /// OnKeyTimer on each pass.
        /// </summary>
        private readonly Timer _keyTimer;
        private string _serverUrl;
        private GlobalObject? _webCoreLock;

        public ProcessWatcher? coreWatcher;
        public ProcessWatcher? serverDbWatcher;
        public ProcessWatcher? webServerWatcher;

        private bool _isRun;
        /// <summary>
        /// Once set, nothing here clears it, so the shell is not relaunched for the rest of the
        /// run.
        /// </summary>
        private bool _badStart;
        /// <summary>
        /// Keeps the watcher handlers from being subscribed again when StartSystem runs more than
        /// once.
        /// </summary>
        private bool _systemModuleEventInitalized;

        public WebCoreService(bool autologin)
        {
            _instance = this;
            _logger = new CoreSharedLogger();
            _terminator = new ManagedAssemblyTerminator();
            // Created without a due time, so the timer only fires after Change is called.
            _keyTimer = new Timer(OnKeyTimer);  
            _webCoreLock = new GlobalObject(StaticValues.WEB_CORE_GUID, true);

            SharedLoggerManager.SetLogger(_logger);

            AutoLogin = autologin;

            _serverUrl = PlatformDrasazoEnvironment.Instance.InternalEndpoint;

            // Constructing the manager scans the plugins folder immediately.
            PluginsManager = new PluginsManager(_serverUrl);

            // A failed injection is only printed and leaves _managedLogger null, although Start
            // later passes it to WebCorePlugin with a null-forgiving operator.
            try
            {
                ManagedAssemblyBridgeDllWrapper.set_timeout(60000); // 60 seconds
                _managedLogger = ManagedAssemblyBridgeDllWrapper.inject(_terminator.MakeInterop());
            }
            catch(Exception e)
            {
                Console.WriteLine("Failed to inject ManagedAssemblyBridgeDll, maybe you launched from VS?");
            }
        }

        public void Start()
        {
            _isRun = true;

            // The entries are joined with the path separator. Child processes started after this
            // inherit the resulting PATH, and StartPluginBackend reads it back for the plugin backends.
            string[] paths = [Environment.GetEnvironmentVariable("PATH") ?? "", PlatformDrasazoEnvironment.Instance.DllPath, PlatformDrasazoEnvironment.Instance.WebPath, CommonDrasazoEnvironment.RootPath];
            
            Environment.SetEnvironmentVariable("PATH", string.Join(Path.PathSeparator, paths));

            // StartSystem can call Stop itself, which clears _isRun so the loop below never runs.
            StartSystem();

            // Wait for services stop
            while (_isRun)
            {
                if(_terminator != null && _terminator.IsTerminated)
                {
                    break;
                }

                if(!_badStart)
                {
                    // Each pass gets a fresh plugin. StartWebServer returns only when the shell
                    // exits, and clearing Plugin afterwards keeps StopWebServer from disposing a
                    // finished one.
                    Plugin = new WebCorePlugin(new Uri(_serverUrl), _managedLogger!);
                    StartWebServer();
                    Plugin = null;
                }
                Thread.Sleep(1000);
            }

            // Reached after Stop or termination. It releases the core and then the web-core lock
            // taken in StartWebServer.
            StopSystem();
            _webCoreLock!.UnlockFile();
            _logger!.Log("exit");
        }

        public void Stop()
        {
            // The Start loop sees the cleared flag at its next once-a-second check.
            _isRun = false;

            StopWebServer();
        }

        /// <summary>
        /// Returns at once without a plugin or while the shell is still running. Otherwise it
        /// blocks for the shell's whole lifetime.
        /// </summary>
        public void StartWebServer()
        {
            if(Plugin == null)
            {
                return;
            }

            if (webServerWatcher != null)
            {
                if (webServerWatcher.ProcessStatus == ProcessWatcher.ProcessStatusEnum.Started)
                {
                    return;
                }
            }

            // A new watcher replaces any previous one that is no longer in the Started state.
            webServerWatcher = new ProcessWatcher(PlatformDrasazoEnvironment.Instance.WebShellAssemblyPath, StaticValues.WEB_SERVER_GUID);

            ProcessWatcherStartInfo psi = new ProcessWatcherStartInfo
            {
                UseParentSlave = true,
                UseAppHost = true,
            };
            webServerWatcher.StartProcess(psi, false);

            // The lock is taken only after the shell has been launched.
            _webCoreLock!.LockFile();

            try
            {
                // Blocks until the plugin connects. Back ends are started only after that
                // succeeds.
                Plugin.WaitForConnected().GetAwaiter().GetResult();
                PluginsManager.StartPluginsBackend();
            }
            catch (Exception e)
            {
                // Unwraps an AggregateException so the log shows the underlying message.
                if (e is AggregateException)
                {
                    e = e.InnerException ?? e;
                }

                SharedLoggerManager.GetLogger().Warning("Sleep(ex: " + e.Message + ")");
                // Prevents the Start loop from launching the shell again.
                _badStart = true;
            }

            // Reached after both success and failure, so plugin backends are stopped and the
            // connection is cancelled every time the shell exits.
            // Null once StopWebServer has stopped the shell.
            webServerWatcher?.WaitForExit();
            PluginsManager.StopPluginsBackend();
            Plugin!.CancelConnection();

            _logger!.Log("WebServer exited!");
        }

        /// <summary>
        /// Disposes the plugin synchronously, then stops the shell on a background task while the
        /// plugin back ends stop in parallel. It returns only after both are done.
        /// </summary>
        public void StopWebServer()
        {
            Task? stopWebServerTask = null;
            if (Plugin != null)
            {
                Plugin.CancelConnection();

                ValueTask disposable = Plugin.DisposeAsync();
                disposable.AsTask().GetAwaiter().GetResult();
                Console.WriteLine($"Stopping plugin: {disposable.IsCompletedSuccessfully}");
            }

            if (webServerWatcher != null)
            {
                if (webServerWatcher.ProcessStatus == ProcessWatcher.ProcessStatusEnum.Started)
                {
                    stopWebServerTask = new Task(() =>
                        {
                            webServerWatcher.StopProcess();
                            webServerWatcher = null;
                        });
                    stopWebServerTask.Start();
                }
            }

            PluginsManager.StopPluginsBackend();

            stopWebServerTask?.Wait();
        }

        /// <summary>
        /// Relays a status change from either system watcher without passing on the status value.
        /// </summary>
        private void SystemModuleStateChanged(ProcessWatcher.ProcessStatusEnum processStatus)
        {
            OnSystemStatusChanged?.Invoke();
        }

        /// <summary>
        /// Starts or attaches to the server DB and core processes and obtains the core interface.
        /// It then verifies the key, and either waits for an existing login or, with autologin on,
        /// looks up and logs in the web user. Any failure on the way ends in StopSystem and Stop,
        /// or in a plain return.
        /// </summary>
        public void StartSystem()
        {
            GlobalObject hidden = new GlobalObject(StaticValues.HIDDEN_AT_START_GUID, true);
            hidden.LockFile();

            // The ??= lets repeated calls reuse the same watchers.
            coreWatcher ??= new ProcessWatcher(PlatformDrasazoEnvironment.Instance.CoreExePath, StaticValues.CORE_GUID);
            serverDbWatcher ??= new ProcessWatcher(PlatformDrasazoEnvironment.Instance.ServerDBExePath, StaticValues.SERVER_DB_GUID);

            if(!_systemModuleEventInitalized)
            {
                coreWatcher.OnProcessStatusChanged += SystemModuleStateChanged;
                serverDbWatcher.OnProcessStatusChanged += SystemModuleStateChanged;
                _systemModuleEventInitalized = true;
            }

            // With autologin off, both watchers only look for processes that are already running.
            // The core also waits for the server DB's lock file before it starts.
            serverDbWatcher?.StartProcess(new ProcessWatcherStartInfo { RestartOnCrash = true, OnlyFindProcess = !AutoLogin });
            coreWatcher?.StartProcess(new ProcessWatcherStartInfo
            {
                RestartOnCrash = true,
                OnlyFindProcess = !AutoLogin,
                WaitForLockFile = StaticValues.SERVER_DB_GUID,
            });

            // StopSystem shuts both processes down only when this is false.
            SystemWasLoaded = (serverDbWatcher?.ProcessWasFound ?? false) && (coreWatcher?.ProcessWasFound ?? false);

            if (!AutoLogin && !SystemWasLoaded)
            {
                _logger!.Error("AutoLogin is turned off and Core not started!");
                return;
            }

            // Makes at most 10 attempts about one second apart, so it gives up after roughly 10
            // seconds. Termination breaks out early, leaving Core null.
            int retries = 0;
            do
            {
                try {
                    if(_terminator != null && _terminator.IsTerminated)
                    {
                        break;
                    }
                    Thread.Sleep(1000);

                    Core = LibClient.Instance.CoreInterface();
                    break;
                } catch (PlatformException e){
                    Console.WriteLine(e);
                    // Just need wait for Core handle
                }
            }
            while (++retries < 10);

            if (Core == null)
            {
                _logger!.Error("Error getting core interface!");
                StopSystem();
                Stop();
                return;
            }

            _logger!.Log("System loaded!");
            _logger!.Log("Checking key...");

            bool keyValid = false;
            try
            {
                // Any exception from the key check counts as an invalid key.
                keyValid = Core.IsKey();
            }
            catch { }

            if (!keyValid)
            {
                StopSystem();
                Stop();
                return;
            }
            // Arms the one-shot timer for one second, and OnKeyTimer re-arms it after each
            // successful check.
            _keyTimer.Change(1000, Timeout.Infinite);

            CoreObjectMarshal? webUser = null;
            // WebUser already login
            try
            {
                // An DrasazoException here leaves webUser null, which leads to the login path
                // below.
                webUser = Core.GetCurrentUser();
                _logger.Log("Already login!");
            }
            catch (DrasazoException) { }

            if (webUser == null)
            {
                // With autologin off, this polls once a second while GetCurrentUser fails with
                // error 189. It returns on any other error or after a successful read.
                if(!AutoLogin)
                {
                    while (true)
                    {
                        if(_terminator != null && _terminator.IsTerminated)
                        {
                            return;
                        }

                        try
                        {
                            webUser = Core.GetCurrentUser();
                            _logger.Log("Core logged in!");
                        }
                        catch (PlatformException exc)
                        {
                            if ((int)exc.GetError() != 189)
                            {
                                _logger.Log("AutoLogin is turned off and Core not logged in!");
                                return;
                            }
                            Thread.Sleep(1000);
                            continue;
                        }
                        break;
                    }
                    return;
                }

                _logger.Log("Trying to login...");

                // Scans the local computer's users and compares each user's name, surname and
                // patronymic case-insensitively against fixed values. No break follows a match, so
                // a later match replaces an earlier one.
                try
                {
                    Guid compId = Core.GetLocalCompId();
                    using var users = Core.GetUsersByCompId(compId);
                    foreach (var user in users)
                    {
                        using (var param = user.Params())
                        {
                            string name = ((string?)param.GetString("user_name"))!,
                                   surname = ((string?)param.GetString("surname"))!,
                                   patronymic = ((string?)param.GetString("patronymic"))!;

                            if (name.ToLower() == "иван" &&
                                surname.ToLower() == "иванов" &&
                                patronymic.ToLower() == "иванович")
                            {
                                webUser = user;
                            }
                        }
                    }
                }
                catch (PlatformException exc)
                {
                   // Error 213 shuts everything down. Other platform errors fall through to the
                   // null check below.
                   if((int)exc.GetError() == 213)
                    {
                        StopSystem();
                        Stop();
                        return;
                    }
                }

                if (webUser == null)
                {
                    _logger.Error("Error: WebUser not found!");
                    return;
                }

                try
                {
                    // The password is derived from a fixed value and the user's id. A failed login
                    // is only logged, and the service keeps running.
                    string pw = Helpers.CreateDrasazoPW("<WEB_USER_PASSWORD>", webUser.GetId().ToString());
                    Core.Login((string?)webUser.GetTypeI(), webUser.GetId(), pw);
                    _logger.Debug("Logged in!");
                }
                catch (PlatformException err)
                {
                    _logger.Error($"Error: Incorrect password!, {err.Message}");
                }

                webUser.Dispose();
            }
            else
            {
                webUser.Dispose();
            }
        }

        /// <summary>
        /// Releases the core interface whenever the core process is running. It stops both
        /// processes only when this service did not find them already loaded, and any exceptions
        /// during the stops are swallowed.
        /// </summary>
        public void StopSystem()
        {
            if (coreWatcher != null)
            {
                if (coreWatcher.ProcessStatus == ProcessWatcher.ProcessStatusEnum.Started)
                {
                    try
                    {
                        Core?.Dispose();
                        Core = null;
                        LibClient.Instance.FreeClient();
                    }
                    catch{}
                }
            }

            if (!SystemWasLoaded)
            {
                _logger!.Log("Closing system...");

                if (coreWatcher != null)
                {
                    if (coreWatcher.ProcessStatus == ProcessWatcher.ProcessStatusEnum.Started)
                    {
                        try
                        {
                            coreWatcher.StopProcess();
                            coreWatcher.WaitForExit();
                        }
                        catch{}
                    }
                }

                if (serverDbWatcher != null)
                {
                    if (serverDbWatcher.ProcessStatus == ProcessWatcher.ProcessStatusEnum.Started)
                    {
                        try
                        {
                            serverDbWatcher.StopProcess();
                            serverDbWatcher.WaitForExit();
                        }
                        catch{}
                    }
                }
            }
        }

        /// <summary>
        /// Re-arms itself while Core is null or the key is still valid. The stop path returns
        /// without re-arming, which ends the checks.
        /// </summary>
        protected void OnKeyTimer(object? state)
        {
            if(Core != null)
            {
                bool keyValid = false;
                try
                {
                    keyValid = Core.IsKey();
                }
                catch { }

                if (!keyValid || _terminator.IsTerminated)
                {
                    StopSystem();
                    Stop();
                    return;
                }
            }
            _keyTimer.Change(1000, Timeout.Infinite);
           
        }
    }
    
}
