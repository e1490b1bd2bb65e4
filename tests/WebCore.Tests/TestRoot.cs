using TordeTra.TestSupport;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebCore.Tests;

/// <summary>
/// A root folder laid out as scripts/layout.sh does (the parts these tests need), with HOME holding
/// the configdb that points at the test database (stubs/LibClient/setup-db.sh) and TMPDIR for the
/// lock files. The test process works in it, as WebCore works in the root.
/// </summary>
public static class TestRoot
{
    public static readonly string Dir = Directory.CreateTempSubdirectory("webcore-tests").FullName;
    public static readonly Guid CompId = Guid.NewGuid();
    public static string Repo { get; private set; }

    static TestRoot()
    {
        Repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(Repo, "TordeTra.sln")))
            Repo = Path.GetDirectoryName(Repo)!;
        var root = Path.Combine(Dir, "root");
        Directory.CreateDirectory(Path.Combine(root, "web", "plugins"));
        File.WriteAllText(Path.Combine(root, ".root"), "");
        File.WriteAllText(Path.Combine(root, "system.json"), "{\"web\": {\"internal_port\": \"5092\", \"http_endpoint\": \"http://localhost:5090\"}}");
        AesFile.Write(Path.Combine(root, "system.private"),
            $"{{\"system_name\": \"webcoretests\", \"system_type\": \"server\", \"web\": {{\"jwt_security_key\": \"{new string('k', 64)}\", \"backends_auth_pw\": \"be-pw\"}}}}", "SECRET_KEY_PLACEHOLDER_32_BYTES!");
        var settings = Path.Combine(Dir, "home", ".tordezo", "drasazo", "webcoretests", "server", "settings");
        Directory.CreateDirectory(settings);
        AesFile.Write(Path.Combine(settings, "configdb"),
            $"{{\"comp_id\": \"{CompId}\", \"dbms\": 1, \"dboptions\": {{\"drasazo\": {{\"base\": \"drasazo\", \"ip\": \"localhost\", \"login\": \"drasazo\", \"password\": \"drasazo\", \"port\": \"5432\"}}}}}}", "CONFIG_DB_KEY_PLACEHOLDER");
        foreach (var exe in new[] { "server_db.exe", "core.exe" })
            File.Copy(Path.Combine(Repo, "stubs", "HostProcesses", "host_process.sh"), Path.Combine(root, exe));
        File.Copy(Path.Combine(ReportsManagerDll()), Path.Combine(root, "web", "plugins", "ReportsManager.Shared.dll"));
        Directory.CreateDirectory(Path.Combine(Dir, "tmp"));
        Environment.SetEnvironmentVariable("HOME", Path.Combine(Dir, "home"));
        Environment.SetEnvironmentVariable("TMPDIR", Path.Combine(Dir, "tmp"));
        Directory.SetCurrentDirectory(root);
        AppDomain.CurrentDomain.ProcessExit += (_, _) => Directory.Delete(Dir, true);
    }

    private static string ReportsManagerDll() => Path.Combine(AppContext.BaseDirectory, "ReportsManager.Shared.dll");

    /// <summary>Called before any WebCore type is touched: its module finds the root on load.</summary>
    public static void Enter() { }

}
