/*
 * Exposes a report-plugin backend over a hub client, in two directions. Requests come in: the
 * constructor registers a wrapper for each hub method identifier, and that wrapper unpacks the
 * incoming argument object and passes its fields to an abstract method that a subclass implements.
 * Events go out: the Invoke methods send payloads to a topic, either to everyone, to one user ID
 * or to one connection ID. Both directions use the inherited _client. If _client is null at
 * construction nothing is registered, and if it is null when an Invoke method runs, that event is
 * dropped.
 */
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;

namespace TordeTra.Shared.ProxyClients
{
	/// <summary>
	/// The two generic arguments choose the enums of hub method identifiers and event topics that
	/// the constructor and the Invoke methods use. Subclasses supply the report logic by overriding
	/// the abstract members.
	/// </summary>
	public abstract class ReportsManagerBEProxy : BaseBEPlugin<ReportsManagerMethods.Methods, ReportsManagerEvents.Topics>
	{
		#region Methods

		// Called from ReportsManager
		protected abstract Task<List<ReportPlugin>> GetPlugins(BEHubContext context, CancellationToken? ct = null);

		// Called from ReportsManager
		protected abstract byte[] GetPluginAssembly(BEHubContext context, Guid pluginGuid, CancellationToken? ct = null);

		// Called from ReportsManager
		protected abstract Guid InitPlugin(BEHubContext context, Guid pluginGuid, int reportHash, CancellationToken? ct = null);

		// Called from ReportsManager
		protected abstract void FreePlugin(BEHubContext context, Guid instanceGuid, CancellationToken? ct = null);

		// Called from ReportsManager's concrete report
		protected abstract string GetData(BEHubContext context, Guid instanceGuid, int type, CancellationToken? ct = null);

		// Called from ReportsManager's concrete report
		protected abstract string GetDataWithArgs(BEHubContext context, Guid instanceGuid, int type, string jArgs, CancellationToken? ct = null);

		// Called from ReportsManager's concrete report
		protected abstract void SendData(BEHubContext context, Guid instanceGuid, string data, byte dataType, CancellationToken? ct = null);

		// Called from ReportsManager's concrete report
		protected abstract string GetPresets(BEHubContext context, Guid instanceGuid, byte type, CancellationToken? ct = null);

		// Called from ReportsManager's concrete report
		protected abstract void SetPreset(BEHubContext context, Guid instanceGuid, string data, byte type, CancellationToken? ct = null);

		// Aux method
		protected async Task<List<ReportPlugin>> link_GetPlugins(BEHubContext context, CancellationToken? ct = null)
		{
			// Awaits the override so that its list becomes the result of the async hub method
			// registered for GetPlugins. Unlike the other wrappers, this one has no argument
			// object to unpack.
			return await GetPlugins(context);
		}

		// Aux method
		protected byte[] link_GetPluginAssembly(BEHubContext context, ReportsManagerMethods.GetPluginAssemblyArguments args,
			CancellationToken? ct = null)
		{
			// A value-returning wrapper cannot produce a result without arguments. So a null args
			// object raises a NullReferenceException with the message "args is null", and the
			// override is not called.
			if (args != null)
				return GetPluginAssembly(context, args.PluginGuid);
			else
				throw new NullReferenceException("args is null");
		}

		// Aux method
		protected Guid link_InitPlugin(BEHubContext context, ReportsManagerMethods.InitPluginArguments args, CancellationToken? ct = null)
		{
			// Example: args carrying PluginGuid G and ReportHash 42 leads to the call
			// InitPlugin(context, G, 42), and the Guid it returns goes back as the hub method
			// result.
			if (args != null)
				return InitPlugin(context, args.PluginGuid, args.ReportHash);
			else
				throw new NullReferenceException("args is null");
		}

