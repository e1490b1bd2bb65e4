// Plain stand-in for the report engine (FastReport), not the engine itself: only the members this
// project's code calls. Each export writes the prepared report to one file.
namespace FastReport.Export;

public abstract class ExportBase
{
    public PageRange PageRange { get; set; }
    /// <summary>1-based page written when PageRange is Current.</summary>
    public int CurPage { get; set; } = 1;

    internal abstract void Write(PreparedData data, string fileName);

    internal IEnumerable<List<string>> SelectedPages(PreparedData data) =>
        PageRange == PageRange.Current ? [data.Pages()[CurPage - 1]] : data.Pages();
}
