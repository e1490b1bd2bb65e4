/*
 * Runs WebCore.dll as a child dotnet process and judges it by what it prints and, through /proc,
 * by the processes it starts. Two starts in the test root stop at the refused licence key. A third
 * start in a root of its own runs with the built plug-ins and is polled over HTTP while a killed
 * back end is started again. TestRoot.Enter runs first in each test so that the working directory
 * is the root the relative paths rely on.
 */
using System.Diagnostics;
using System.Net.Http.Json;
using System.Text;
using TordeTra.Plugins.ReportsManager;
using Xunit;
using static TordeTra.Shared.Tools.ProcessWatcher;

namespace WebCore.Tests;

public class StartTests
{
    /// <summary>
    /// WEBCORE_AUTO_LOGIN=true: WebCore starts server_db.exe and core.exe (stand-ins), takes the core,
    /// is refused the licence key, stops both and ends without logging anyone in.
    /// </summary>
    [Fact]
    public void AutoLoginStartStopsAtTheRefusedLicenceKey()
    {
        var printed = RunWebCoreUntilItStops(autoLogin: true);

        Assert.Contains("server_db.exe (stand-in): running", printed);
        Assert.Contains("Checking key...", printed);
        Assert.Contains("core.exe (stand-in): stopped", printed);
        Assert.Contains("server_db.exe (stand-in): stopped", printed);
        // After the refusal, no login is attempted.
        Assert.DoesNotContain("Trying to login", printed);
        // TrimEnd drops the trailing newline, so the last printed text must be the graceful exit.
        Assert.EndsWith("exit graceful", printed.TrimEnd());
    }

    /// <summary>
    /// The default start with server_db.exe and core.exe already running: WebCore finds both by
    /// name, is refused the licence key and stops, leaving them running.
    /// </summary>
    [Fact]
    public void DefaultStartFindsTheRunningSystemStopsAtTheRefusedKeyAndLeavesItRunning()
    {
        TestRoot.Enter();
        // GetFullPath resolves each name against the working directory, which is the root, where
        // TestRoot copied both scripts.
        var host = new[] { "server_db.exe", "core.exe" }.Select(exe =>
            Process.Start(new ProcessStartInfo(Path.GetFullPath(exe)) { RedirectStandardOutput = true })!).ToArray();
        try
        {
            // Reading one line from each blocks until it has printed that it is running, so
            // WebCore starts only once both are up.
            foreach (var process in host)
                Assert.Contains("(stand-in): running", process.StandardOutput.ReadLine());

            var printed = RunWebCoreUntilItStops(autoLogin: false);

            Assert.Contains("Found server_db process", printed);
            Assert.Contains("Found core process", printed);
            Assert.Contains("System loaded!", printed);
            Assert.Contains("Checking key...", printed);
            Assert.EndsWith("exit graceful", printed.TrimEnd());
            // WebCore found these processes and did not start them, so its stop leaves them alive.
            Assert.All(host, process => Assert.False(process.HasExited));
        }
        finally
        {
            foreach (var process in host)
            {
                // In finally, so the processes are stopped whether or not the assertions passed.
                TordeTra.Shared.Tools.Helpers.Native.TryToStop(process);
                process.WaitForExit();
            }
        }
    }