		// Aux method
		protected void link_FreePlugin(BEHubContext context, ReportsManagerMethods.FreePluginArguments args,
			CancellationToken? ct = null)
		{
			// Wrappers that return nothing treat null args as nothing to do: the override is
			// skipped and no error is raised, unlike the value-returning wrappers.
			if (args != null)
				FreePlugin(context, args.InstanceGuid);
		}

		// Aux method
		protected string link_GetData(BEHubContext context, ReportsManagerMethods.GetDataArguments args,
			CancellationToken? ct = null)
		{
			// Type is passed on as the int the override expects, and the override decides what it
			// means.
			if (args != null)
				return GetData(context, args.InstanceGuid, args.Type);
			else
				throw new NullReferenceException("args is null");
		}

		// Aux method
		protected string link_GetDataWithArgs(BEHubContext context, ReportsManagerMethods.GetDataWithArgsArguments args,
			CancellationToken? ct = null)
		{
			// Works like GetData but also passes JArgs on as an untouched string, so any parsing
			// happens in the override.
			if (args != null)
				return GetDataWithArgs(context, args.InstanceGuid, args.Type, args.JArgs);
			else
				throw new NullReferenceException("args is null");
		}

		// Aux method
		protected void link_SendData(BEHubContext context, ReportsManagerMethods.SendDataArguments args,
			CancellationToken? ct = null)
		{
			// If args is null the data is silently dropped; otherwise Data and DataType reach the
			// override in that order.
			if (args != null)
				SendData(context, args.InstanceGuid, args.Data, args.DataType);
		}

		// Aux method
		protected string link_GetPresets(BEHubContext context, ReportsManagerMethods.GetPresetsArguments args,
			CancellationToken? ct = null)
		{
			// Throws on null args because a preset string has to be returned.
			if (args != null)
				return GetPresets(context, args.InstanceGuid, args.Type);
			else
				throw new NullReferenceException("args is null");
		}

		// Aux method
		protected void link_SetPreset(BEHubContext context, ReportsManagerMethods.SetPresetArguments args,
			CancellationToken? ct = null)
		{
			// As with SendData, a null args object skips SetPreset without an error.
			if (args != null)
				SetPreset(context, args.InstanceGuid, args.Data, args.Type);
		}

		#endregion

		#region Methods (Proxy own)

		// Called from controlling report's UI
		// Request to create the report
		protected abstract ReportRequest RequestReport(BEHubContext context, Guid instanceGuid, string jParams,
			bool findGenerated, CancellationToken? ct = null);

		// Called from controlling report's UI
		protected abstract void AbortReport(BEHubContext context, Guid instanceGuid, 
			CancellationToken? ct = null);

		// Called from ReportsManager (RequestReport)
		protected abstract ReportTableData GetReports(BEHubContext context, ReportTableState tableState,
			CancellationToken? ct = null);

		// Called from ReportsManager (RequestReport)
		protected abstract void RemoveReport(BEHubContext context, ReportRequest report,
			CancellationToken? ct = null);

		// Called from ReportsManager (RequestReport)
		protected abstract string ExportReport(BEHubContext context, ReportRequest report, ExportFormatEnum exportFormat,
			CancellationToken? ct = null);

		// Aux method
		protected ReportRequest link_RequestReport(BEHubContext context, ReportsManagerMethods.RequestReportArguments args,
			CancellationToken? ct = null)
		{
			// JParams and FindGenerated are passed on exactly as received, and the ReportRequest
			// the override returns becomes the hub method result.
			if (args != null)
				return RequestReport(context, args.InstanceGuid, args.JParams, args.FindGenerated);
			else
				throw new NullReferenceException("args is null");
		}

		// Aux method
		protected void link_AbortReport(BEHubContext context, ReportsManagerMethods.AbortReportArguments args,
			CancellationToken? ct = null)
		{
			// If args is null, no abort is attempted and no error goes back to the caller.
			if (args != null)
				AbortReport(context, args.InstanceGuid);
		}

