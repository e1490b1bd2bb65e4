/*
 * Builds the root folder once, on first use, which the module initializer forces before any test
 * runs, and leaves it as the working directory. It writes the settings files and a per-user
 * configdb under a folder named by the system type. It copies the three report plug-in assemblies,
 * with their .tr files from locale/rus, out of the repository.
 */
using TordeTra.TestSupport;
using static System.IO.Path;

namespace Reports.Tests;

/// <summary>
/// The root folder as the processes read it (.root, system.json, system.private, the user's configdb),
/// with the locale files and the report plug-ins in web/reports/plugins, where the back end loads them.
/// </summary>
public static class TestRoot
{
    /// <summary>
    /// Stamped on every row World adds, so World's Dispose deletes this run's rows.
    /// </summary>
    public static readonly Guid CompId = Guid.NewGuid();
    /// <summary>
    /// 64 characters of 'k'; Shell signs its tokens with the same key.
    /// </summary>
    public static readonly string JwtKey = new('k', 64);
    private static readonly Lazy<string> _root = new(Create);

    public static string Dir => _root.Value;

    /// <summary>Before anything of the back end loads: its module initializer looks for the root.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Enter() => _ = Dir;

    private static string Create()
    {
        var root = Directory.CreateTempSubdirectory("tordetra-reports-").FullName;
        File.WriteAllText(Combine(root, ".root"), "");
        // Ports 5703 and 5704 are the ones Shell's Internal and Http use.
        File.WriteAllText(Combine(root, "system.json"), """{ "web": { "internal_port": "5703", "http_endpoint": "http://localhost:5704" }, "locale": "rus" }""");
        // The system type r plus the process id also names the settings folder below, so parallel
        // processes keep separate configdb files.
        AesFile.Write(Combine(root, "system.private"),
            $$"""{ "system_name": "tests", "system_type": "r{{Environment.ProcessId}}", "web": { "jwt_security_key": "{{JwtKey}}" } }""", "SECRET_KEY_PLACEHOLDER_32_BYTES!");
        var settings = Directory.CreateDirectory(Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
            ".tordezo", "drasazo", "tests", "r" + Environment.ProcessId, "settings")).FullName;
        AesFile.Write(Combine(settings, "configdb"),
            $$"""{ "comp_id": "{{CompId}}", "dbms": 1, "dboptions": { "main": { "base": "drasazo", "ip": "localhost", "login": "drasazo", "password": "drasazo", "port": "5432" } } }""", "CONFIG_DB_KEY_PLACEHOLDER");
        foreach (var folder in new[] { "dll/dotnet", "web/wwwroot/_framework", "web/reports/plugins", "locale/rus/web/reports/plugins" })
            Directory.CreateDirectory(Combine(root, folder));
        // Five levels up from the test output folder, where the plug-ins' source folders hold
        // their .tr files.
        var repo = GetFullPath(Combine(AppContext.BaseDirectory, "../../../../.."));
        foreach (var (dll, folder) in new[] { ("Events", "003_Events"), ("Connections", "004_Connections"), ("AlarmStatistics", "012_AlarmStatistics") })
        {
            File.Copy(Combine(AppContext.BaseDirectory, dll + ".dll"), Combine(root, "web/reports/plugins", dll + ".dll"));
            File.Copy(Combine(repo, folder, "locale/rus/web/reports/plugins", dll + ".dll.tr"), Combine(root, "locale/rus/web/reports/plugins", dll + ".dll.tr"));
        }
        Environment.CurrentDirectory = root;
        return root;
    }

}
