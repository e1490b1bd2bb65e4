using System.Text.Json;
using System.Text;

namespace TordeTra.Shell.Client.Services.WFileRevision.WASM;

/// <summary>
/// Reads file revision information from WebAssembly files.
/// </summary>
/// <remarks>
/// See <see cref="FileRevisionReader"/> for more information
/// </remarks>
internal class WebcilRevisionReader : FileRevisionReader
{

    private WebcilReader _webcilReader;

    public WebcilRevisionReader(WebcilReader wcr)
    {
        _webcilReader = wcr;
        // One reader is shared by every layer, so each Seek here moves the position for all of
        // them.
        var reader = wcr.DSReader.WReader.BReader; // Method only reads the file, so we get our reader from webcilreader(it uses datasection reader which gets reader from wasmreader)

        foreach (var seg in wcr.WebcilSections)
        {
            // We assume our special sections won't exceed 1kb.
            // If it exceeds, we dismissing this fact and continue.
            if (seg.STRawDataSize > 1024u)
            {
                continue;
            }
            // DataOffset is already absolute in the file: the segment start plus the section's raw
            // data pointer.
            reader.BaseStream.Seek(seg.DataOffset, SeekOrigin.Begin);
            byte[] sectionBuffer = new byte[seg.STRawDataSize];
            reader.BaseStream.Read(sectionBuffer.AsSpan());
            // Zero padding is stripped, and only text wrapped in braces is tried as JSON.
            string jsonStr = Encoding.UTF8.GetString(sectionBuffer).Replace("\0", "");
            if (jsonStr.StartsWith('{') && jsonStr.EndsWith('}'))
            {
                // A later matching section overwrites an earlier one, and scanning stops once both
                // documents are set.
                if (TryParse(jsonStr) && (FileInfoDoc is not null && ProductInfoDoc is not null))
                {
                    break; // Both file and product revisions are parsed
                }
            }
        }
    }

    /// <summary>
    /// A section counts as file info if it contains "file_description", otherwise as product info
    /// if it contains "product_description". Parse errors are logged and return false.
    /// </summary>
    private bool TryParse(string json)
    {
        try
        {
            if (json.Contains(WFRJsonParamsNames.FI_FILE_DESCRIPTION_JSON_PARAM))
            {
                FileInfoDoc = JsonDocument.Parse(json);
                return true;
            }

            if (json.Contains(WFRJsonParamsNames.PI_PRODUCT_DESCRIPTION))
            {
                ProductInfoDoc = JsonDocument.Parse(json);
                return true;
            }
        }
        catch (Exception e) when (e is JsonException || e is ArgumentNullException)
        {
            Console.WriteLine(e.Message);
        }

        return false;
    }
}
