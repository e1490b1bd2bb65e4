/*
 * Builds one shared locale service from every .tr file under the current locale's
 * web/reports/plugins folder.
 */
using System.IO;
using System.Linq;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Tools;

namespace TordeTra.Plugins.ReportsManager.Shared.Tools
{
    public class CacheLocalesSingleton
    {
        private static ICacheLocalesService? _instance;
        public static ICacheLocalesService Instance
        {
            get
            {
                // The service is built on the first read, and every later read returns that same
                // object.
                return _instance ?? (_instance = new BELocalesService(GetAllTrsForReports()));
            }
        }
        private static string[] GetAllTrsForReports()
        {
            string[] files = [];
            try
            {
                var localesPath = Path.Combine(PlatformDrasazoEnvironment.Instance.LocalePath, PlatformDrasazoEnvironment.Instance.Locale);
                // Paths are made relative to the locale folder; with LocalePath "loc" and Locale
                // "en", the file loc/en/web/reports/plugins/a.tr becomes web/reports/plugins/a.tr.
                files = Directory.GetFiles(Path.Combine(localesPath, "web", "reports", "plugins"), "*.tr").Select(x => Path.GetRelativePath(localesPath, x)).ToArray();
            }
            catch (System.Exception exc)
            {
                System.Console.WriteLine(exc);
            }
            return files;
        }
    }
}
