/*
 * Program entry point: it ties its lifetime to the parent process, reads the WEBCORE_AUTO_LOGIN
 * setting, and runs WebCoreService. It prints a final line once Start returns.
 */
using TordeTra.Shared;
using TordeTra.Shared.Tools;
using static TordeTra.Shared.Tools.ProcessWatcher;
using System.Runtime.Versioning;

[assembly: SupportedOSPlatform("windows")]
[assembly: SupportedOSPlatform("linux")]

namespace WebCore
{
    [UnsupportedOSPlatform("macOS")]
    [UnsupportedOSPlatform("OSX")]
    public class Program
    {
        const string AUTO_LOGIN_ENV_VAR = "WEBCORE_AUTO_LOGIN";
        public static void Main(string[] args)
        {
            // Runs first, before any service is built.
            Helpers.Native.SetParentDeathSignal();

            bool _disableAutoLogin = false;
            var env = Environment.GetEnvironmentVariable(AUTO_LOGIN_ENV_VAR);
            // Only the value "true", in any letter case, sets the flag passed to WebCoreService.
            // An unset variable or any other value leaves it false.
            if (env != null && env.ToLower() == "true")
                _disableAutoLogin = true;
            FixWindowsConsoleQuickMode();
            WebCoreService coreService = new WebCoreService(_disableAutoLogin);
            coreService.Start();
            // Reached only after Start has returned.
            Console.WriteLine("exit graceful");
        }

        private static void FixWindowsConsoleQuickMode()
        {
        }
    }
}
