/*
 * Base class for back-end report plugins. Each instance is tied to one user, one connection id and
 * one set of report save data, and gets a fresh InstanceGuid. Its PluginInfo is created from the
 * type the subclass names in PluginInfoType. Subclasses implement parameter loading, data
 * exchange, presets, hashing and report building. The base only adds aborting a report that is
 * being prepared.
 */
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Logging;
using TordeTra.Shared.Plugins.HubClients;
using Drasazo;
using FastReport;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;

namespace TordeTra.Plugins.ReportsManager.Shared.Plugins;

public abstract class BaseBEPlugin
{
  public abstract Type PluginInfoType { get; }
  public abstract Guid PluginGUID { get; }
  public Guid InstanceGuid { get; } = Guid.NewGuid();
  public Guid UserId { get; }
  public ReportSaveData ReportData { get; set; }
  public string ConnectionId { get; }

  protected PluginInfo _pluginInfo;
  protected CoreMarshal _core;

  protected Action<Guid, string, string> _invokeUpdate;

  protected FastReport.Report? _preparingReport = null;
  protected CancellationTokenSource _reportCancellationSource;
  public BaseBEPlugin(CoreMarshal core, Guid userId, string connectionId, Action<Guid, string, string> invokeUpdate, ReportSaveData rsd)
  {
    _core = core;
    UserId = userId;
    ConnectionId = connectionId;
    _invokeUpdate = invokeUpdate;
    ReportData = rsd;

    // PluginInfoType is an abstract property read inside the base constructor, so the override
    // must not depend on the subclass's own constructor having run. If the created object is not a
    // PluginInfo, an error is logged and _pluginInfo stays null.
    if (Activator.CreateInstance(PluginInfoType) is PluginInfo info)
    {
      _pluginInfo = info;
    }
    else
    {
      SharedLoggerManager.GetLogger().Error("failed to create plugin info!");
    }
  }

  public abstract void LoadFromJParams(string jParams);

  public abstract string GetData(int type);

  public abstract string GetDataWithArgs(int type, string args);

  public abstract void SendData(string data, byte dataType, BEHubContext context);

  public abstract string GetCustomPresets(int type);
  public abstract void SetCustomPreset(string data, int type);

  public abstract bool TryGetReport(string jParams, out Report report, out long rowsCount, long rowsLimit = 0);

  public virtual void AbortReport()
  {
    // Each of the two is acted on only when set, so calling this with no report in progress does
    // nothing.
    _preparingReport?.Abort();
    _reportCancellationSource?.Cancel();
  }

  public abstract int GetHashCodeForParams(string jParams, Guid userId);

  public abstract string RichJParams(string jParams);

  public abstract void RichRequestWithParams(string jParams, ReportRequest request);
}
