/*
 * Downloads report export and preview files by name from the ReportsFiles controller, each
 * returned as a response stream the caller must dispose.
 */
namespace TordeTra.Shared.ProxyClients;

public class ReportsFilesProxyClient : BaseProxyClient
{
  public const string METHOD_GET_EXPORT_FILE = "getExportFile";
  public const string METHOD_GET_PREVIEW_FILE = "getPreviewFile";
  public const string METHOD_GET_PREVIEW_FPX_FILE = "getPreviewFpxFile";

  protected override string _apiUri => "ReportsFiles";

  public ReportsFilesProxyClient(HttpClient client) : base(client)
  { }

  //---------------------------------------------------------------
  public async Task<Stream> GetExportFile(string file)
  {
    // GetStreamAsync throws for a failing status, so a missing file comes out as an exception
    // rather than null; the name is placed in the path without escaping.
    var data = await _client.GetStreamAsync(GetURL($"{METHOD_GET_EXPORT_FILE}/{file}"));
    return data;
  }

  //---------------------------------------------------------------
  public async Task<Stream> GetPreviewFile(string file)
  {
    // Same handling as the export download, against the preview path.
    var data = await _client.GetStreamAsync(GetURL($"{METHOD_GET_PREVIEW_FILE}/{file}"));
    return data;
  }

  //---------------------------------------------------------------
  public async Task<Stream> GetPreviewFpxFile(string file)
  {
    var data = await _client.GetStreamAsync(GetURL($"{METHOD_GET_PREVIEW_FPX_FILE}/{file}"));
    return data;
  }
}
