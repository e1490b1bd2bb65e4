/*
 * Export formats, each pinned to an explicit integer from 0 (PDF) to 8 (HTML).
 */
namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public enum ExportFormatEnum
    {
        PDF = 0,
        DOC = 1,
        XLS = 2,
        ODT = 3,
        ODS = 4,
        CSV = 5,
        PNG = 6,
        TXT = 7,
        HTML = 8
    }
}
