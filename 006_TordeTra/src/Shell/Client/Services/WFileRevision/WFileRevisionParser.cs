/*
 * Extracts file and product revision details from an assembly binary, which is either a PE file or
 * a WebAssembly module that carries a Webcil image. Both paths yield two optional JSON documents,
 * one for file info and one for product info. The two node parsers copy these into a WFRInfo and
 * then dispose them. A missing document leaves the matching WFRInfo part unset, and a
 * JsonException inside one node parser does not stop the other from filling its part.
 * WFRJsonParamsNames holds the magic values and JSON property names that both paths use.
 */
using TordeTra.Shared.Models;
using System.Text.Json;
using TordeTra.Shell.Client.Services.WFileRevision.WASM;

namespace TordeTra.Shell.Client.Services.WFileRevision;

internal class WFileRevisionParser
{
    /// <summary>
    /// The WebAssembly path disposes the stream through its BinaryReader whatever shouldCloseStream
    /// says. The PE path either disposes the stream or rewinds it to position 0 so the caller can
    /// read it again.
    /// </summary>
    public static WFRInfo BinaryRevision(Stream fileStr, bool isWasmDll, bool shouldCloseStream = true)
    {
        if (isWasmDll)
        {
            return ReadFRWasmFromStream(fileStr);
        }

        var toReturn = ReadFRPEFromStream(fileStr);
        if (shouldCloseStream)
        {
            fileStr.Dispose();
            return toReturn;
        }
        fileStr.Position = 0;
        return toReturn;
    }


    /// <summary>
    /// Chains the readers in order. WasmReader indexes sections, the data section reader lists
    /// segments, WebcilReader locates the Webcil image, and the revision reader pulls the JSON
    /// blobs out of its sections. Format and lookup failures in this chain propagate to the caller.
    /// </summary>
    private static WFRInfo ReadFRWasmFromStream(Stream st)
    {
        using var reader = new BinaryReader(st);
        var wr = new WasmReader(reader);
        var fr = new WebcilRevisionReader(new WebcilReader(new WasmDataSectionReader(wr)));
        var toReturn = new WFRInfo();

        ParseFileInfoNode(fr.FileInfoDoc, toReturn);
        ParseProductInfoNode(fr.ProductInfoDoc, toReturn);

        return toReturn;
    }

    private static WFRInfo ReadFRPEFromStream(Stream fs)
    {
        var peReader = new PE.PeRevisionReader(new System.Reflection.PortableExecutable.PEReader(fs));
        var toReturn = new WFRInfo();
        ParseFileInfoNode(peReader.FileInfoDoc, toReturn);
        ParseProductInfoNode(peReader.ProductInfoDoc, toReturn);
        return toReturn;
    }

