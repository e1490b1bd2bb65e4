/*
 * MessagePack-serializable snapshot of a MudBlazor TableState: page, page size, sort label and
 * sort direction. Integer keys 0 to 3 fix the field order, and the constructor copies each field
 * across.
 */
using MessagePack;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    [MessagePackObject(false)]
    public class ReportTableState
    {
        [Key(0)]
        public int Page { get; set; }
        [Key(1)]
        public int PageSize { get; set; }
        [Key(2)]
        public string? SortLabel { get; set; }
        [Key(3)]
        public SortDirection SortDirection { get; set; }


        public ReportTableState() { }

        public ReportTableState(TableState tableState)
        {
            Page = tableState.Page;
            PageSize = tableState.PageSize;
            SortLabel = tableState.SortLabel;
            SortDirection = tableState.SortDirection;
        }
    }
}
