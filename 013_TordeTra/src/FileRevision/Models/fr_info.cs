/*
 * Turns two optional JSON documents, one about a file and one about its product, into plain model
 * objects, and can print them to the console. The constructor takes both documents from a
 * FileRevisionReader and hands each to its own parser. Each parser fills FInfo or PInfo only when
 * parsing gets through without a JsonException. Both parsers dispose the document they were given,
 * so the reader's documents are spent once an FRInfo has been built. The description parts become
 * dictionaries keyed by the property names found in them, and LogAllInfo reads back only the "rus"
 * entry.
 */
using System.Text.Json;

namespace TordeTra.FileRevision.Models;
/*
 * Класс предоставляет разобранные сведения о файле и продукте из документа ревизий,
 * а также метод логирования данных
 * */
internal class FRInfo
{
    /// <summary>
    /// Stays null when the file document was null or its parse threw a JsonException; PInfo follows
    /// the same rule for the product document.
    /// </summary>
    public FileInfo? FInfo { get; protected set; }
    public ProductInfo? PInfo { get; protected set; }
    /// <summary>
    /// Parses both documents in turn; a JsonException in the first does not stop the second,
    /// because each parser catches its own.
    /// </summary>
    public FRInfo(FileRevisionReader frr)
    {
        ParseFileInfoNode(frr.FileInfoDoc);
        ParseProductInfoNode(frr.ProductInfoDoc);
    }

