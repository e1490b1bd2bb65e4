/*
 * Client-side wrapper over a FrontEndHubClient typed by the Methods and Topics enums. Start
 * subscribes to the five server topics and turns each payload into a plain C# event. Each proxy
 * method packs its parameters into the matching ReportsManagerMethods argument class and awaits
 * Client.CallMethod with the Methods member of the same name. None of the events fire until Start
 * has completed, and DisposeAsync hands the same proxy object back to the client that the
 * subscriptions were made with.
 */
using System;
using System.Threading.Tasks;
using TordeTra.Shared.Plugins.HubClients;
using static TordeTra.Shared.ProxyClients.ReportsManagerMethods;
using static TordeTra.Shared.ProxyClients.ReportsManagerEvents;
using System.Threading;
using System.Collections.Generic;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.Data;

namespace TordeTra.Shared.ProxyClients
{
    public class ReportsManagerFEProxy : IAsyncDisposable
    {
        protected readonly object _caller;
        public FrontEndHubClient<Methods, Topics> Client { get; private set; }

        public event PluginsLoadedEventHandler? PluginsLoaded;
        public event UpdateEventHandler? Update;
        public event PresetUpdateEventHandler? PresetUpdate;
        public event ReportDoneEventHandler? ReportDone;
        public event ReportUpdateEventHandler? ReportUpdate;

        /// <summary>
        /// The cast throws InvalidCastException unless the client was created with exactly Methods
        /// and Topics, as ReportsManagerPI.MakeFrontEndHubClient does.
        /// </summary>
        public ReportsManagerFEProxy(BaseFrontEndHubClient client)
        {
            _caller = client.GetCaller();
            Client = (FrontEndHubClient<Methods, Topics>)client;
        }

        /// <summary>
        /// Callers attach handlers to the events and await this method; server events that arrive
        /// before the subscriptions are made are not raised here.
        /// </summary>
        public async Task Start()
        {
            await RegisterEvents();
        }

