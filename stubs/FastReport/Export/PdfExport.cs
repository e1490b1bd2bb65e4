// Plain stand-in for the report engine (FastReport), not the engine itself: only the members this
// project's code calls. The PDF (built with PdfPig) holds the report's text lines, A4 landscape,
// in DejaVu Sans when it is installed (PdfPig cannot subset DejaVu Sans Mono), else in Courier;
// a line with characters the font lacks is written with '?' for those outside its range.
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace FastReport.Export.Pdf
{
    public class PDFExport : ExportBase
    {
        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        internal override void Write(PreparedData data, string fileName)
        {
            var builder = new PdfDocumentBuilder();
            var embedded = File.Exists(FontFile);
            var font = embedded
                ? builder.AddTrueTypeFont(File.ReadAllBytes(FontFile))
                : builder.AddStandard14Font(Standard14Font.Courier);
            foreach (var lines in SelectedPages(data))
            {
                var page = builder.AddPage(PageSize.A4, isPortrait: false);
                double y = page.PageSize.Height - 36;
                foreach (var line in lines)
                {
                    var at = new PdfPoint(30, y);
                    y -= 10.5;
                    if (line.Trim().Length == 0)
                        continue;
                    try
                    {
                        page.AddText(line, 7.5, at, font);
                    }
                    catch (InvalidOperationException)
                    {
                        var max = embedded ? 0x500 : 0x7F;   // DejaVu Sans: Latin, Greek, Cyrillic
                        page.AddText(new string(line.Select(c => c >= ' ' && c < max ? c : '?').ToArray()), 7.5, at, font);
                    }
                }
            }
            File.WriteAllBytes(fileName, builder.Build());
        }
    }
}

namespace FastReport.Export.PdfSimple
{
    public class PDFSimpleExport : Pdf.PDFExport
    {
    }
}
