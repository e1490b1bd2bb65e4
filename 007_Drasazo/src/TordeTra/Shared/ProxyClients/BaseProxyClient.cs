/*
 * Common base for the proxy clients: it keeps the injected HttpClient, sets Cache-Control
 * max-age=0 on its default headers, builds relative URLs as "<controller>/<method>" from each
 * subclass's _apiUri, and deserializes response bodies through Helpers.TryDeserialize.
 */
using TordeTra.Shared.Tools;
using System.Net.Http.Json;

namespace TordeTra.Shared.ProxyClients;

public abstract class BaseProxyClient : IDisposable
{
  protected HttpClient _client;

  //-----------------------------------------------
  protected BaseProxyClient(HttpClient client)
  {
    _client = client;    
    _client.DefaultRequestHeaders.CacheControl
      = System.Net.Http.Headers.CacheControlHeaderValue.Parse("max-age=0");
  }

  //-----------------------------------------------
  abstract protected string _apiUri { get; }

  //-----------------------------------------------
  protected string GetURL(string methodName)
  {
    // The result is a relative path, so the HttpClient needs a BaseAddress to send it.
    return _apiUri + "/" + methodName;
  }

  //---------------------------------------------------------------
  protected async Task<T?> GetData<T>(HttpResponseMessage msg)
  {
    // For a value type T the fallback default is its zero value, not null.
    if(Helpers.TryDeserialize<T>(await msg.Content.ReadAsStringAsync(), out T? res)
      && res != null)
      return res;

    return default;
  }

  //-----------------------------------------------
  public void Dispose()
  {
    // Disposes the injected client itself, so nothing else can use that HttpClient afterwards;
    // then the overridable Dispose(bool) hook runs.
    _client.Dispose();
    Dispose(true);
  }

  //-----------------------------------------------
  public virtual void Dispose(bool disposing)
  { }
}
