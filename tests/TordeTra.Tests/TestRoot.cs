using TordeTra.TestSupport;

namespace TordeTra.Tests;

/// <summary>
/// One root folder for this test run, laid out as the processes read it: .root, system.json,
/// system.private and the user's configdb (both AES, zero IV, no padding). The processes find it
/// from the working directory.
/// </summary>
public static class TestRoot
{
    public const string SystemName = "tests";
    public static readonly string SystemType = "t" + Environment.ProcessId;
    public static readonly Guid CompId = Guid.NewGuid();
    public const string JwtKey = "a-test-jwt-key-of-thirty-two-bytes-at-least";
    private static readonly Lazy<string> _root = new(Create);

    public static string Path => _root.Value;

    private static string Create()
    {
        var root = Directory.CreateTempSubdirectory("tordetra-root-").FullName;
        File.WriteAllText(System.IO.Path.Combine(root, ".root"), "");
        File.WriteAllText(System.IO.Path.Combine(root, "system.json"), """{ "web": { "internal_port": "5702" }, "locale": "rus" }""");
        AesFile.Write(System.IO.Path.Combine(root, "system.private"),
            $$"""{ "system_name": "{{SystemName}}", "system_type": "{{SystemType}}", "web": { "jwt_security_key": "{{JwtKey}}" } }""",
            "SECRET_KEY_PLACEHOLDER_32_BYTES!");
        // The user's settings folder is under HOME: a home of the test's own.
        Environment.SetEnvironmentVariable("HOME", System.IO.Path.Combine(root, "home"));
        var settings = System.IO.Path.Combine(root, "home", ".tordezo", "drasazo", SystemName, SystemType, "settings");
        Directory.CreateDirectory(settings);
        AesFile.Write(System.IO.Path.Combine(settings, "configdb"),
            $$"""{ "comp_id": "{{CompId}}", "dbms": 1, "dboptions": { "main": { "base": "drasazo", "ip": "localhost", "login": "drasazo", "password": "drasazo", "port": "5432" } } }""",
            "CONFIG_DB_KEY_PLACEHOLDER");
        Environment.CurrentDirectory = root;
        return root;
    }

}