    /// <summary>
    /// Reads the four scalar version fields when they are present, then flattens the
    /// file_description array. Each array element is an object, and each of its properties becomes
    /// an entry keyed by the property name. For example, [{"a":{"file_name":"x.dll","name":"X"}}]
    /// adds key "a" with FileName "x.dll" and Name "X".
    /// </summary>
    private static void ParseFileInfoNode(JsonDocument? fiDoc, WFRInfo fRInfoWrapper)
    {
        if (fiDoc is null)
        {
            return;
        }

        try
        {
            var fileInfo = new WFileInfo();
            var rootEl = fiDoc.RootElement;
            JsonElement prop;
            if (rootEl.TryGetProperty(WFRJsonParamsNames.FI_FILE_VERSION_JSON_PARAM, out prop))
            {
                // A non-string value makes GetString throw InvalidOperationException, which the
                // JsonException handler below does not catch.
                fileInfo.FileVersion = prop.GetString();
            }
            if (rootEl.TryGetProperty(WFRJsonParamsNames.FI_FILE_REVISION_JSON_PARAM, out prop))
            {
                fileInfo.FileRevision = prop.GetString();
            }
            if (rootEl.TryGetProperty(WFRJsonParamsNames.FI_FILE_REVISION_DATE_JSON_PARAM, out prop))
            {
                fileInfo.FileRevisionDate = prop.GetString();
            }
            if (rootEl.TryGetProperty(WFRJsonParamsNames.FI_WHOLE_TREE_REVISION_JSON_PARAM, out prop))
            {
                fileInfo.WholeTreeRevision = prop.GetString();
            }

            JsonElement fdProp;
            if (rootEl.TryGetProperty(WFRJsonParamsNames.FI_FILE_DESCRIPTION_JSON_PARAM, out fdProp))
            {
                foreach (var objEl in fdProp.EnumerateArray())
                {
                    foreach (JsonProperty innerProp in objEl.EnumerateObject())
                    {
                        var tt = new WFileDescription();
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.FI_FILE_NAME_JSON_PARAM, out prop))
                        {
                            tt.FileName = prop.GetString();
                        }
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.FI_NAME_JSON_PARAM, out prop))
                        {
                            tt.Name = prop.GetString();
                        }

                        fileInfo.FileDescription.Add(innerProp.Name, tt);
                    }
                }
            }
            // FInfo is assigned only after the whole document has been read, so an exception
            // partway through leaves FInfo unset instead of half filled.
            fRInfoWrapper.FInfo = fileInfo;
        }
        catch (JsonException ex)
        {
            Console.WriteLine(ex);
        }
        finally
        {
            // Runs for every non-null document, so the reader's FileInfoDoc is disposed once this
            // method returns.
            fiDoc.Dispose();
        }
    }
    /// <summary>
    /// Works like ParseFileInfoNode but for product data. It reads product_version at the root,
    /// then turns each entry of product_description into a WProductDescription keyed by its
    /// property name, with up to eight optional string fields.
    /// </summary>
    private static void ParseProductInfoNode(JsonDocument? piDoc, WFRInfo fRInfoWrapper)
    {
        if (piDoc is null)
        {
            return;
        }

        try
        {
            var productInfo = new WProductInfo();
            var rootEl = piDoc.RootElement;
            JsonElement prop;
            if (rootEl.TryGetProperty(WFRJsonParamsNames.PI_PRODUCT_VERSION, out prop))
            {
                productInfo.ProductVersion = prop.GetString();
            }
            JsonElement pdProp;
            if (rootEl.TryGetProperty(WFRJsonParamsNames.PI_PRODUCT_DESCRIPTION, out pdProp))
            {
                foreach (var objEl in pdProp.EnumerateArray())
                {
                    foreach (JsonProperty innerProp in objEl.EnumerateObject())
                    {
                        var tt = new WProductDescription();
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.PI_PRODUCT_NAME, out prop))
                        {
                            tt.ProductName = prop.GetString();
                        }
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.PI_LEGAL_TRADEMARKS, out prop))
                        {
                            tt.LegalTrademarks = prop.GetString();
                        }
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.PI_LEGAL_COPYRIGHT, out prop))
                        {
                            tt.LegalCopyright = prop.GetString();
                        }

                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.PI_COMPANY_NAME, out prop))
                        {
                            tt.CompanyName = prop.GetString();
                        }
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.PI_COMPANY_SITE, out prop))
                        {
                            tt.CompanySite = prop.GetString();
                        }
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.PI_COMPANY_PHONE, out prop))
                        {
                            tt.CompanyPhone = prop.GetString();
                        }
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.PI_COMPANY_EMAIL, out prop))
                        {
                            tt.CompanyEmail = prop.GetString();
                        }
                        if (innerProp.Value.TryGetProperty(WFRJsonParamsNames.PI_COMPANY_ADDRESS, out prop))
                        {
                            tt.CompanyAddress = prop.GetString();
                        }

                        productInfo.ProductDescription.Add(innerProp.Name, tt);
                    }
                }
            }

            // Assigned only after all entries are read, so an exception partway through leaves
            // PInfo unset.
            fRInfoWrapper.PInfo = productInfo;
        }
        catch (JsonException)
        {
        }
        finally
        {
            // Runs for every non-null document, so the reader's ProductInfoDoc is disposed once
            // this method returns.
            piDoc.Dispose();
        }
    }
}

/// <summary>
/// Holds the magic values used to recognise a WebAssembly module header and a Webcil segment, plus
/// the JSON property names the parsers look up. The Webcil revision reader also uses
/// file_description and product_description to tell the two JSON blobs apart.
/// </summary>
internal static class WFRJsonParamsNames
{
    /// <summary>
    /// Compared with the first four bytes of the stream, read as a little-endian 32-bit value.
    /// </summary>
    public static readonly uint WASM_MAGIC = 1836278016u;
    public static readonly uint WEBCIL_MAGIC = 1279877719u;
    public static readonly string FI_FILE_DESCRIPTION_JSON_PARAM = "file_description";
    public static readonly string FI_FILE_NAME_JSON_PARAM = "file_name";
    public static readonly string FI_NAME_JSON_PARAM = "name";
    public static readonly string FI_FILE_VERSION_JSON_PARAM = "file_version";
    public static readonly string FI_FILE_REVISION_JSON_PARAM = "file_revision";
    public static readonly string FI_FILE_REVISION_DATE_JSON_PARAM = "file_revision_date";
    public static readonly string FI_WHOLE_TREE_REVISION_JSON_PARAM = "whole_tree_revision";
    public static readonly string PI_PRODUCT_VERSION = "product_version";
    public static readonly string PI_PRODUCT_DESCRIPTION = "product_description";
    public static readonly string PI_PRODUCT_NAME = "product_name";
    public static readonly string PI_LEGAL_TRADEMARKS = "legal_trademarks";
    public static readonly string PI_LEGAL_COPYRIGHT = "legal_copyright";
    public static readonly string PI_COMPANY_NAME = "company_name";
    public static readonly string PI_COMPANY_SITE = "company_site";
    public static readonly string PI_COMPANY_PHONE = "company_phone";
    public static readonly string PI_COMPANY_EMAIL = "company_email";
    public static readonly string PI_COMPANY_ADDRESS = "company_address";
}