        /// <summary>
        /// Each subscription passes this as its owner, and DisposeAsync passes the same object to
        /// Client.DisposeAsync.
        /// </summary>
        private async Task RegisterEvents()
        {
            // This topic has no payload, so the non-generic overload is used and the event is
            // raised with no arguments.
            await Client.SubscribeForTopicAsync(this, Topics.PluginsLoaded, () =>
            {
                PluginsLoaded?.Invoke();
            });
            await Client.SubscribeForTopicAsync<ReportDoneEventArgs>(this, Topics.ReportDone, (obj) =>
            {
                // A payload that deserializes to null is dropped, and no event is raised for it.
                if (obj != null)
                    ReportDone?.Invoke(obj.Report);
            });
            await Client.SubscribeForTopicAsync<UpdateEventArgs>(this, Topics.Update, (obj) =>
            {
                if (obj != null)
                    Update?.Invoke(obj.InstanceGuid, obj.Data);
            });
            await Client.SubscribeForTopicAsync<ReportUpdateEventArgs>(this, Topics.ReportUpdate, (obj) =>
            {
                if (obj != null)
                    ReportUpdate?.Invoke(obj.Report, obj.Added);
            });
            await Client.SubscribeForTopicAsync<PresetUpdateEventArgs>(this, Topics.PresetUpdate, (obj) =>
            {
                if (obj != null)
                    PresetUpdate?.Invoke(obj.InstanceGuid, obj.Preset);
            });
        }
        #region Proxy methods
        /// <summary>
        /// This call has no parameters, so no argument class is built and only the cancellation
        /// token is passed on.
        /// </summary>
        public async Task<List<ReportPlugin>> GetPlugins(CancellationToken? ct = null)
        {
            return await Client.CallMethod<List<ReportPlugin>>(Methods.GetPlugins, ct);
        }
        /// <summary>
        /// A null ct is passed to CallMethod as it is; what that means is up to the client.
        /// </summary>
        public async Task<byte[]> GetPluginAssembly(System.Guid pluginGuid, CancellationToken? ct = null)
        {
            var args = new GetPluginAssemblyArguments { PluginGuid = pluginGuid };
            return await Client.CallMethod<byte[], GetPluginAssemblyArguments>(Methods.GetPluginAssembly, args, ct);
        }
        /// <summary>
        /// The call takes a plugin Guid and returns a new Guid, while FreePlugin, GetData and the
        /// later calls take an instanceGuid instead.
        /// </summary>
        public async Task<System.Guid> InitPlugin(System.Guid pluginGuid, int reportHash, CancellationToken? ct = null)
        {
            var args = new InitPluginArguments { PluginGuid = pluginGuid, ReportHash = reportHash };
            return await Client.CallMethod<System.Guid, InitPluginArguments>(Methods.InitPlugin, args, ct);
        }
        /// <summary>
        /// There is no result, so the single-type-argument CallMethod overload is used and the task
        /// completes once the call returns.
        /// </summary>
        public async Task FreePlugin(System.Guid instanceGuid, CancellationToken? ct = null)
        {
            var args = new FreePluginArguments { InstanceGuid = instanceGuid };
            await Client.CallMethod<FreePluginArguments>(Methods.FreePlugin, args, ct);
        }
        public async Task<string> GetData(System.Guid instanceGuid, int type, CancellationToken? ct = null)
        {
            var args = new GetDataArguments { InstanceGuid = instanceGuid, Type = type };
            return await Client.CallMethod<string, GetDataArguments>(Methods.GetData, args, ct);
        }
        /// <summary>
        /// jArgs is sent as the string it is given; this proxy neither parses nor validates it.
        /// </summary>
        public async Task<string> GetDataWithArgs(System.Guid instanceGuid, int type, string jArgs, CancellationToken? ct = null)
        {
            var args = new GetDataWithArgsArguments { InstanceGuid = instanceGuid, Type = type, JArgs = jArgs };
            return await Client.CallMethod<string, GetDataWithArgsArguments>(Methods.GetDataWithArgs, args, ct);
        }
        public async Task SendData(System.Guid instanceGuid, string data, byte dataType, CancellationToken? ct = null)
        {
            var args = new SendDataArguments { InstanceGuid = instanceGuid, Data = data, DataType = dataType };
            await Client.CallMethod<SendDataArguments>(Methods.SendData, args, ct);
        }
        public async Task<string> GetPresets(System.Guid instanceGuid, byte type, CancellationToken? ct = null)
        {
            var args = new GetPresetsArguments { InstanceGuid = instanceGuid, Type = type };
            return await Client.CallMethod<string, GetPresetsArguments>(Methods.GetPresets, args, ct);
        }
        public async Task SetPreset(System.Guid instanceGuid, string data, byte type, CancellationToken? ct = null)
        {
            var args = new SetPresetArguments { InstanceGuid = instanceGuid, Data = data, Type = type };
            await Client.CallMethod<SetPresetArguments>(Methods.SetPreset, args, ct);
        }
        /// <summary>
        /// findGenerated is passed straight to the server, and the returned ReportRequest is
        /// whatever the server sends back.
        /// </summary>
        public async Task<ReportRequest> RequestReport(System.Guid instanceGuid, string jParams, bool findGenerated, CancellationToken? ct = null)
        {
            var args = new RequestReportArguments { InstanceGuid = instanceGuid, JParams = jParams, FindGenerated = findGenerated };
            return await Client.CallMethod<ReportRequest, RequestReportArguments>(Methods.RequestReport, args, ct);
        }
        public async Task AbortReport(System.Guid instanceGuid, CancellationToken? ct = null)
        {
            var args = new AbortReportArguments { InstanceGuid = instanceGuid };
            await Client.CallMethod<AbortReportArguments>(Methods.AbortReport, args, ct);
        }
        /// <summary>
        /// tableState is required by GetReportsArguments, so a call with no table state cannot be
        /// built at compile time.
        /// </summary>
        public async Task<ReportTableData> GetReports(ReportTableState tableState, CancellationToken? ct = null)
        {
            var args = new GetReportsArguments { TableState = tableState };
            return await Client.CallMethod<ReportTableData, GetReportsArguments>(Methods.GetReports, args, ct);
        }
        public async Task RemoveReport(ReportRequest report, CancellationToken? ct = null)
        {
            var args = new RemoveReportArguments { Report = report };
            await Client.CallMethod<RemoveReportArguments>(Methods.RemoveReport, args, ct);
        }
        public async Task<string> ExportReport(ReportRequest report, ExportFormatEnum exportFormat, CancellationToken? ct = null)
        {
            var args = new ExportReportArguments { Report = report, ExportFormat = exportFormat };
            return await Client.CallMethod<string, ExportReportArguments>(Methods.ExportReport, args, ct);
        }
        #endregion
        /// <summary>
        /// Only the client's DisposeAsync is awaited; the handlers attached to this proxy's events
        /// stay attached.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await Client.DisposeAsync(this);
        }
    }
}