    /// <summary>
    /// Reads the top-level version, revision, revision date and whole-tree revision strings when
    /// present; a missing property leaves that field null rather than failing.
    /// </summary>
    private void ParseFileInfoNode(JsonDocument? fiDoc)
    {
        if(fiDoc == null) 
            return;
        try
        {
            // Built locally and assigned to FInfo only at the end, so a JsonException partway
            // through leaves FInfo null instead of half filled.
            FileInfo fileInfo = new FileInfo();

            JsonElement root = fiDoc.RootElement;

            if (root.TryGetProperty(FRIGeneralInfo.FI_FILE_VERSION_JSON_PARAM, out JsonElement node))
            {
                fileInfo.FileVersion = node.GetString()!;
            }
            if (root.TryGetProperty(FRIGeneralInfo.FI_FILE_REVISION_JSON_PARAM, out node))
            {
                fileInfo.FileRevision = node.GetString()!;
            }
            if (root.TryGetProperty(FRIGeneralInfo.FI_FILE_REVISION_DATE_JSON_PARAM, out node))
            {
                fileInfo.FileRevisionDate = node.GetString()!;
            }
            if (root.TryGetProperty(FRIGeneralInfo.FI_WHOLE_TREE_REVISION_JSON_PARAM, out node))
            {
                fileInfo.WholeTreeRevision = node.GetString()!;
            }
            // The description is an array of objects whose property names act as keys: for
            // [{"rus": {...}}] the inner object is read into FileDescription["rus"]. Several keys
            // may sit in one object or be spread over several array elements.
            if (root.TryGetProperty(FRIGeneralInfo.FI_FILE_DESCRIPTION_JSON_PARAM, out JsonElement node2))
            {
                foreach (JsonElement node3 in node2.EnumerateArray())
                {
                    foreach (JsonProperty node4 in node3.EnumerateObject())
                    {
                        FileDescription temp = new FileDescription();
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.FI_FILE_NAME_JSON_PARAM, out node))
                        {
                            temp.FileName = node.GetString()!;
                        }
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.FI_NAME_JSON_PARAM, out node))
                        {
                            temp.Name = node.GetString()!;
                        }
                        // Dictionary.Add throws ArgumentException when the same key appears twice,
                        // for example "rus" in two array elements; only JsonException is caught
                        // here, so that exception leaves the method.
                        fileInfo.FileDescription.Add(node4.Name, temp);
                    }
                }
            }

            this.FInfo = fileInfo;
            return;
        }
        catch (System.Text.Json.JsonException)
        {
            return;
        }
        finally
        {
            // Runs on both the success and the JsonException path and releases the pooled memory
            // behind the document, which must not be read afterwards.
            fiDoc.Dispose();
        }
    }
    private void ParseProductInfoNode(JsonDocument? piDoc)
    {
        if (piDoc == null)
            return;
        try
        {
            ProductInfo productInfo = new ProductInfo();

            JsonElement root = piDoc.RootElement;

            if (root.TryGetProperty(FRIGeneralInfo.PI_PRODUCT_VERSION, out JsonElement node))
            {
                productInfo.ProductVersion = node.GetString()!;
            }
            if (root.TryGetProperty(FRIGeneralInfo.PI_PRODUCT_DESCRIPTION, out JsonElement node2))
            {
                foreach (JsonElement node3 in node2.EnumerateArray())
                {
                    foreach (JsonProperty node4 in node3.EnumerateObject())
                    {
                        ProductDescription temp = new ProductDescription();
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.PI_PRODUCT_NAME, out node))
                        {
                            temp.ProductName = node.GetString()!;
                        }
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.PI_LEGAL_TRADEMARKS, out node))
                        {
                            temp.LegalTrademarks = node.GetString()!;
                        }
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.PI_LEGAL_COPYRIGHT, out node))
                        {
                            temp.LegalCopyright = node.GetString()!;
                        }
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.PI_COMPANY_NAME, out node))
                        {
                            temp.CompanyName = node.GetString()!;
                        }
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.PI_COMPANY_SITE, out node))
                        {
                            temp.CompanySite = node.GetString()!;
                        }
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.PI_COMPANY_PHONE, out node))
                        {
                            temp.CompanyPhone = node.GetString()!;
                        }
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.PI_COMPANY_EMAIL, out node))
                        {
                            temp.CompanyEmail = node.GetString()!;
                        }
                        if (node4.Value.TryGetProperty(FRIGeneralInfo.PI_COMPANY_ADDRESS, out node))
                        {
                            temp.CompanyAddress = node.GetString()!;
                        }
                        // As with files, a key repeated across the array makes Add throw
                        // ArgumentException, which is not caught.
                        productInfo.ProductDescription.Add(node4.Name, temp);
                    }
                }
            }
            // Assigned only after every description has been read, so a failure partway through
            // leaves PInfo null.
            this.PInfo = productInfo;
            return;
        }
        catch (System.Text.Json.JsonException)
        {
            return;
        }
        finally
        {
            piDoc.Dispose();
        }
    }
    /// <summary>
    /// Prints both models to the console. A null model, or one without a "rus" description, prints
    /// "NULL!" in place of that section, and entries under any other key are never printed.
    /// </summary>
    public void LogAllInfo()
    {
        System.Console.WriteLine("File Revisions data.");
        System.Console.WriteLine("  FileInfo:");
        if (FInfo != null)
        {
            System.Console.WriteLine("\tFileDescription:");
            // GetValueOrDefault returns null when there is no "rus" key, which selects the "NULL!"
            // branch below while the version fields are still printed.
            FileDescription? rusFD = FInfo.FileDescription.GetValueOrDefault("rus");
            if (rusFD != null)
            {
                System.Console.WriteLine("\tFileName: " + rusFD.FileName);
                System.Console.WriteLine("\tName: " + rusFD.Name);
            }
            else
            {
                System.Console.WriteLine("NULL!");
            }
            System.Console.WriteLine("    FileVersion: " + FInfo.FileVersion);
            System.Console.WriteLine("\tFileRevision: " + FInfo.FileRevision);
            System.Console.WriteLine("\tFileRevisionDate: " + FInfo.FileRevisionDate);
            System.Console.WriteLine("    WholeTreeRevision: " + FInfo.WholeTreeRevision);
        }
        else
        {
            System.Console.WriteLine("NULL!");
        }
        System.Console.WriteLine();

        System.Console.WriteLine("  PInfo:");
        if (PInfo != null)
        {
            System.Console.WriteLine("\tProductDescription:");
            ProductDescription? rusPD = PInfo.ProductDescription.GetValueOrDefault("rus");
            if (rusPD != null)
            {
                System.Console.WriteLine("\t  ProductName: " + rusPD.ProductName);
                System.Console.WriteLine("\t  CompanyName: " + rusPD.CompanyName);
                System.Console.WriteLine("\t  CompanyAddress: " + rusPD.CompanyAddress);
                System.Console.WriteLine("\t  CompanyEmail: " + rusPD.CompanyEmail);
                System.Console.WriteLine("\t  CompanyPhone: " + rusPD.CompanyPhone);
                System.Console.WriteLine("\t  CompanySite: " + rusPD.CompanySite);
                System.Console.WriteLine("\t  LegalCopyright: " + rusPD.LegalCopyright);
                System.Console.WriteLine("\t  LegalTrademarks: " + rusPD.LegalTrademarks);
            }
            else
            {
                System.Console.WriteLine("NULL!");
            }
            System.Console.WriteLine("\tProductVersion: " + PInfo.ProductVersion);
        }
        else
        {
            System.Console.WriteLine("NULL!");
        }

    }
}
/// <summary>
/// Plain holder for the parsed file document; every string stays null unless the matching JSON
/// property was present.
/// </summary>
internal class FileInfo
{
    public string? FileVersion { get; set; }
    public string? FileRevision { get; set; }
    public string? FileRevisionDate { get; set; }
    public string? WholeTreeRevision { get; set; }
    /// <summary>
    /// Keyed by the property names from the description array; it starts empty, so lookups work
    /// even when the document had no description.
    /// </summary>
    public Dictionary<string, FileDescription> FileDescription { get; set; } = new();

}
/// <summary>
/// Plain holder for the parsed product document, with descriptions keyed the same way as in
/// FileInfo.
/// </summary>
internal class ProductInfo
{
    public string? ProductVersion { get; set; }
    public Dictionary<string, ProductDescription> ProductDescription { get; set; } = new();

}
internal class ProductDescription
{
    public string? ProductName { get; set; }
    public string? LegalTrademarks { get; set; }
    public string? LegalCopyright { get; set; }
    public string? CompanyName { get; set; }
    public string? CompanySite { get; set; }
    public string? CompanyPhone { get; set; }
    public string? CompanyEmail { get; set; }
    public string? CompanyAddress { get; set; }

}
internal class FileDescription
{
    public string? FileName { get; set; }
    public string? Name { get; set; }
}