		// Aux method
		protected ReportTableData link_GetReports(BEHubContext context, ReportsManagerMethods.GetReportsArguments args,
			CancellationToken? ct = null)
		{
			// Only TableState is taken from args, and the override alone interprets it.
			if (args != null)
				return GetReports(context, args.TableState);
			else
				throw new NullReferenceException("args is null");
		}

		// Aux method
		protected void link_RemoveReport(BEHubContext context, 
			ReportsManagerMethods.RemoveReportArguments args,
			CancellationToken? ct = null)
		{
			// If args is null, removal is skipped silently. Otherwise the whole ReportRequest
			// object from args is passed, not just an identifier.
			if (args != null)
				RemoveReport(context, args.Report);
		}

		// Aux method
		protected string link_ExportReport(BEHubContext context, 
			ReportsManagerMethods.ExportReportArguments args,
			CancellationToken? ct = null)
		{
			// Returns whatever string the override produces for the requested ExportFormat; null
			// args throws.
			if (args != null)
				return ExportReport(context, args.Report, args.ExportFormat);
			else
				throw new NullReferenceException("args is null");
		}
		#endregion

		#region Events
		/// <summary>
		/// The Invoke methods are async void, so callers cannot await them. Each one returns to its
		/// caller at its first await, and the send finishes after that.
		/// </summary>
		protected async void InvokePluginsLoaded()
		{
			// With no hub client there is nowhere to publish, so the event is dropped. Every
			// Invoke method begins with this same guard.
			if (_client is null)
				return;

			// PluginsLoaded carries no payload, only the topic, and goes to every subscriber of
			// that topic.
			await _client.SendToTopicAsync(ReportsManagerEvents.Topics.PluginsLoaded);
		}

		// Called from ReportsManager (RequestReport)
		protected async void InvokePluginsLoadedByUserID(string userId)
		{
			if (_client is null)
				return;

			// Uses the same payload-less topic as InvokePluginsLoaded but is delivered only to the
			// given user ID.
			await _client.SendToTopicByUserIDAsync(ReportsManagerEvents.Topics.PluginsLoaded, userId);
		}

		// Called from ReportsManager (RequestReport)
		protected async void InvokePluginsLoadedByConnID(string connectionId)
		{
			if (_client is null)
				return;

			// Uses the same topic again but is delivered only to the given connection ID.
			await _client.SendToTopicByConnIDAsync(ReportsManagerEvents.Topics.PluginsLoaded, connectionId);
		}

		// Called from ReportsManager (RequestReport)
		protected async void InvokeReportDone(ReportRequest report)
		{
			if (_client is null)
				return;

			// Each call builds a fresh event-args object that holds the report reference. The
			// three ReportDone variants differ only in how the send is addressed.
			var args = new ReportsManagerEvents.ReportDoneEventArgs()
			{
				Report = report,
			};

			// Sent to the topic with no user or connection filter.
			await _client.SendToTopicAsync(ReportsManagerEvents.Topics.ReportDone, args);
		}

		// Called from ReportsManager (RequestReport)
		protected async void InvokeReportDoneByUserID(ReportRequest report, string userId)
		{
			if (_client is null)
				return;

			var args = new ReportsManagerEvents.ReportDoneEventArgs()
			{
				Report = report,
			};

			// The payload comes before the user ID in this call.
			await _client.SendToTopicByUserIDAsync(ReportsManagerEvents.Topics.ReportDone, args, userId);
		}

		// Called from ReportsManager (RequestReport)
		protected async void InvokeReportDoneByConnID(ReportRequest report, string connectionId)
		{
			if (_client is null)
				return;

			var args = new ReportsManagerEvents.ReportDoneEventArgs()
			{
				Report = report,
			};

			// The payload comes before the connection ID, in the same order as the by-user call.
			await _client.SendToTopicByConnIDAsync(ReportsManagerEvents.Topics.ReportDone, args, connectionId);
		}

