/*
 * Moves large message payloads as raw bytes keyed by a session id: UploadBigMsg posts them as
 * application/octet-stream and GetBigMsg reads them back, both to "globalHub/..." with the id in
 * the query. Any failing status becomes a HubException carrying the current stack trace as text.
 */
using TordeTra.Shared.Plugins.HubClients;
using System.Net.Http.Headers;

namespace TordeTra.Shared.ProxyClients;

public class GlobalHubRestProxyClient : BaseProxyClient
{
  public const string METHOD_UPLOAD_BIG_MSG = "uploadBigMsg";
  public const string METHOD_GET_BIG_MSG = "getBigMsg";

  protected override string _apiUri => "globalHub";

  public GlobalHubRestProxyClient(HttpClient client) : base(client)
  { }

  //---------------------------------------------------------------
  public async Task UploadBigMsg(Guid sessionID, byte[] mpObj)
  {
    using ByteArrayContent content = new(mpObj);
    content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");

    var url = $"{GetURL(METHOD_UPLOAD_BIG_MSG)}?sessionId={sessionID}";
    var resp = await _client.PostAsync(url, content);

    // Checked only after the post completes; the content is disposed when the method exits,
    // through the using declaration.
    ThrowExceptionOnUnsuccessStatusCode(resp);
  }

  //---------------------------------------------------------------
  public async Task<byte[]> GetBigMsg(Guid sessionId)
  {
    var url = $"{GetURL(METHOD_GET_BIG_MSG)}?sessionId={sessionId}";
    var resp = await _client.GetAsync(url);

    ThrowExceptionOnUnsuccessStatusCode(resp);
        
    // The whole body is buffered into one array.
    var buffer = await resp.Content.ReadAsByteArrayAsync();
    return buffer;
  }

  //---------------------------------------------------------------
  private static void ThrowExceptionOnUnsuccessStatusCode(HttpResponseMessage resp)
  {
    if (!resp.IsSuccessStatusCode)
      throw new HubException($"Get big msg - unseccessStatusCode! Info: {resp.StatusCode} - {resp.ReasonPhrase}",
        new System.Diagnostics.StackTrace().ToString());
  }
}
