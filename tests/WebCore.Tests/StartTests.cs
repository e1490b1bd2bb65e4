using System.Diagnostics;
using Xunit;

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
        TestRoot.Enter();
        var psi = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "WebCore.dll")])
        {
            WorkingDirectory = Directory.GetCurrentDirectory(),
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        psi.Environment["WEBCORE_AUTO_LOGIN"] = "TRUE";
        using var process = Process.Start(psi)!;
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        Assert.True(process.WaitForExit(60_000), "WebCore did not stop");
        var printed = output.Result + error.Result;

        Assert.Equal(0, process.ExitCode);
        Assert.Contains("server_db.exe (stand-in): running", printed);
        Assert.Contains("Checking key...", printed);
        Assert.Contains("core.exe (stand-in): stopped", printed);
        Assert.Contains("server_db.exe (stand-in): stopped", printed);
        Assert.DoesNotContain("Trying to login", printed);
        Assert.EndsWith("exit graceful", printed.TrimEnd());
    }
}