		// Called from ReportsManager's concrete report
		protected async void InvokeUpdate(Guid instanceGuid, string data)
		{
			if (_client is null)
				return;

			// InstanceGuid is sent alongside Data, so the payload names the report instance it
			// refers to.
			var args = new ReportsManagerEvents.UpdateEventArgs()
			{
				InstanceGuid = instanceGuid,
				Data = data
			};

			// Sent to all subscribers of Update; the ByUserID and ByConnID variants below build
			// the same payload and only narrow the recipients.
			await _client.SendToTopicAsync(ReportsManagerEvents.Topics.Update, args);
		}

		// Called from ReportsManager's concrete report
		protected async void InvokeUpdateByUserID(Guid instanceGuid, string data, string userId)
		{
			if (_client is null)
				return;

			var args = new ReportsManagerEvents.UpdateEventArgs()
			{
				InstanceGuid = instanceGuid,
				Data = data
			};

			await _client.SendToTopicByUserIDAsync(ReportsManagerEvents.Topics.Update, args, userId);
		}

		// Called from ReportsManager's concrete report
		protected async void InvokeUpdateByConnID(Guid instanceGuid, string data, string connectionId)
		{
			if (_client is null)
				return;

			var args = new ReportsManagerEvents.UpdateEventArgs()
			{
				InstanceGuid = instanceGuid,
				Data = data
			};

			await _client.SendToTopicByConnIDAsync(ReportsManagerEvents.Topics.Update, args, connectionId);
		}

		// Called from ReportsManager's Proxy (RequestReport) and ReportsTable
		protected async void InvokeReportUpdate(ReportRequest report, bool added)
		{
			if (_client is null)
				return;

			// Added is passed through unchanged, so the receiver gets both the report and the flag
			// in one payload.
			var args = new ReportsManagerEvents.ReportUpdateEventArgs()
			{
				Report = report,
				Added = added
			};

			// Sent to all subscribers of ReportUpdate, with no user or connection filter.
			await _client.SendToTopicAsync(ReportsManagerEvents.Topics.ReportUpdate, args);
		}

		// Called from ReportsManager's Proxy (RequestReport) and ReportsTable
		protected async void InvokeReportUpdateByUserID(ReportRequest report, bool added, string userId)
		{
			if (_client is null)
				return;

			var args = new ReportsManagerEvents.ReportUpdateEventArgs()
			{
				Report = report,
				Added = added
			};

			await _client.SendToTopicByUserIDAsync(ReportsManagerEvents.Topics.ReportUpdate, args, userId);
		}

		// Called from ReportsManager's Proxy (RequestReport) and ReportsTable
		protected async void InvokeReportUpdateByConnID(ReportRequest report, bool added, string connectionId)
		{
			if (_client is null)
				return;

			var args = new ReportsManagerEvents.ReportUpdateEventArgs()
			{
				Report = report,
				Added = added
			};

			await _client.SendToTopicByConnIDAsync(ReportsManagerEvents.Topics.ReportUpdate, args, connectionId);
		}

        // Called from ReportsManager's concrete report
        protected async void InvokePresetUpdate(Guid instanceGuid, string preset)
        {
            if (_client is null)
                return;

            // Same shape as the Update event, except the string goes into Preset and the topic is
            // PresetUpdate.
            var args = new ReportsManagerEvents.PresetUpdateEventArgs()
            {
                InstanceGuid = instanceGuid,
                Preset = preset
            };

            // Sent to all subscribers of PresetUpdate, with no user or connection filter.
            await _client.SendToTopicAsync(ReportsManagerEvents.Topics.PresetUpdate, args);
        }

        // Called from ReportsManager's concrete report
        protected async void InvokePresetUpdateByUserID(Guid instanceGuid, string preset, string userId)
        {
            if (_client is null)
                return;

            var args = new ReportsManagerEvents.PresetUpdateEventArgs()
            {
                InstanceGuid = instanceGuid,
                Preset = preset
            };

            await _client.SendToTopicByUserIDAsync(ReportsManagerEvents.Topics.PresetUpdate, args, userId);
        }

