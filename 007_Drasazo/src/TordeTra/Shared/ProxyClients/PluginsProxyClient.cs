/*
 * Client for the Plugins controller: lists plugins, downloads plugin assemblies as in-memory
 * streams, and queries or drives a plugin backend by its Guid. JSON bodies go through GetData, so
 * a body that fails to deserialize comes back as null or default instead of throwing. The assembly
 * downloads and GetDiAssemblies catch exceptions and log them through the optional logger, while
 * the other calls let HttpClient exceptions reach the caller.
 */
using TordeTra.Shared.Models;
using static TordeTra.Shared.Tools.ProcessWatcher;
using Microsoft.Extensions.Logging;
using System.Net.Http.Json;

namespace TordeTra.Shared.ProxyClients;

public class PluginsProxyClient<T> : BaseProxyClient
{
  /// <summary>
  /// T only sets the logger's category; every method works the same without a logger.
  /// </summary>
  private ILogger<T>? _log;

  /// <summary>
  /// Empty method name, so the plugin list is requested from "Plugins/".
  /// </summary>
  public const string METHOD_GET_PLUGINS = "";
  public const string METHOD_GET_ASSEMBLY = "getAssembly";
  public const string METHOD_GET_ASSEMBLY_BY_FULL_NAME = "getAssemblyByFullName";
  public const string METHOD_GET_DI_ASSEMBLIES = "getDiAssemblies";
  public const string METHOD_GET_PLUGIN_STATUS = "getPluginBackendStatus";
  public const string METHOD_PLUGIN_PERMISSION = "pluginPermission";
  public const string METHOD_ATTEMPT_TO_START = "attemptToStartBackend";
  public const string METHOD_ATTEMPT_TO_STOP = "attemptToStopBackend";
  public const string METHOD_GET_LOGS = "getPluginLogs";
  public const string METHOD_GET_PRODUCT_INFO = "getProductInfo";
  
  public PluginsProxyClient(HttpClient client, ILogger<T>? logger)
    : base(client) => _log = logger;

  protected override string _apiUri => "Plugins";

  //---------------------------------------------------------------
  public async Task<List<JPlugin>?> GetPlugins()
  {
    HttpResponseMessage msg = await _client.GetAsync(GetURL(METHOD_GET_PLUGINS));

    // A failing status gives null, as does a body that does not deserialize.
    if (msg == null || !msg.IsSuccessStatusCode)
      return null;

    var data = await GetData<List<JPlugin>>(msg);
    return data;
  }

  //---------------------------------------------------------------
  public async Task<Stream?> GetAssembly(string fileName)
  {
    try
    {
      // Errors are logged and turned into null. The file name is appended to the query unescaped.
      // The whole body is read, so the stream can be measured and seeked (a browser response
      // stream can be neither).
      return new MemoryStream(await _client.GetByteArrayAsync(GetURL(METHOD_GET_ASSEMBLY) + "?filename=" + fileName));
    }
    catch (Exception ex)
    {
      _log?.LogError(ex.ToString());
    }
    return null;
  }

  //---------------------------------------------------------------
  public async Task<Stream?> GetAssemblyByFullName(string fullName)
  {
    try
    {
      // Works like GetAssembly, but a FileNotFoundException is swallowed without logging; other
      // errors are logged, and both give null.
      return new MemoryStream(await _client.GetByteArrayAsync(GetURL(METHOD_GET_ASSEMBLY_BY_FULL_NAME)
        + "?fullname=" + fullName));
    }
    catch (FileNotFoundException)
    {
    }
    catch (Exception ex)
    {
      _log?.LogError(ex.ToString());
    }
    return null;
  }

  //---------------------------------------------------------------
  public async Task<List<string>?> GetDiAssemblies()
  {
    try
    {
      // No status check here: an error body is handed to GetData as is.
      HttpResponseMessage msg = await _client.GetAsync(GetURL(METHOD_GET_DI_ASSEMBLIES) ?? "");

      var data = await GetData<List<string>>(msg);
      return data;
    }
    catch (Exception ex)
    {
      _log?.LogError(ex.ToString());
    }
    return null;
  }

  //---------------------------------------------------------------
  public async Task<ProcessStatusEnum?> GetPluginBackendStatus(Guid pluginId)
  {
    // The Guid is written in its default hyphenated form.
    string url = $"{GetURL(METHOD_GET_PLUGIN_STATUS)}?guid={pluginId}";

    HttpResponseMessage? msg = await _client.GetAsync(url);

    if (msg == null)
      return null;

    // No status check; a body that does not deserialize gives the enum's zero value rather than
    // null, so null only comes from the check above.
    var data = await GetData<ProcessStatusEnum>(msg);
    return data;
  }

  //---------------------------------------------------------------
  public async Task AttemptToStartBackend(Guid pluginId)
  {
    string url = $"{GetURL(METHOD_ATTEMPT_TO_START)}?guid={pluginId}";

    // The response is not checked, so a failed start is not reported to the caller.
    await _client.GetAsync(url);
  }

  //---------------------------------------------------------------
  public async Task AttemptToStopBackend(Guid pluginId)
  {
    string url = $"{GetURL(METHOD_ATTEMPT_TO_STOP)}?guid={pluginId}";

    // Like the start call, the outcome of the stop request is not reported.
    await _client.GetAsync(url);
  }

  //---------------------------------------------------------------
  public async Task<List<LogMessage>?> GetPluginLogs(Guid pluginId)
  {
    string url = $"{GetURL(METHOD_GET_LOGS)}?guid={pluginId}";

    HttpResponseMessage? msg = await _client.GetAsync(url);

    if (msg == null)
      return null;

    // No status check; unlike the enum call, a list type yields null when the body does not
    // deserialize.
    var data = await GetData<List<LogMessage>>(msg);
    return data;
  }

  //---------------------------------------------------------------
  public async Task<JProductInfo?> GetProductInfo()
  {
    HttpResponseMessage? msg = await _client.GetAsync(GetURL(METHOD_GET_PRODUCT_INFO));
    if (msg == null)
      return null;

    // A body that does not deserialize yields null.
    return await GetData<JProductInfo>(msg);
  }
}
