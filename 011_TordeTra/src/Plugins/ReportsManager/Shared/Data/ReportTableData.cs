/*
 * MessagePack-serializable copy of a MudBlazor TableData page of ReportRequest items. Keys 0 and 1
 * fix the field order, and the constructor copies Items into a list, leaving null when the source
 * has none.
 */
using TordeTra.Plugins.ReportsManager.Data;
using MessagePack;
using MudBlazor;
using System.Collections.Generic;
using System.Linq;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    [MessagePackObject(false)]
    public class ReportTableData
    {
        [Key(0)]
        public List<ReportRequest>? Items { get; set; }
        [Key(1)]
        public int TotalItems { get; set; }


        public ReportTableData() { }

        public ReportTableData(TableData<ReportRequest> tableData)
        {
            Items = tableData.Items?.ToList();
            TotalItems = tableData.TotalItems;
        }
    }
}
