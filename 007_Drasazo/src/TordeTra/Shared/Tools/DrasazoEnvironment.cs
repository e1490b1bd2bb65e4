/*
 * Resolves the platform's install root and its per-user and temp folders, and reads settings from
 * JSON files, exposing each setting as a property with a fallback default. The root is found once
 * by searching upward for a .root marker file. Plain settings come from system.json in the root
 * and are overridden key by key by system.json in the per-user settings folder. Private settings
 * come from AES-encrypted files decrypted with a fixed key. Every property re-reads and re-parses
 * its files on each access, and the per-user folder is built from the system name and type in the
 * private file, so even plain lookups decrypt that file. Web settings are also turned into an
 * ASP.NET Core appsettings JSON for Kestrel.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace TordeTra.Shared.Tools
{
    /// <summary>
    /// Marked unavailable in the browser, since it reads local files and calls into libc.
    /// </summary>
    [UnsupportedOSPlatform("browser")]
    public class PlatformDrasazoEnvironment : TordeTra.Tools.CommonDrasazoEnvironment
    {
        /// <summary>
        /// Returned by ReadFile in place of a missing or unparsable file; it has no properties, so
        /// every path lookup in it yields null and callers fall back to their defaults.
        /// </summary>
        private readonly JsonDocument _emptyFile = JsonDocument.Parse("{}");
        /// <summary>
        /// Null properties are left out of the generated appsettings JSON, so endpoints and
        /// certificate fields that were never set do not appear at all.
        /// </summary>
        private JsonSerializerOptions _appsettingsSerializerOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };
        /// <summary>
        /// The key passed to DecryptAESFile for each encrypted private file read here.
        /// </summary>
        private static readonly byte[] _systemPrivateSecret = "SECRET_KEY_PLACEHOLDER_32_BYTES!"u8.ToArray();

        // App settings params
        private class JAppsettings
        {
            public JLogging Logging { get; set; }
            public string AllowedHosts { get; set; } = "*";
            public JKestrel Kestrel { get; set; }

            public class JLogging
            {
                public JLogLevel LogLevel { get; set; }

                public class JLogLevel
                {
                    public string Default { get; set; } = "Information";

                    /// <summary>
                    /// JsonPropertyName supplies the dotted logging category names, which cannot be
                    /// C# identifiers; the other properties serialize under their own names because
                    /// no naming policy is set.
                    /// </summary>
                    [JsonPropertyName("Microsoft.AspNetCore")]
                    public string Microsoft_AspNetCore { get; set; } = "Warning";

                    [JsonPropertyName("Microsoft.EntityFrameworkCore.Database.Command")]
                    public string Microsoft_EntityFrameworkCore_Database_Command { get; set; } = "Warning";
                }
            }

            public class JKestrel
            {
                /// <summary>
                /// Mirrors the Kestrel Endpoints section; MakeAppSettingsConfiguration fills each
                /// endpoint and certificate member only when its setting is non-empty.
                /// </summary>
                public JEndpoints Endpoints { get; set; }

                public class JEndpoints
                {
                    public JEndpoint Internal { get; set; }
                    public JEndpoint Http { get; set; }
                    public JEndpoint Https { get; set; }

                    public class JEndpoint
                    {
                        public string Url { get; set; }

                        public JCertificate Certificate { get; set; }

                        public class JCertificate
                        {
                            public string Path { get; set; }
                            public string KeyPath { get; set; }
                            public string Password { get; set; }
                        }
                    }
                }
            }
        }

        // System file params
        private struct SystemFileParams
        {
            // Db
            public const long db_default_timeout = 10 * 1000;
            /// <summary>
            /// Defaults for the core.* keys below, used when those keys are absent.
            /// </summary>
            public const int core_default_db_connect_test_timeout = 3;
            public const int core_default_db_connect_test_interval = 3;

            // System path on server
            public const string system_type_param = "system_type";
            public const string system_name_param = "system_name";
            public const string db_timeout_param = "db_timeout";
            public const string touch_param = "touch";
            public const string fullscreen_param = "fullscreen";
            public const string modules_can_unload_param = "modules_can_unload";
            public const string shutdown_on_close_param = "shutdown_on_close";
            public const string is_embedded_param = "is_embedded";
            public const string auto_login_param = "auto_login";
            public const string modules_param = "modules";
            public const string locale_param = "locale";
            public const string console_can_close_param = "console_can_close";
            public const string console_tray_blocked_param = "console_tray_blocked";

            // Core db connection settings
            public const string core_db_connect_test_timeout_param = "core.db_connect_test_timeout";
            public const string core_db_connect_test_interval_param = "core.db_connect_test_interval";

            // Web folder params
            public const string web_internal_port = "web.internal_port";
            public const string web_http_endpoint = "web.http_endpoint";
            public const string web_https_endpoint = "web.https_endpoint";
            public const string web_base_url = "web.base_url";
            public const string web_cert_path = "web.cert_path";
            public const string web_cert_key_path = "web.cert_key_path";
            public const string web_cert_password = "web.cert_password";
            public const string web_frx_embedded_loading = "web.frx_embedded_loading";
            /// <summary>
            /// Ends with a dot because WebPluginsSettingsMaxConnections appends the plugin name, so
            /// plugin Foo reads web.plugins_settings.max_connections.Foo, four levels deep.
            /// </summary>
            public const string web_plugins_settings_max_users = "web.plugins_settings.max_connections.";
        }

        // System private file params
        private struct SystemPrivateFileParams
        {
            // web.jwt_security_key param
            public const string web_jwt_security_key = "web.jwt_security_key";
            public const string web_backends_auth_pw = "web.backends_auth_pw";
        }

        // System folders
        public const string SYSTEM_FILE = "system.json";
        public const string SYSTEM_PRIVATE_FILE = "system.private";
        public const string SYSTEM_DYNAMIC_PRIVATE_FILE = "system.dynamic.private";
        public const string CONFIG_DB_FILE = "configdb";
        public const string CORE_EXECUTABLE = "core.exe";
        public const string SERVER_DB_EXECUTABLE = "server_db.exe";
        public const string WEB_SHELL_EXECUTABLE = "TordeTra.Shell.Server.exe";
        public const string WEB_SHELL_ASSEMBLY = "TordeTra.Shell.Server.dll";
        public const string APP_HOST_EXECUTABLE = "web_apphost.exe";
        public const string TORDEZO_FOLDER = ".tordezo";
        public const string SETTINGS_FOLDER = "settings";
        public const string PLATFORM_FOLDER = "drasazo";
        public const string WEB_FOLDER = "web";
        public const string PLUGINS_FOLDER = "plugins";
        public const string DLL_FOLDER = "dll";
        public const string DOTNET_FOLDER = "dotnet";
        public const string REPORTS_FOLDER = "reports";
        public const string EXPORTS_FOLDER = "exports";
        public const string PREVIEW_FOLDER = "preview";
        public const string PLATFORM_GLOBAL_LOCKS_FOLDER = "drasazo_global_locks";
        public const string ASSETS_FOLDER = "assets";
        public const string LOCALE_FOLDER = "locale";

        private static PlatformDrasazoEnvironment _instance;

        /// <summary>
        /// Called only off Windows, in MakeTempPath, to give each user id its own temp folder.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        private static extern int getuid();

        /// <summary>
        /// Hides the base class Instance; the first access creates the object and later accesses
        /// return the same one.
        /// </summary>
        public static new PlatformDrasazoEnvironment Instance => _instance ?? (_instance = new());

        /// <summary>
        /// Each of these calls its reader on every access, so every lookup re-reads and re-parses
        /// the file from disk, and edits to a file take effect on the next read.
        /// </summary>
        private JsonDocument _system => ReadSystemFile();
        private JsonDocument _systemAdditional => ReadSystemAdditionalFile();
        private JsonDocument _systemPrivate => ReadSystemPrivateFile();
        private JsonDocument _systemDynamicPrivate => ReadSystemDynamicPrivateFile();
        private JsonDocument _systemDynamicPrivateAdditional => ReadSystemDynamicPrivateFileAdditional();

        private static string _rootPath = null;
        /// <summary>
        /// Found on first access and cached for the process, so a later change of working directory
        /// does not move it.
        /// </summary>
        public static string RootPath
        {
            get
            {
                if (_rootPath == null)
                {
                    _rootPath = FindRoot();
                }
                return _rootPath;
            }
        }
        public string HomePath => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        public string UserSystemPath => MakeProjectPath();
        /// <summary>
        /// Built from SystemName and SystemType, so resolving it decrypts the private file; every
        /// read of the settings-folder system.json goes through this path.
        /// </summary>
        public string SettingsPath => Path.Combine(UserSystemPath, SETTINGS_FOLDER);
        public string WebReportsPreviewPath => Path.Combine(UserSystemPath, REPORTS_FOLDER, PREVIEW_FOLDER);
        public string TempPath => MakeTempPath();
        public string TempWebPath => Path.Combine(TempPath, WEB_FOLDER);
        public string WebReportsExportsPath => Path.Combine(TempWebPath, REPORTS_FOLDER, EXPORTS_FOLDER);
        public string GlobalLocksPath => Path.Combine(TempPath, PLATFORM_GLOBAL_LOCKS_FOLDER);
        public string ConfigDBFile => Path.Combine(SettingsPath, CONFIG_DB_FILE);
        /// <summary>
        /// The same file name in two places: the root copy holds base values, and the
        /// settings-folder copy overrides them key by key in ReadSystemParam and
        /// ReadSystemParamArcStyle.
        /// </summary>
        public string SystemFile => Path.Combine(RootPath, SYSTEM_FILE);
        public string SystemFileAdditional => Path.Combine(SettingsPath, SYSTEM_FILE);
        public string SystemPrivateFile => Path.Combine(RootPath, SYSTEM_PRIVATE_FILE);
        public string SystemDynamicPrivateFile => Path.Combine(RootPath, SYSTEM_DYNAMIC_PRIVATE_FILE);
        public string SystemDynamicPrivateFileAdditional => Path.Combine(SettingsPath, SYSTEM_DYNAMIC_PRIVATE_FILE);
        public string DllPath => Path.Combine(RootPath, DLL_FOLDER);
        public string DllDotnetPath => Path.Combine(RootPath, DLL_FOLDER, DOTNET_FOLDER);
        public string WebPath => Path.Combine(RootPath, WEB_FOLDER);
        public string WebPluginsPath => Path.Combine(WebPath, PLUGINS_FOLDER);
        public string AssetsPath => Path.Combine(RootPath, ASSETS_FOLDER);
        public string LocalePath => Path.Combine(RootPath, LOCALE_FOLDER);
        public string CoreExePath => Path.Combine(RootPath, CORE_EXECUTABLE);
        public string ServerDBExePath => Path.Combine(RootPath, SERVER_DB_EXECUTABLE);
        public string WebShellExePath => Path.Combine(WebPath, WEB_SHELL_EXECUTABLE);
        public string AppHostExePath => Path.Combine(DllDotnetPath, APP_HOST_EXECUTABLE);
        public string WebShellAssemblyPath => Path.Combine(WebPath, WEB_SHELL_ASSEMBLY);

        /// <summary>
        /// Walks up from the current directory until one holds a file named exactly .root. For
        /// example, starting in /opt/app/bin with the marker in /opt/app, it returns /opt/app.
        /// Reaching the filesystem root without a match makes GetParent return null, which throws.
        /// </summary>
        private static string FindRoot()
        {
            var dir = Environment.CurrentDirectory;

            while (true)
            {
                if (Directory.GetFiles(dir).FirstOrDefault(x => Path.GetFileName(x) == ".root") != null)
                    break;
                dir = (Directory.GetParent(dir) ?? throw new DirectoryNotFoundException("Failed to find root directory of Drasazo. Might be you have wrong Working Directory!")).FullName;
            }

            return dir;
        }

        private string MakeProjectPath()
        {
            var sys = SystemName;
            var type = SystemType;

            // E.g. home /home/u, name main, type server gives
            // /home/u/.tordezo/drasazo/main/server. Path.Combine skips empty parts, so with no
            // name or type the path ends at drasazo.
            return Path.Combine(HomePath, TORDEZO_FOLDER, PLATFORM_FOLDER, sys, type);
        }

        private string MakeTempPath()
        {
            var sys = SystemName;
            var type = SystemType;

            // On Windows the temp folder is nested like the user path, one folder per part.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return Path.Combine(Path.GetTempPath(), TORDEZO_FOLDER, PLATFORM_FOLDER, sys, type);

            // Elsewhere the parts and the user id form one flat folder name, e.g.
            // /tmp/.tordezo_drasazo_main_server_1000, so each user id gets its own folder.
            var id = string.Join('_', TORDEZO_FOLDER, PLATFORM_FOLDER, sys, type, getuid());

            return Path.Combine(Path.GetTempPath(), id);
        }

        /// <summary>
        /// Read from the encrypted private file and empty by default, which drops that part from
        /// the user and temp paths.
        /// </summary>
        public string SystemType => ReadSystemPrivateParam(SystemFileParams.system_type_param, "");
        public string SystemName => ReadSystemPrivateParam(SystemFileParams.system_name_param, "");
        /// <summary>
        /// Private readers deserialize straight to the target type, so these keys need JSON true or
        /// false, not quoted strings.
        /// </summary>
        public bool IsEmbedded => ReadSystemPrivateParam(SystemFileParams.is_embedded_param, false);
        public bool ShutdownOnClose => ReadSystemPrivateParam(SystemFileParams.shutdown_on_close_param, false);
        public bool AutoLogin => ReadSystemPrivateParam(SystemFileParams.auto_login_param, false);
        /// <summary>
        /// ArcStyle readers expect a quoted value and convert it, so "db_timeout": "20000" gives
        /// 20000; with no key the default is 10 * 1000 = 10000.
        /// </summary>
        public long DBTimeout => ReadSystemParamArcStyle(SystemFileParams.db_timeout_param, SystemFileParams.db_default_timeout);
        public bool Touch => ReadSystemParamArcStyle(SystemFileParams.touch_param, false);
        public bool Fullscreen => ReadSystemParamArcStyle(SystemFileParams.fullscreen_param, false);
        /// <summary>
        /// Read as a JSON string; the settings-folder system.json overrides the root one.
        /// </summary>
        public string Locale => ReadSystemParam<string>(SystemFileParams.locale_param, "neu");
        public bool ConsoleCanClose => ReadSystemParamArcStyle(SystemFileParams.console_can_close_param, false);
        public bool ConsoleTrayBlocked => ReadSystemParamArcStyle<bool>(SystemFileParams.console_tray_blocked_param, false);

        // Core task key-value params
        public int CoreDBConnectTestTimeout => ReadSystemParamArcStyle(SystemFileParams.core_db_connect_test_timeout_param, SystemFileParams.core_default_db_connect_test_timeout);
        public int CoreDBConnectTestInterval => ReadSystemParamArcStyle(SystemFileParams.core_db_connect_test_interval_param, SystemFileParams.core_default_db_connect_test_interval);

        // System Web params
        public string InternalEndpoint => "http://localhost:" + ReadSystemParam<string>(SystemFileParams.web_internal_port, "5002");
        public string WebHttpEndpoint => ReadSystemParam<string>(SystemFileParams.web_http_endpoint, "http://localhost:5000");
        public string WebHttpsEndpoint => ReadSystemParam<string>(SystemFileParams.web_https_endpoint, "");
        public string WebBaseUrl => ReadSystemParam<string>(SystemFileParams.web_base_url, "");
        /// <summary>
        /// Read only from the encrypted root private file, with no settings-folder override; empty
        /// when the key is absent.
        /// </summary>
        public string WebJwtSecurityKey => ReadSystemPrivateParam<string>(SystemPrivateFileParams.web_jwt_security_key, "");
        public string WebBackEndsAuthPW => ReadSystemPrivateParam<string>(SystemPrivateFileParams.web_backends_auth_pw, "");
        public string WebCertPath => ReadSystemParam<string>(SystemFileParams.web_cert_path, "");
        public string WebCertKeyPath => ReadSystemParam<string>(SystemFileParams.web_cert_key_path, "");
        public string WebCertPassword => ReadSystemParam<string>(SystemFileParams.web_cert_password, "");
        public bool WebFrxEmbeddedLoading => ReadSystemParamArcStyle<bool>(SystemFileParams.web_frx_embedded_loading, true);
        /// <summary>
        /// Read per plugin from a dotted key; 100 when the plugin has no entry.
        /// </summary>
        public int WebPluginsSettingsMaxConnections(string pluginName) =>
            ReadSystemParamArcStyle($"{SystemFileParams.web_plugins_settings_max_users}{pluginName}", 100);

        /// <summary>
        /// Builds a new JSON string on each access, re-reading every web setting.
        /// </summary>
        public string AppSettingsConfiguration => MakeAppSettingsConfiguration();

        private string MakeAppSettingsConfiguration()
        {
            // Fills an object tree shaped like appsettings.json and serializes it; Logging and
            // AllowedHosts always carry their initializer values.
            JAppsettings appsettings = new();

            appsettings.Logging = new()
            {
                LogLevel = new JAppsettings.JLogging.JLogLevel()
            };

            appsettings.Kestrel = new JAppsettings.JKestrel();

            var endpoints = appsettings.Kestrel.Endpoints = new()
            {
            };

            // InternalEndpoint is never empty because of its fixed prefix, so Internal is always
            // written.
            if (!string.IsNullOrEmpty(InternalEndpoint))
            {
                endpoints.Internal = new()
                {
                    Url = InternalEndpoint,
                };
            }

            if (!string.IsNullOrEmpty(WebHttpEndpoint))
            {
                endpoints.Http = new()
                {
                    Url = WebHttpEndpoint
                };
            }

            // Https appears only when an endpoint is configured, and a certificate only when a
            // cert path is also set. Key path and password stay null unless non-empty, and the
            // serializer options then omit them.
            if (!string.IsNullOrEmpty(WebHttpsEndpoint))
            {
                endpoints.Https = new()
                {
                    Url = WebHttpsEndpoint,
                };

                if (!string.IsNullOrEmpty(WebCertPath))
                {
                    var certificate = endpoints.Https.Certificate = new()
                    {
                        Path = WebCertPath
                    };

                    if (!string.IsNullOrEmpty(WebCertKeyPath))
                        certificate.KeyPath = WebCertKeyPath;

                    if (!string.IsNullOrEmpty(WebCertPassword))
                        certificate.Password = WebCertPassword;
                }
            }

            var settings = JsonSerializer.Serialize(appsettings, _appsettingsSerializerOptions);

            return settings;
        }

        /// <summary>
        /// Follows a dotted path one property per segment from the document root, so
        /// web.http_endpoint reads root["web"]["http_endpoint"]. Any missing segment returns null,
        /// which callers treat as not configured. The path is split on every dot, so a key that
        /// itself contains a dot cannot be reached.
        /// </summary>
        private JsonElement? ReadTreeFile(JsonDocument file, string path)
        {
            var currentElement = file.RootElement;

            var parts = path.Split('.');

            foreach (var element in parts)
            {
                if (currentElement.TryGetProperty(element, out var nextElement))
                    currentElement = nextElement;
                else
                    return null;
            }

            return currentElement;
        }

        /// <summary>
        /// Unlike ReadFile, these readers have no existence check or catch, so any exception from
        /// decryption or JSON parsing reaches the caller.
        /// </summary>
        private JsonDocument ReadSystemPrivateFile() =>
            JsonDocument.Parse(TordeTra.Tools.Helpers.DecryptAESFile(Path.Combine(RootPath, SYSTEM_PRIVATE_FILE), _systemPrivateSecret));
        private JsonDocument ReadSystemDynamicPrivateFile() =>
            JsonDocument.Parse(TordeTra.Tools.Helpers.DecryptAESFile(Path.Combine(RootPath, SYSTEM_DYNAMIC_PRIVATE_FILE), _systemPrivateSecret));
        private JsonDocument ReadSystemDynamicPrivateFileAdditional() =>
            JsonDocument.Parse(TordeTra.Tools.Helpers.DecryptAESFile(Path.Combine(SettingsPath, SYSTEM_DYNAMIC_PRIVATE_FILE), _systemPrivateSecret));

        private JsonElement? ReadTreeFromSystemPrivateFile(string path) =>
            ReadTreeFile(_systemPrivate, path);

        private JsonElement? ReadTreeFromSystemDynamicPrivateFile(string path) =>
            ReadTreeFile(_systemDynamicPrivate, path);
        private JsonElement? ReadTreeFromSystemDynamicPrivateFileAdditional(string path) =>
            ReadTreeFile(_systemDynamicPrivateAdditional, path);

        /// <summary>
        /// Returns false only when the path is absent; otherwise the element is deserialized
        /// straight to T, so its JSON type must match T.
        /// </summary>
        private bool ReadSystemPrivateParam<T>(string paramName, out T value)
        {
            value = default;

            var json = ReadTreeFromSystemPrivateFile(paramName);

            if (json == null)
                return false;

            value = JsonSerializer.Deserialize<T>(json.Value);

            return true;
        }

        /// <summary>
        /// A JSON null read as a string gives null, and the ?? then returns defaultValue.
        /// </summary>
        private T ReadSystemPrivateParam<T>(string paramName, T defaultValue) =>
            ReadSystemPrivateParam(paramName, out T paramValue) ? paramValue ?? defaultValue : defaultValue;

        /// <summary>
        /// Both the root file and the settings-folder file are decrypted on every call, and the
        /// settings-folder value wins whenever it has the path.
        /// </summary>
        private bool ReadSystemDynamicPrivateParam<T>(string paramName, out T value)
        {
            value = default;

            var json = ReadTreeFromSystemDynamicPrivateFile(paramName);
            var jsonAdditional = ReadTreeFromSystemDynamicPrivateFileAdditional(paramName);

            if (jsonAdditional != null)
                json = jsonAdditional;

            if (json == null)
                return false;

            value = JsonSerializer.Deserialize<T>(json.Value);

            return true;
        }

        private T ReadSystemDynamicPrivateParam<T>(string paramName, T defaultValue) =>
            ReadSystemDynamicPrivateParam(paramName, out T paramValue) ? paramValue ?? defaultValue : defaultValue;

        /// <summary>
        /// Any read or parse exception is caught, so a malformed system.json behaves like an empty
        /// one and every setting takes its default.
        /// </summary>
        private JsonDocument ReadFile(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    var text = File.ReadAllText(path);
                    return JsonDocument.Parse(text);
                }
                catch
                {
                }
            }

            return _emptyFile;
        }

        private JsonDocument ReadSystemFile() => ReadFile(Path.Combine(RootPath, SYSTEM_FILE));
        private JsonDocument ReadSystemAdditionalFile() => ReadFile(Path.Combine(SettingsPath, SYSTEM_FILE));

        private JsonElement? ReadTreeFromSystemFile(string path) =>
            ReadTreeFile(_system, path);

        private JsonElement? ReadTreeFromSystemFileAdditional(string path) =>
            ReadTreeFile(_systemAdditional, path);

        /// <summary>
        /// Public entry for values stored in their own JSON type, such as strings.
        /// </summary>
        public T ReadSystemParam<T>(string paramName, T defaultValue) =>
            ReadSystemParam(paramName, out T paramValue) ? paramValue ?? defaultValue : defaultValue;

        private bool ReadSystemParam<T>(string paramName, out T value)
        {
            value = default;

            // Both files are read on every lookup. The settings-folder copy replaces the root
            // value whenever the path exists there, even when its value is JSON null.
            var json = ReadTreeFromSystemFile(paramName);
            var jsonAdditional = ReadTreeFromSystemFileAdditional(paramName);

            if (jsonAdditional != null)
                json = jsonAdditional;

            if (json == null)
                return false;

            value = JsonSerializer.Deserialize<T>(json.Value);

            return true;
        }

        /// <summary>
        /// A JSON null leaves default(T) and still counts as found, so for value types this returns
        /// default(T) rather than defaultValue; for example, "web": {"frx_embedded_loading": null}
        /// gives false, not true.
        /// </summary>
        public T ReadSystemParamArcStyle<T>(string paramName, T defaultValue) where T : IConvertible =>
            ReadSystemParamArcStyle(paramName, out T paramValue) ? paramValue ?? defaultValue : defaultValue;

        /// <summary>
        /// The value must be a JSON string or null. It is read as a string, then converted with
        /// ConvertTo.
        /// </summary>
        private bool ReadSystemParamArcStyle<T>(string paramName, out T value) where T : IConvertible
        {
            value = default;

            var json = ReadTreeFromSystemFile(paramName);
            var jsonAdditional = ReadTreeFromSystemFileAdditional(paramName);

            if (jsonAdditional != null)
                json = jsonAdditional;

            if (json == null)
                return false;

            var paramValue = JsonSerializer.Deserialize<string>(json.Value);

            if (paramValue != null)
                value = ConvertTo<T>(paramValue);

            return true;
        }

        /// <summary>
        /// Returns the value unchanged when it already is a T, as for string settings; otherwise it
        /// converts with Convert.ChangeType, for example "30" to 30 or "True" to true. Any
        /// conversion failure returns default(T), not the caller's default, so "abc" for an int
        /// setting yields 0.
        /// </summary>
        private T ConvertTo<T>(object value) where T : IConvertible
        {
            try
            {
                if (value is T t)
                {
                    return t;
                }
                else
                {
                    var underlyingType = Nullable.GetUnderlyingType(typeof(T));

                    if (underlyingType != null)
                    {
                        return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(value);
                    }
                    else
                    {
                        return (T)Convert.ChangeType(value, typeof(T));
                    }
                }
            }
            catch (Exception)
            {
                return default;
            }
        }
    }
}