        // Called from ReportsManager's concrete report
        protected async void InvokePresetUpdateByConnID(Guid instanceGuid, string preset, string connectionId)
        {
            if (_client is null)
                return;

            var args = new ReportsManagerEvents.PresetUpdateEventArgs()
            {
                InstanceGuid = instanceGuid,
                Preset = preset
            };

            await _client.SendToTopicByConnIDAsync(ReportsManagerEvents.Topics.PresetUpdate, args, connectionId);
        }

        #endregion
        /// <summary>
        /// The base constructor runs first, so _client already holds whatever the base set before
        /// any registration here happens.
        /// </summary>
        public ReportsManagerBEProxy(IPluginInfo pluginInfo, string[] args) : base(pluginInfo, args)
		{
			// Registered through CreateAsyncMethod with only a result type. This matches
			// link_GetPlugins, which takes no argument object and returns a Task.
			_client?.CreateAsyncMethod<List<ReportPlugin>?>(
				ReportsManagerMethods.Methods.GetPlugins,
				link_GetPlugins);

			// Each registration pairs a method identifier with the wrapper that handles it. The
			// type arguments name the wrapper's argument class and, where present, its result
			// type.
			_client?.CreateMethod<ReportsManagerMethods.GetPluginAssemblyArguments, byte[]>(
				ReportsManagerMethods.Methods.GetPluginAssembly,
				link_GetPluginAssembly);

			_client?.CreateMethod<ReportsManagerMethods.InitPluginArguments, Guid>(
				ReportsManagerMethods.Methods.InitPlugin,
				link_InitPlugin);

			// Registrations with a single type argument are for wrappers that return nothing. For
			// these, null args is ignored rather than thrown.
			_client?.CreateMethod<ReportsManagerMethods.FreePluginArguments>(
				ReportsManagerMethods.Methods.FreePlugin,
				link_FreePlugin);

			_client?.CreateMethod<ReportsManagerMethods.GetDataArguments, string>(
				ReportsManagerMethods.Methods.GetData,
				link_GetData);

			_client?.CreateMethod<ReportsManagerMethods.GetDataWithArgsArguments, string>(
				ReportsManagerMethods.Methods.GetDataWithArgs,
				link_GetDataWithArgs);

			_client?.CreateMethod<ReportsManagerMethods.SendDataArguments>(
				ReportsManagerMethods.Methods.SendData,
				link_SendData);

			_client?.CreateMethod<ReportsManagerMethods.GetPresetsArguments, string>(
				ReportsManagerMethods.Methods.GetPresets,
				link_GetPresets);

			 _client?.CreateMethod<ReportsManagerMethods.SetPresetArguments>(
				ReportsManagerMethods.Methods.SetPreset,
				link_SetPreset);

			// Proxy own
			_client?.CreateMethod<ReportsManagerMethods.RequestReportArguments, ReportRequest>(
				ReportsManagerMethods.Methods.RequestReport,
				link_RequestReport);

			// The proxy's own report methods are registered the same way as the plugin methods
			// above, each through the null-conditional _client.
			_client?.CreateMethod<ReportsManagerMethods.AbortReportArguments>(
				ReportsManagerMethods.Methods.AbortReport,
				link_AbortReport);

			_client?.CreateMethod<ReportsManagerMethods.GetReportsArguments, ReportTableData>(
				ReportsManagerMethods.Methods.GetReports,
				link_GetReports);

			_client?.CreateMethod<ReportsManagerMethods.RemoveReportArguments>(
				ReportsManagerMethods.Methods.RemoveReport,
				link_RemoveReport);

			_client?.CreateMethod<ReportsManagerMethods.ExportReportArguments, string>(
				ReportsManagerMethods.Methods.ExportReport,
				link_ExportReport);
		}
	}
}
