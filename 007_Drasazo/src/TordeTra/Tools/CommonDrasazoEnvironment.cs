/*
 * Finds the install root and the per-system folders, and reads layered JSON settings for the
 * platform. RootPath is found once by walking up from the working directory to a folder that holds
 * a .root file. SystemName and SystemType come from the AES-encrypted system.private there and
 * feed every per-system path. Plain parameters are looked up by dotted path in up to three
 * system.json files: the per-user settings file wins over the shared settings file, which wins
 * over the root file. The document properties re-read their file on each access, and RootPath is
 * the only cached path. MakeAppSettingsConfiguration turns the web and error parameters into an
 * ASP.NET Core appsettings JSON string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.Versioning;

#pragma warning disable 1591

namespace TordeTra.Tools;

/// <summary>
/// Keys for system.json and system.private. A dot in a key means a nested object, so
/// default_font.size reads {"default_font":{"size":...}}.
/// </summary>
public class CommonSystemFileParams
{
    public const string system_type_param = "system_type";
    public const string system_name_param = "system_name";
    public const string locale_param = "locale";
    public const string console_tray_blocked_param = "console_tray_blocked";
    public const string default_font_family = "default_font.family";
    public const string default_font_size = "default_font.size";
    public const string web_http_endpoint = "web.http_endpoint";
    public const string web_https_endpoint = "web.https_endpoint";
    public const string web_base_url = "web.base_url";
    public const string web_cert_path = "web.cert_path";
    public const string web_cert_key_path = "web.cert_key_path";
    public const string web_cert_password = "web.cert_password";
    public const string detailed_errors_enabled_param = "detailed_errors_enabled";
}

/// <summary>
/// One fonts.json entry that pairs a font family with a file, bound to lowercase family and file
/// keys.
/// </summary>
public class FontsFamilyFileHookup
{
    [JsonPropertyName("family")]
    public string Family { get; set; } = String.Empty;

    [JsonPropertyName("file")]
    public string File { get; set; } = String.Empty;
}

[UnsupportedOSPlatform("browser")]
public class CommonDrasazoEnvironment
{
    public const string SYSTEM_FILE = "system.json";
    public const string SYSTEM_PRIVATE_FILE = "system.private";
    public const string SYSTEM_DYNAMIC_PRIVATE_FILE = "system.dynamic.private";
    private const string FONTS_INFO_FILE = "fonts.json";
    public const string APP_HOST_EXECUTABLE = "net_apphost.exe";
    public const string TORDEZO_FOLDER = ".tordezo";
    public const string SETTINGS_FOLDER = "settings";
    public const string PLATFORM_FOLDER = "drasazo";
    public const string DLL_FOLDER = "dll";
    public const string DOTNET_FOLDER = "dotnet";
    public const string ASSETS_FOLDER = "assets";
    public const string LOCALE_FOLDER = "locale";
    private const string FONTS_FOLDER = "fonts";

    /// <summary>
    /// AES key handed to Helpers.DecryptAESFile for every encrypted file this class reads.
    /// </summary>
    private static readonly byte[] _systemPrivateSecret = Encoding.ASCII.GetBytes("SECRET_KEY_PLACEHOLDER_32_BYTES!");

    /// <summary>
    /// The constructor only sets up the empty document and the serializer options, so creating
    /// Instance touches no files; files are read only when a property is read.
    /// </summary>
    private static readonly Lazy<CommonDrasazoEnvironment> _instance = new(() => new CommonDrasazoEnvironment());

    public static CommonDrasazoEnvironment Instance => _instance.Value;

    /// <summary>
    /// Called only in the non-Windows branch of MakeTempPath, to keep users apart in the shared
    /// temp folder.
    /// </summary>
    [DllImport("libc", SetLastError = true)]
    private static extern int getuid();

    [DllImport("libc", EntryPoint = "getenv", SetLastError = true)]
    private static extern IntPtr getenv_core(string name);

    /// <summary>
    /// Reads the variable through libc instead of Environment. The null pointer returned for an
    /// unset variable becomes an empty string.
    /// </summary>
    private static string getenv(string name)
    {
        return Marshal.PtrToStringAnsi(getenv_core(name)) ?? "";
    }

    /// <summary>
    /// Set after the first successful search. A failed search throws and leaves this null, so the
    /// next read of RootPath searches again.
    /// </summary>
    private static string? _rootPath = null;

    #region

    /// <summary>
    /// Each of these properties re-reads and reparses its file on every access, so a change on disk
    /// shows up on the next lookup.
    /// </summary>
    private JsonDocument _system => ReadSystemFile();

    private JsonDocument _systemAdditional => ReadSystemAdditionalFile();

    private JsonDocument _systemCommon => ReadSystemCommonFile();

    private JsonDocument _systemPrivate => ReadSystemPrivateFile();

    private JsonDocument _systemDynamicPrivate => ReadSystemDynamicPrivateFile();

    private JsonDocument _systemDynamicPrivateAdditional => ReadSystemDynamicPrivateFileAdditional();

    private JsonDocument _font => ReadFontInfoFile();

    /// <summary>
    /// Shared result for a missing or unparsable plain JSON file. Lookups in it find nothing, so
    /// callers fall back to their defaults.
    /// </summary>
    private readonly JsonDocument _emptyFile = JsonDocument.Parse("{}");

    #endregion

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

    public string CurrentUserSystemPath => MakeCurrentUserProjectPath();

    /// <summary>
    /// Sits under the machine-wide folder from MakeCurrentUserProjectPath, for example
    /// /etc/tordezo/drasazo/N/T/settings on Linux.
    /// </summary>
    public string SettingsPath => Path.Combine(CurrentUserSystemPath, SETTINGS_FOLDER);
    /// <summary>
    /// If the user name is empty, Path.Combine drops it, so this equals SettingsPath and the
    /// per-user and shared system.json are the same file.
    /// </summary>
    public virtual string SettingsCurrentUserPath => Path.Combine(CurrentUserSystemPath, SETTINGS_FOLDER, CurrentUsername());

    public string TempPath => MakeTempPath();

    public string SystemFile => Path.Combine(RootPath, SYSTEM_FILE);
    public string SystemFileAdditional => Path.Combine(SettingsCurrentUserPath, SYSTEM_FILE);

    public string SystemPrivateFile => Path.Combine(RootPath, SYSTEM_PRIVATE_FILE);

    public string SystemDynamicPrivateFile => Path.Combine(RootPath, SYSTEM_DYNAMIC_PRIVATE_FILE);

    public string SystemDynamicPrivateFileAdditional => Path.Combine(SettingsPath, SYSTEM_DYNAMIC_PRIVATE_FILE);

    public string DllPath => Path.Combine(RootPath, DLL_FOLDER);

    public string DllDotnetPath => Path.Combine(RootPath, DLL_FOLDER, DOTNET_FOLDER);

    public String AssetsPath => Path.Combine(RootPath, ASSETS_FOLDER);

    public String LocalePath => Path.Combine(RootPath, LOCALE_FOLDER);

    public String AppHostExePath => Path.Combine(DllDotnetPath, APP_HOST_EXECUTABLE);

    /// <summary>
    /// Searches from the working directory, not from the executable's folder, for a file named
    /// exactly .root. For example, working in /opt/app/bin with /opt/app/.root returns /opt/app.
    /// Reaching the filesystem root without a match throws DirectoryNotFoundException.
    /// </summary>
    private static string FindRoot()
    {
        var dir = Environment.CurrentDirectory;
        while (true)
        {
            if (Directory.GetFiles(dir).FirstOrDefault(x => Path.GetFileName(x) == ".root") != null)
            {
                return dir;
            }

            dir = (Directory.GetParent(dir) ?? throw new DirectoryNotFoundException("Failed to find root directory of Drasazo. Might be you have wrong Working Directory!")).FullName;
        }
    }

    /// <summary>
    /// SystemName and SystemType come from the encrypted private file, so every derived folder
    /// needs that file, e.g. home/.tordezo/drasazo/N/T.
    /// </summary>
    private string MakeProjectPath()
    {
        var systemName = SystemName;
        var systemType = SystemType;

        return Path.Combine(HomePath, TORDEZO_FOLDER, PLATFORM_FOLDER, systemName, systemType);
    }

    /// <summary>
    /// Windows takes USERNAME; other systems take USER through libc. An unset variable gives an
    /// empty string.
    /// </summary>
    private string CurrentUsername()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return Environment.GetEnvironmentVariable("USERNAME") ?? "";
        }

        return getenv("USER");
    }

    /// <summary>
    /// Machine-wide folder: ALLUSERSPROFILE\tordezo\drasazo\N\T on Windows and
    /// /etc/tordezo/drasazo/N/T elsewhere, using tordezo without the leading dot that
    /// MakeProjectPath uses. Reading SystemName and SystemType decrypts system.private twice here.
    /// </summary>
    protected virtual string MakeCurrentUserProjectPath()
    {
        var systemName = SystemName;
        var systemType = SystemType;

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            var username = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") ?? "";

            return Path.Combine(username, "tordezo", PLATFORM_FOLDER, systemName, systemType);
        }

        return Path.Combine("/etc", "tordezo", PLATFORM_FOLDER, systemName, systemType);
    }

    private string MakeTempPath()
    {
        var systemName = SystemName;
        var systemType = SystemType;

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return Path.Combine(Path.GetTempPath(), TORDEZO_FOLDER, PLATFORM_FOLDER, systemName, systemType);
        }

        // The temp folder is shared, so the parts are joined with underscores and the uid keeps
        // users apart, e.g. ".tordezo_drasazo_N_T_1000".
        var tempName = String.Join('_', TORDEZO_FOLDER, PLATFORM_FOLDER, systemName, systemType, getuid());

        return Path.Combine(Path.GetTempPath(), tempName);
    }

    /// <summary>
    /// An absent or null key gives an empty string. Path.Combine then skips it, which shortens
    /// every path built from SystemName or SystemType by one level.
    /// </summary>
    public string SystemType => ReadSystemPrivateParam<string>(CommonSystemFileParams.system_type_param, "");

    public string SystemName => ReadSystemPrivateParam<string>(CommonSystemFileParams.system_name_param, "");

    public string Locale => ReadSystemParam<string>(LOCALE_FOLDER, "neu");

    public string DefaultFontFamily => ReadSystemParam(CommonSystemFileParams.default_font_family, "PT Astra Sans");

    /// <summary>
    /// With default serializer options a JSON string such as "12" is not accepted for a float, and
    /// JsonSerializer throws.
    /// </summary>
    public float DefaultFontSize => ReadSystemParam(CommonSystemFileParams.default_font_size, 10f);

    /// <summary>
    /// Because of this default, the generated appsettings keeps an Http endpoint unless a settings
    /// file sets this key to an empty string.
    /// </summary>
    public string WebHttpEndpoint => ReadSystemParam<string>(CommonSystemFileParams.web_http_endpoint, "http://localhost:5000");

    public string WebHttpsEndpoint => ReadSystemParam<string>(CommonSystemFileParams.web_https_endpoint, "");

    public string WebCertPath => ReadSystemParam<string>(CommonSystemFileParams.web_cert_path, "");

    public string WebCertKeyPath => ReadSystemParam<string>(CommonSystemFileParams.web_cert_key_path, "");

    public string WebCertPassword => ReadSystemParam<string>(CommonSystemFileParams.web_cert_password, "");

    /// <summary>
    /// Expects fonts.json shaped like
    /// {"fonts_family_file_hookups":{"web":[{"family":...,"file":...}]}}. Returns null when that
    /// path is absent.
    /// </summary>
    public List<FontsFamilyFileHookup>? FontsFamilyFileHookups => ReadFonts<List<FontsFamilyFileHookup>?>("fonts_family_file_hookups.web", null);

    public bool DetailedErrors => ReadSystemParam(CommonSystemFileParams.detailed_errors_enabled_param, false);

    /// <summary>
    /// Built and serialized anew on every read. The options below leave out null members such as an
    /// absent Certificate, KeyPath or Password.
    /// </summary>
    public string AppSettingsConfiguration => JsonSerializer.Serialize(MakeAppSettingsConfiguration(), _appsettingsSerializerOptions);

    private JsonSerializerOptions _appsettingsSerializerOptions = new JsonSerializerOptions
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    #region JSON from File / Params

    protected virtual JAppsettings MakeAppSettingsConfiguration()
    {
        var result = new JAppsettings
        {
            Logging = new JAppsettings.JLogging
            {
                LogLevel = new JAppsettings.JLogging.JLogLevel
                {
                }
            },
            Kestrel = new JAppsettings.JKestrel(),
            DetailedErrors = DetailedErrors
        };

        var endpoints = result.Kestrel.Endpoints = new Dictionary<string, JAppsettings.JKestrel.JEndpoint>();
        if (!String.IsNullOrEmpty(WebHttpEndpoint))
        {
            endpoints.Add("Http", new JAppsettings.JKestrel.JEndpoint
            {
                Url = WebHttpEndpoint
            });
        }

        if (!String.IsNullOrEmpty(WebHttpsEndpoint))
        {
            var endpoint = new JAppsettings.JKestrel.JEndpoint
            {
                Url = WebHttpsEndpoint
            };

            if (!String.IsNullOrEmpty(WebCertPath))
            {
                var certOpts = endpoint.Certificate = new JAppsettings.JKestrel.JEndpoint.JCertificate
                {
                    Path = WebCertPath
                };

                if (!String.IsNullOrEmpty(WebCertKeyPath))
                {
                    certOpts.KeyPath = WebCertKeyPath;
                }

                if (!String.IsNullOrEmpty(WebCertPassword))
                {
                    certOpts.Password = WebCertPassword;
                }
            }

            endpoints.Add("Https", endpoint);
        }

        return result;
    }

    /// <summary>
    /// Mirrors the appsettings.json layout that ASP.NET Core reads. Property names serialize as
    /// written, in PascalCase, and the JsonPropertyName attributes supply the dotted log category
    /// keys.
    /// </summary>
    protected class JAppsettings
    {
        public string AllowedHosts { get; set; } = "*";

        public bool? DetailedErrors { get; set; }

        public JLogging Logging { get; set; }

        public class JLogging
        {
            public JLogLevel LogLevel { get; set; }

            public class JLogLevel
            {
                public string Default { get; set; } = "Information";

                [JsonPropertyName("Microsoft.AspNetCore")]
                public string Microsoft_AspNetCore { get; set; } = "Warning";

                [JsonPropertyName("Microsoft.EntityFrameworkCore.Database.Command")]
                public string Microsoft_EntityFrameworkCore_Database_Command { get; set; } = "Warning";
            }
        }

        public JKestrel Kestrel { get; set; }

        public class JKestrel()
        {
            public Dictionary<string, JEndpoint> Endpoints { get; set; }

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

    /// <summary>
    /// Descends one property per path segment from the root object and returns null as soon as a
    /// segment is missing. If a segment reaches a value that is not an object, TryGetProperty
    /// throws InvalidOperationException instead of returning null; for example,
    /// "web.http_endpoint.x" throws when http_endpoint is a string.
    /// </summary>
    private JsonElement? ReadTreeFile(JsonDocument file, string path)
    {
        var examining = file.RootElement;
        foreach (var level in SplitPath(path))
        {
            if (examining.TryGetProperty(level, out var child))
            {
                examining = child;
            }
            else
            {
                return default;
            }
        }

        return examining;
    }

    /// <summary>
    /// Splits on dots, but extra dots in a run are kept as leading dots of the next segment, so
    /// keys that begin with dots can still be reached. "a..b" gives ["a", ".b"], "a...b" gives
    /// ["a", "..b"], and ".x" gives [".x"]. An empty or dot-ended segment is folded into the
    /// segment after it instead of being added.
    /// </summary>
    private string[] SplitPath(string path)
    {
        var shift = new List<string>();

        var result = path.Split('.');
        for (var i = 0; i < (result.Length - 1); i++)
        {
            if (result[i] == String.Empty || result[i].EndsWith('.'))
            {
                result[i + 1] = "." + result[i] + result[i + 1];
            }
            else
            {
                shift.Add(result[i]);
            }
        }

        if (result.Length > 0)
        {
            shift.Add(result[^1]);
        }

        return shift.ToArray();
    }

    /// <summary>
    /// A missing file throws FileNotFoundException and a decryption failure throws FormatException
    /// from Helpers. Decrypted text that is not valid JSON throws from JsonDocument.Parse.
    /// </summary>
    private JsonDocument ReadSystemPrivateFile()
    {
        return JsonDocument.Parse(Helpers.DecryptAESFile(Path.Combine(RootPath, SYSTEM_PRIVATE_FILE), _systemPrivateSecret));
    }

    private JsonDocument ReadSystemDynamicPrivateFile()
    {
        return JsonDocument.Parse(Helpers.DecryptAESFile(Path.Combine(RootPath, SYSTEM_DYNAMIC_PRIVATE_FILE), _systemPrivateSecret));
    }

    private JsonDocument ReadSystemDynamicPrivateFileAdditional()
    {
        return JsonDocument.Parse(Helpers.DecryptAESFile(Path.Combine(SettingsPath, SYSTEM_DYNAMIC_PRIVATE_FILE), _systemPrivateSecret));
    }

    private JsonElement? ReadTreeFromSystemPrivateFile(string path)
    {
        return ReadTreeFile(_systemPrivate, path);
    }

    private JsonElement? ReadTreeFromSystemDynamicPrivateFile(string path)
    {
        return ReadTreeFile(_systemDynamicPrivate, path);
    }

    private JsonElement? ReadTreeFromSystemDynamicPrivateFileAdditional(string path)
    {
        return ReadTreeFile(_systemDynamicPrivateAdditional, path);
    }

    /// <summary>
    /// Returns false only when the path is missing. A JSON null that is present returns true with a
    /// null value, which the public overload replaces with defaultValue for reference types.
    /// </summary>
    private bool ReadSystemPrivateParam<T>(string paramName, out T value)
    {
        value = default!;

        var element = ReadTreeFromSystemPrivateFile(paramName);
        if (element == null)
        {
            return false;
        }

        value = JsonSerializer.Deserialize<T>(element.Value)!;
        return true;

    }

    protected T ReadSystemPrivateParam<T>(string paramName, T defaultValue)
    {
        if (ReadSystemPrivateParam<T>(paramName, out var result))
        {
            return result ?? defaultValue;
        }

        return defaultValue;
    }

    private bool ReadSystemDynamicPrivateParam<T>(string paramName, out T value)
    {
        value = default!;

        var element = ReadTreeFromSystemDynamicPrivateFile(paramName);
        var additionalElement = ReadTreeFromSystemDynamicPrivateFileAdditional(paramName);

        if (additionalElement != null)
        {
            element = additionalElement;
        }

        if (element == null)
        {
            return false;
        }

        value = JsonSerializer.Deserialize<T>(element.Value)!;
        return true;
    }

    private T ReadSystemDynamicPrivateParam<T>(string paramName, T defaultValue)
    {
        if (ReadSystemDynamicPrivateParam(paramName, out T? result))
        {
            return result ?? defaultValue;
        }

        return defaultValue;
    }

    /// <summary>
    /// Swallows every read or parse error, so a syntax error in a system.json looks the same as an
    /// absent file and all its keys fall back to their defaults.
    /// </summary>
    private JsonDocument ReadFile(string path)
    {
        if (File.Exists(path))
        {
            try
            {
                return JsonDocument.Parse(File.ReadAllText(path));
            }
            catch
            {
            }
        }

        return _emptyFile;
    }

    private JsonDocument ReadSystemFile()
    {
        return ReadFile(Path.Combine(RootPath, SYSTEM_FILE));
    }

    private JsonDocument ReadSystemAdditionalFile()
    {
        return ReadFile(Path.Combine(SettingsCurrentUserPath, SYSTEM_FILE));
    }

    private JsonDocument ReadSystemCommonFile()
    {
        return ReadFile(Path.Combine(SettingsPath, SYSTEM_FILE));
    }

    protected JsonElement? ReadTreeFromSystemFile(string path)
    {
        return ReadTreeFile(_system, path);
    }

    protected JsonElement? ReadTreeFromSystemFileAdditional(string path)
    {
        return ReadTreeFile(_systemAdditional, path);
    }

    protected JsonElement? ReadTreeFromSystemFileCommon(string path)
    {
        return ReadTreeFile(_systemCommon, path);
    }

    /// <summary>
    /// Public entry point for plain parameters. For example, ReadSystemParam("web.base_url", "")
    /// returns "" when no file has web → base_url.
    /// </summary>
    public T ReadSystemParam<T>(string paramName, T defaultValue)
    {
        if (ReadSystemParam<T>(paramName, out var result))
        {
            return result ?? defaultValue;
        }

        return defaultValue;
    }

    /// <summary>
    /// Later assignments win: settings/&lt;user&gt;/system.json overrides the shared
    /// settings/system.json, which overrides RootPath/system.json. For example, locale "x" in the
    /// root file and "y" in the shared file gives "y". A JSON null in a higher file still counts as
    /// present and overrides. All three files are read on every call, and with this class's path
    /// methods, building the settings paths decrypts system.private, so a missing private file
    /// makes every lookup throw.
    /// </summary>
    protected virtual JsonElement? ReadSystemParamByPriority(string paramName)
    {
        var element = ReadTreeFromSystemFile(paramName);
        var additionalElement = ReadTreeFromSystemFileAdditional(paramName);
        var commonElement = ReadTreeFromSystemFileCommon(paramName);

        if (commonElement != null)
        {
            element = commonElement;
        }

        if (additionalElement != null)
        {
            element = additionalElement;
        }

        if (element == null)
        {
            return default;
        }

        return element;
    }

    private bool ReadSystemParam<T>(string paramName, out T value)
    {
        value = default!;

        var element = ReadSystemParamByPriority(paramName);
        if (element == null)
        {
            return false;
        }

        value = JsonSerializer.Deserialize<T>(element.Value)!;
        return true;
    }

    /// <summary>
    /// Reads the value as a JSON string and converts it to T, so "42" becomes 42 for int. A JSON
    /// number instead of a string makes the deserialization to string throw.
    /// </summary>
    public T? ReadSystemParamArcStyle<T>(string paramName, T? defaultValue) where T : IConvertible
    {
        if (ReadSystemParamArcStyle<T>(paramName, out var result))
        {
            return result ?? defaultValue;
        }

        return defaultValue;
    }

    /// <summary>
    /// Returns true for a JSON null that is present without converting anything, so value stays at
    /// default(T).
    /// </summary>
    private bool ReadSystemParamArcStyle<T>(string paramName, out T? value) where T : IConvertible
    {
        value = default!;

        var element = ReadSystemParamByPriority(paramName);
        if (element == null)
        {
            return false;
        }

        var str = JsonSerializer.Deserialize<string?>(element.Value);
        if (str != null)
        {
            value = ConvertTo<T>(str);
        }

        return true;
    }

    /// <summary>
    /// Returns the string unchanged when T is string. Otherwise Convert.ChangeType parses with the
    /// current culture, so whether "1.5" parses as a double depends on the decimal separator. Any
    /// conversion failure gives default(T) instead of an exception.
    /// </summary>
    private T ConvertTo<T>(object value) where T : IConvertible
    {
        if (value is T t)
        {
            return t;
        }

        try
        {
            if (Nullable.GetUnderlyingType(typeof(T)) != null)
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(value)!;
            }

            return (T)Convert.ChangeType(value, typeof(T))!;
        }
        catch (Exception)
        {
            return default!;
        }
    }
    #endregion

    #region Font

    /// <summary>
    /// fonts.json lives at RootPath/assets/fonts and, unlike system.json, has no settings-folder
    /// override. A missing or broken file means no font entries.
    /// </summary>
    private JsonDocument ReadFontInfoFile()
    {
        return ReadFile(Path.Combine(RootPath, ASSETS_FOLDER, FONTS_FOLDER, FONTS_INFO_FILE));
    }

    public T? ReadFonts<T>(string paramName, T? defaultValue)
    {
        if (ReadFonts(paramName, out T? result))
        {
            return result ?? defaultValue;
        }

        return defaultValue;
    }

    private bool ReadFonts<T>(string paramName, out T? value)
    {
        value = default!;

        var element = ReadTreeFromFontFile(paramName);
        if (element == null)
        {
            return false;
        }

        value = JsonSerializer.Deserialize<T>(element.Value)!;
        return true;
    }

    private JsonElement? ReadTreeFromFontFile(string path)
    {
        return ReadTreeFile(_font, path);
    }

    #endregion
}
