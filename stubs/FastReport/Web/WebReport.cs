// Plain stand-in for the report engine (FastReport), not the engine itself: only the members this
// project's code calls. A WebReport carries a prepared report to WebReportContainer.
using FastReport;

namespace FastReport.Web
{
    public class WebReport
    {
        public Report Report { get; set; }
        /// <summary>Kept for the callers; the plain rows have no pictures.</summary>
        public bool EmbedPictures { get; set; }
        /// <summary>Kept for the callers; the container always shows every row at once.</summary>
        public bool SinglePage { get; set; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class FastReportServiceCollectionExtensions
    {
        /// <summary>The stand-in needs no services, so nothing is registered.</summary>
        public static IServiceCollection AddFastReport(this IServiceCollection services) => services;
    }
}
