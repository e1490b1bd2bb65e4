/*
 * Thin client for the FileUpload controller that hands raw responses back, leaving status checks
 * and disposal of each response to the caller.
 */
namespace TordeTra.Shared.ProxyClients;

public class FileUploadProxyClient : BaseProxyClient
{
  public const string METHOD_GET_FILE = "getFile";
  public const string METHOD_UPLOAD_FILE = "uploadFile";
  public const string METHOD_UPLOAD_FILE_STREAM = "uploadFileStream";

  protected override string _apiUri => "FileUpload";

  public FileUploadProxyClient(HttpClient client) : base(client)
  { }

  //---------------------------------------------------------------
  public async Task<HttpResponseMessage> GetFile(string fileId)
  {
    // The id becomes a path segment without escaping.
    return await _client.GetAsync(GetURL($"{METHOD_GET_FILE}/{fileId}"));
  }

  //---------------------------------------------------------------
  public async Task<HttpResponseMessage> UploadFile(MultipartFormDataContent content)
  {
    return await _client.PostAsync(GetURL(METHOD_UPLOAD_FILE), content);
  }
}
