// Plain stand-in for the report engine (FastReport), not the engine itself: the prepared report
// kept by Report (header lines and each data source's rows as text), saved as JSON by
// SavePrepared, and laid out as text lines and pages for the exports.
using System.Collections;
using System.Globalization;
using System.Net;
using System.Text;

namespace FastReport;

internal sealed class PreparedTable
{
    public string Caption { get; set; }
    public List<string> Columns { get; set; } = new();
    public List<string[]> Rows { get; set; } = new();
}

internal sealed class PreparedData
{
    internal const int LineWidth = 160, LinesPerPage = 50;
    private List<List<string>> _pages;

    public List<string> Header { get; set; } = new();
    public List<PreparedTable> Tables { get; set; } = new();

    internal static string Format(object value) => value switch
    {
        null or DBNull => "",
        DateTime d => d.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
        DateTimeOffset d => d.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
        BitArray bits => string.Concat(bits.Cast<bool>().Select(b => b ? '1' : '0')),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString(),
    };

    /// <summary>The header, then each table: caption, column names and rows in padded columns.</summary>
    internal List<string> Lines()
    {
        var lines = new List<string>(Header);
        foreach (var t in Tables)
        {
            var widths = t.Columns.Select((c, i) => Math.Min(40, t.Rows.Select(r => r[i].Length).Append(c.Length).Max())).ToArray();
            string Row(IEnumerable<string> cells) =>
                string.Join(" | ", cells.Select((c, i) => c.ReplaceLineEndings(" ").Replace('\t', ' ').PadRight(widths[i]))).TrimEnd();
            lines.Add("");
            if (!string.IsNullOrEmpty(t.Caption))
                lines.Add(t.Caption);
            lines.Add(Row(t.Columns));
            lines.Add(new string('-', Math.Min(LineWidth, widths.Sum() + 3 * Math.Max(0, widths.Length - 1))));
            lines.AddRange(t.Rows.Select(Row));
        }
        return lines;
    }

    /// <summary>The lines cut at LineWidth and split into pages of LinesPerPage; at least one page.</summary>
    internal List<List<string>> Pages()
    {
        if (_pages != null)
            return _pages;
        var wrapped = Lines().SelectMany(l => l.Length <= LineWidth ? [l] : l.Chunk(LineWidth).Select(c => new string(c)));
        _pages = wrapped.Chunk(LinesPerPage).Select(p => p.ToList()).ToList();
        if (_pages.Count == 0)
            _pages.Add(new());
        return _pages;
    }

    /// <summary>Each table as rows of fields joined by the separator, quoted where needed; a blank line between tables.</summary>
    internal IEnumerable<string> Delimited(char separator)
    {
        string Field(string f) => f.IndexOfAny([separator, '"', '\r', '\n']) < 0 ? f : "\"" + f.Replace("\"", "\"\"") + "\"";
        foreach (var t in Tables)
        {
            if (t != Tables[0])
                yield return "";
            foreach (var row in t.Rows.Prepend(t.Columns.ToArray()))
                yield return string.Join(separator, row.Select(Field));
        }
    }

    /// <summary>The header as paragraphs and each table as an HTML table.</summary>
    internal string HtmlBody()
    {
        var html = new StringBuilder();
        foreach (var h in Header)
            html.Append("<p>").Append(WebUtility.HtmlEncode(h)).Append("</p>\n");
        foreach (var t in Tables)
        {
            if (!string.IsNullOrEmpty(t.Caption))
                html.Append("<h3>").Append(WebUtility.HtmlEncode(t.Caption)).Append("</h3>\n");
            html.Append("<table border=\"1\" style=\"border-collapse:collapse\">\n<tr>");
            foreach (var c in t.Columns)
                html.Append("<th>").Append(WebUtility.HtmlEncode(c)).Append("</th>");
            html.Append("</tr>\n");
            foreach (var row in t.Rows)
            {
                html.Append("<tr>");
                foreach (var cell in row)
                    html.Append("<td>").Append(WebUtility.HtmlEncode(cell)).Append("</td>");
                html.Append("</tr>\n");
            }
            html.Append("</table>\n");
        }
        return html.ToString();
    }
}
