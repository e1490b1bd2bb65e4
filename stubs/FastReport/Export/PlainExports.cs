// Plain stand-in for the report engine (FastReport), not the engine itself: only the members this
// project's code calls. Text, CSV and HTML are written in their plain forms; the office formats
// (Word, Excel, ODT, ODS) are written as plain rows: text lines, or tab-separated rows.
using System.Net;

namespace FastReport.Export.Text
{
    public class TextExport : ExportBase
    {
        internal override void Write(PreparedData data, string fileName) => File.WriteAllLines(fileName, data.Lines());
    }
}

namespace FastReport.Export.Csv
{
    public class CSVExport : ExportBase
    {
        internal override void Write(PreparedData data, string fileName) => File.WriteAllLines(fileName, data.Delimited(','));
    }
}

namespace FastReport.Export.Html
{
    public class HTMLExport : ExportBase
    {
        internal override void Write(PreparedData data, string fileName) => File.WriteAllText(fileName,
            "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(data.Header.FirstOrDefault() ?? "")
            + "</title></head><body>\n" + data.HtmlBody() + "</body></html>\n");
    }
}

namespace FastReport.Export.OoXML
{
    public class Word2007Export : Text.TextExport
    {
    }

    public class Excel2007Export : ExportBase
    {
        /// <summary>Without page breaks; plain rows have none anyway.</summary>
        public bool Seamless { get; set; }
        internal override void Write(PreparedData data, string fileName) => File.WriteAllLines(fileName, data.Delimited('\t'));
    }
}

namespace FastReport.Export.Odf
{
    public class ODTExport : Text.TextExport
    {
    }

    public class ODSExport : ExportBase
    {
        internal override void Write(PreparedData data, string fileName) => File.WriteAllLines(fileName, data.Delimited('\t'));
    }
}
