/*
 * Reads the ".f_info" and ".p_info" sections of a PE image and parses each one as JSON into the
 * file-info and product-info documents. A section with no content leaves its document null. Null
 * characters are removed first so that zero padding in a section never reaches the JSON parser.
 */
using System.Reflection.PortableExecutable;
using System.Text;
using System.Text.Json;

namespace TordeTra.Shell.Client.Services.WFileRevision.PE;

internal class PeRevisionReader : FileRevisionReader
{

    public PeRevisionReader(PEReader pr)
    {
        var fsec = pr.GetSectionData(".f_info");
        var ffcontent = fsec.GetContent();
        if (!ffcontent.IsEmpty)
        {
            string fileUtf8Str = Encoding.UTF8.GetString(ffcontent.ToArray()).Replace("\0", "");
            FileInfoDoc = JsonDocument.Parse(fileUtf8Str);
        }

        fsec = pr.GetSectionData(".p_info");
        ffcontent = fsec.GetContent();
        if (!ffcontent.IsEmpty)
        {
            string fileUtf8Str = Encoding.UTF8.GetString(ffcontent.ToArray()).Replace("\0", "");
            ProductInfoDoc = JsonDocument.Parse(fileUtf8Str);
        }
    }
}