    /// <summary>WebCore.dll started in the test root; what it printed once it has ended by itself.</summary>
    private static string RunWebCoreUntilItStops(bool autoLogin)
    {
        TestRoot.Enter();
        // WebCore runs in the same root the test works in.
        var psi = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "WebCore.dll")])
        {
            WorkingDirectory = Directory.GetCurrentDirectory(),
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        if (autoLogin)
            psi.Environment["WEBCORE_AUTO_LOGIN"] = "TRUE";
        using var process = Process.Start(psi)!;
        // Both streams are drained asynchronously before the wait. A full pipe on either stream
        // then cannot block the child while the test waits.
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        // Allows 60 s and then requires a clean exit code of 0.
        Assert.True(process.WaitForExit(60_000), "WebCore did not stop");
        Assert.Equal(0, process.ExitCode);
        // Standard output comes first, then standard error, so the interleaving between the two
        // streams is lost.
        return output.Result + error.Result;
    }

    /// <summary>
    /// Without a running core: WebCore starts the server through the app host stand-in and, once
    /// its WebCorePlugin is connected, the ReportsManager back end; a back end that exits is
    /// reported, started again, and its state reaches the server's plug-in list.
    /// </summary>
    [Fact]
    public async Task StartBringsUpTheServerAndStartsAnExitedBackEndAgain()
    {
        TestRoot.Enter();
        // A root of its own (removed at the end): the test root's files, and the build outputs placed
        // as scripts/layout.sh places them (the test's own configuration).
        var root = Directory.CreateTempSubdirectory("webcore-start").FullName;
        // Relative paths, copied from the test root, which is the working directory.
        foreach (var file in new[] { ".root", "system.json", "system.private" })
            File.Copy(file, Path.Combine(root, file));
        // The build configuration is taken from the test's own output folder. For example,
        // .../bin/Debug/net10.0/ is trimmed to .../bin/Debug/net10.0; its parent .../bin/Debug
        // gives "Debug".
        var config = Path.GetFileName(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)));
        // Each project's output for that configuration is copied into web or web/plugins.
        foreach (var (project, to) in new[] { ("013_TordeTra", "web"), ("011_TordeTra", "web/plugins"),
                     ("010_TordeTraPluginsReportsManager", "web/plugins"), ("008_TordeTra", "web/plugins") })
            CopyDir(Path.Combine(TestRoot.Repo, project, "src", "bin", config!, "net10.0"), Path.Combine(root, to));
        Directory.CreateDirectory(Path.Combine(root, "locale"));
        Directory.CreateDirectory(Path.Combine(root, "dll", "dotnet"));
        File.Copy(Path.Combine(TestRoot.Repo, "stubs", "AppHost", "web_apphost.exe"), Path.Combine(root, "dll", "dotnet", "web_apphost.exe"), true);

        var printed = new StringBuilder();
        using var webCore = new Process { StartInfo = new("dotnet", [Path.Combine(AppContext.BaseDirectory, "WebCore.dll")])
            { WorkingDirectory = root, RedirectStandardOutput = true, RedirectStandardError = true } };
        // Output events arrive on other threads and Until reads printed for its message, so every
        // access locks it.
        webCore.OutputDataReceived += (_, e) => { lock (printed) printed.AppendLine(e.Data); };
        webCore.ErrorDataReceived += (_, e) => { lock (printed) printed.AppendLine(e.Data); };
        webCore.Start();
        webCore.BeginOutputReadLine();
        webCore.BeginErrorReadLine();
        // The port matches internal_port in the system.json copied into this root. The 5 s timeout
        // keeps a stalled request from holding up a poll.
        using var http = new HttpClient { BaseAddress = new("http://localhost:5092/"), Timeout = TimeSpan.FromSeconds(5) };
        var plugin = new ReportsManagerPI().GetGuid();
        async Task<ProcessStatusEnum?> State()
        {
            // A refused request gives null, so polling goes on while the server is not yet
            // listening.
            try { return await http.GetFromJsonAsync<ProcessStatusEnum>($"Plugins/getPluginBackendStatus?guid={plugin}"); }
            catch (HttpRequestException) { return null; }
        }
        async Task Until(Func<Task<bool>> done, string what)
        {
            // Checks, fails with everything WebCore printed once 60 s have passed, otherwise waits
            // 100 ms.
            for (var end = DateTime.Now.AddSeconds(60); !await done(); await Task.Delay(100))
                Assert.True(DateTime.Now < end, $"{what}; WebCore printed:\n{printed}");
        }
        try
        {
            // Waits for both the server's status and exactly one live back-end process started by
            // this WebCore.
            await Until(async () => await State() == ProcessStatusEnum.Started && Started(webCore.Id, "ReportsManager.BackEnd.dll").Length == 1,
                "the server's list did not show the back end started");
            var first = Started(webCore.Id, "ReportsManager.BackEnd.dll")[0];
            Assert.Single(Started(webCore.Id, "TordeTra.Shell.Server.dll"));

            Process.GetProcessById(first).Kill();
            // Waiting for the status to leave Started first means the next wait sees a new start,
            // not the state from before the kill.
            await Until(async () => await State() != ProcessStatusEnum.Started, "the exit did not reach the server's list");
            // The list pattern needs exactly one back end, and its pid must differ from the killed
            // one.
            await Until(async () => await State() == ProcessStatusEnum.Started && Started(webCore.Id, "ReportsManager.BackEnd.dll") is [var again] && again != first,
                "the back end was not started again");
            lock (printed)
                Assert.Contains("[ReportsManager.BackEnd.dll] has exited!", printed.ToString());
        }
        finally
        {
            webCore.Kill(true);
            webCore.WaitForExit();
            // Kill(true) takes the process tree. An empty dll name matches any command line, so
            // this waits until no process with this parent id remains before the root is deleted.
            await Until(() => Task.FromResult(Started(webCore.Id, "").Length == 0), "processes were left behind");
            Directory.Delete(root, true);
        }
    }

    /// <summary>The live processes WebCore started (-parentId) running the given dll.</summary>
    private static int[] Started(int webCore, string dll) => Directory.GetDirectories("/proc")
        .Select(Path.GetFileName).Where(pid => pid!.All(char.IsAsciiDigit))
        .Where(pid => CommandLine(pid!) is var line && line.Contains(dll) && line.Contains($"-parentId {webCore} "))
        .Select(int.Parse!).ToArray();

    /// <summary>
    /// cmdline separates arguments with NUL and ends with one. After the replacement every
    /// argument, the last included, is followed by a space, so "-parentId N " cannot match a longer
    /// id. A process that has exited between the listing and the read gives an empty line.
    /// </summary>
    private static string CommandLine(string pid)
    {
        try { return File.ReadAllText($"/proc/{pid}/cmdline").Replace('\0', ' '); }
        catch (IOException) { return ""; }
    }

    /// <summary>
    /// Keeps each file's subfolder relative to from, creates the folders, and overwrites files
    /// already there.
    /// </summary>
    private static void CopyDir(string from, string to)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target, true);
        }
    }
}
