/*
 * Pairs a ReportRequest with a parameter string. The empty constructor leaves ReportRequest null
 * and JParams set to an empty string.
 */
using TordeTra.Plugins.ReportsManager.Data;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public class ReportSaveData
    {
        public ReportRequest ReportRequest { get; set; }
        public string JParams { get; set; } = string.Empty;

        public ReportSaveData() { }
        public ReportSaveData(ReportRequest reportRequest, string jParams)
        {
            ReportRequest = reportRequest;
            JParams = jParams;
        }
    }
}
