/*
 * Starts the ReportsManager plugin with the arguments, blocks until the host asks it to terminate,
 * then disposes it before exiting.
 */
using TordeTra.Plugins.ReportsManager.BackEnd;

namespace TordeTra.Plugins.ReportsManager;

public class Program
{
    private static ReportsManagerPlugin _plugin;

    public static async Task Main(string[] args)
    {
        _plugin = new ReportsManagerPlugin(new ReportsManagerPI(), args);
        _plugin.WaitForTerminateFromHost();
        await _plugin.DisposeAsync();

        Console.WriteLine("exit graceful");
    }
}
