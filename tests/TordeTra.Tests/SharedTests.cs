/*
 * Runs shared tools against the test root. Environment and configdb values are read from the
 * root's files, a file lock on a GUID is seen from a second handle, and a process watcher starts,
 * finds through a held lock, and restarts a killed process.
 */
using System.Diagnostics;
using TordeTra.Shared.Tools;
using Xunit;

namespace TordeTra.Tests;

public class SharedTests
{
    /// <summary>
    /// Reading TestRoot.Path makes the Lazy root run once, setting HOME and the working directory
    /// before any tool reads them.
    /// </summary>
    public SharedTests() => _ = TestRoot.Path;

    [Fact]
    public void EnvironmentAndConfigDbReadTheRootFiles()
    {
        var env = PlatformDrasazoEnvironment.Instance;
        Assert.Equal(TestRoot.SystemName, env.SystemName);
        // The endpoint is built from internal_port in system.json.
        Assert.Equal("http://localhost:5702", env.InternalEndpoint);
        Assert.Equal(TestRoot.JwtKey, env.WebJwtSecurityKey);

        var configDb = new ConfigDBFileMachine();
        Assert.Equal("Host=localhost;Port=5432;Username=drasazo;Password=drasazo;Database=drasazo", configDb.ConnectionString);
        Assert.Equal(TestRoot.CompId, configDb.CompId);
    }

    [Fact]
    public void GlobalObjectLockIsSeenFromASecondHandle()
    {
        var id = Guid.NewGuid();
        var owner = new GlobalObject(id);
        // A second handle on the same id; only owner ever locks it.
        var watcher = new GlobalObject(id, false);
        Assert.False(watcher.IsFileLocked());

        owner.LockFile();
        Assert.True(watcher.IsFileLocked());

        owner.UnlockFile();
        Assert.False(watcher.IsFileLocked());
    }

    [Fact]
    public void ProcessWatcherStartsFindsAndRestartsAProcess()
    {
        var script = Path.Combine(TestRoot.Path, "waiter.exe");
        // A shell script that sleeps 60 seconds keeps the process alive through the test. The user
        // execute bit lets it be started directly.
        File.WriteAllText(script, "#!/bin/sh\nsleep 60\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

        var started = new ProcessWatcher(script);
        // RestartOnCrash with MaxAttempts 1 lets this watcher start the process again after the
        // kill below.
        started.StartProcess(new ProcessWatcherStartInfo { RestartOnCrash = true, MaxAttempts = 1 });
        Assert.Equal(ProcessWatcher.ProcessStatusEnum.Started, started.ProcessStatus);

        var lockId = Guid.NewGuid();
        var running = new GlobalObject(lockId);
        // With this lock held, the second watcher reports the process as found and takes over the
        // first one's process id rather than starting its own.
        running.LockFile();
        var found = new ProcessWatcher(script, lockId);
        found.StartProcess(new ProcessWatcherStartInfo());
        Assert.True(found.ProcessWasFound);
        Assert.Equal(started.ProcessId, found.ProcessId);
        running.UnlockFile();

        var first = started.ProcessId;
        Process.GetProcessById(first).Kill();
        var until = DateTime.Now.AddSeconds(20);
        // Polls every 200 ms for up to 20 s until the id has changed, is not -1, and the status is
        // back to Started.
        while ((started.ProcessId == first || started.ProcessId == -1 || started.ProcessStatus != ProcessWatcher.ProcessStatusEnum.Started) && DateTime.Now < until)
            Thread.Sleep(200);
        Assert.NotEqual(first, started.ProcessId);
        Assert.Equal(ProcessWatcher.ProcessStatusEnum.Started, started.ProcessStatus);

        started.StopProcess();
        Assert.Equal(ProcessWatcher.ProcessStatusEnum.Exited, started.ProcessStatus);
    }
}
