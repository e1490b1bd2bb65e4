/*
 * Reads display settings from the SystemInfo controller: the UI font and an idle delay value.
 */
using TordeTra.Shared.Models.SystemInfo;
using Microsoft.Extensions.Logging;
using System.Net.Http.Json;

namespace TordeTra.Shared.ProxyClients;

public class SystemInfoProxyClient<T> : BaseProxyClient
{
  private ILogger<T>? _logger;

  public const string METHOD_GET_FONT_FAMILY = "GetFontFamily";
  public const string METHOD_GET_AFK_DELAY = "getAfkDelay";

  public SystemInfoProxyClient(HttpClient client, ILogger<T>? logger)
    : base(client) => _logger = logger; 

  protected override string _apiUri => "SystemInfo";

  //---------------------------------------------------------------
  public async Task<FontInfo> GetFontInfo()
  {
    try
    {
      // A null result and any exception both fall back to a fixed font family at size 10, so
      // callers always get a FontInfo.
      var res = await _client.GetFromJsonAsync<FontInfo>(GetURL(METHOD_GET_FONT_FAMILY));
      if(res != null)
        return res;
    }
    catch(Exception ex)
    {
      _logger?.LogError(ex.ToString());
    }
    return new FontInfo
    {
      Family = "PT Astra Sans",
      SizePT = 10
    };
  }

  //---------------------------------------------------------------
  public async Task<int> GetAfkDelay()
  {
    // A failing status throws here and is not caught; a body that is not an integer gives 0.
    string content = await _client.GetStringAsync(GetURL(METHOD_GET_AFK_DELAY));
    return int.TryParse(content, out int res) ? res : 0;
  }
}
