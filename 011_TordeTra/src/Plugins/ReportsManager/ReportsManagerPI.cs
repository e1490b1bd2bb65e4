/*
 * Describes the ReportsManager plugin to the host. Fixed static values are returned by the
 * getters. MakeFrontEndHubClient builds a hub client typed by the ReportsManagerMethods.Methods
 * and ReportsManagerEvents.Topics enums. AddClientDI registers FastReport services on a
 * WebAssembly host. The two nested interfaces list the hub's calls and events by the same names,
 * in the same order, as those two enums, so the three lists must be changed together.
 */
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TordeTra.Shared.ProxyClients;
using TordeTra.Plugins.ReportsManager.Data;
using Microsoft.Extensions.DependencyInjection;

namespace TordeTra.Plugins.ReportsManager
{
    public class ReportsManagerPI : IPluginInfo
    {
        /// <summary>
        /// GetGuid returns this as the plugin's fixed identity; it is parsed once, when the class
        /// is first used.
        /// </summary>
        private static readonly Guid Guid = Guid.Parse("976511DC-5568-4476-B5F7-64DB5011342F");
        private static readonly string Name = "ReportsManager";
        private static readonly string PermissionName = "reports";
        private static readonly string Description = "System plugin from managing reports.";
        private static readonly string MenuIcon = "reports_manager.svg";
        /// <summary>
        /// The single localization file for this plugin; GetTrFiles returns this same array
        /// instance, so a caller that writes into it changes it for every later caller.
        /// </summary>
        private static readonly string[] TrFiles =
        {
            "web/plugins/ReportsManager.UI.dll.tr"
        };
        public string GetDescription() => Description;
        public Guid GetGuid() => Guid;
        public string GetMenuIcon() => MenuIcon;
        public string GetName() => Name;
        public string GetPermissionName() => PermissionName;
        public PluginType GetPluginType() => PluginType.System;
        public string[] GetTrFiles() => TrFiles;
        public HubConstants.HubTypes GetHubType() => HubConstants.HubTypes.Global;

        /// <summary>
        /// The generic arguments must stay Methods and Topics, because ReportsManagerFEProxy casts
        /// the client it receives to FrontEndHubClient&lt;Methods, Topics&gt;; any other pair makes
        /// that cast throw InvalidCastException.
        /// </summary>
        public BaseFrontEndHubClient MakeFrontEndHubClient(object creator, Uri hubUri, string token, HttpClient httpClient) => new FrontEndHubClient<TordeTra.Shared.ProxyClients.ReportsManagerMethods.Methods, TordeTra.Shared.ProxyClients.ReportsManagerEvents.Topics>
            (creator, this, hubUri, token, httpClient);


        /// <summary>
        /// hostBuilder arrives as object; anything other than a WebAssemblyHostBuilder makes the
        /// cast throw InvalidCastException before any service is added.
        /// </summary>
        public void AddClientDI(object hostBuilder)
        {
            ((Microsoft.AspNetCore.Components.WebAssembly.Hosting.WebAssemblyHostBuilder)hostBuilder).Services.AddFastReport();
        }

        /// <summary>
        /// Each member here has a proxy method in ReportsManagerFEProxy, and an argument class in
        /// ReportsManagerMethods whose properties follow the parameter order, so a signature change
        /// has to be made in all three places.
        /// </summary>
        public interface IReportsManagerMethods
        {
            Task<List<ReportPlugin>> GetPlugins();
            byte[] GetPluginAssembly(System.Guid pluginGuid);
            System.Guid InitPlugin(System.Guid pluginGuid, int reportHash);
            void FreePlugin(System.Guid instanceGuid);
            string GetData(System.Guid instanceGuid, int type);
            string GetDataWithArgs(System.Guid instanceGuid, int type, string jArgs);
            void SendData(System.Guid instanceGuid, string data, byte dataType);
            string GetPresets(System.Guid instanceGuid, byte type);
            void SetPreset(System.Guid instanceGuid, string data, byte type);
            ReportRequest RequestReport(System.Guid instanceGuid, string jParams, bool findGenerated);
            void AbortReport(System.Guid instanceGuid);
            TordeTra.Plugins.ReportsManager.Shared.Data.ReportTableData GetReports(TordeTra.Plugins.ReportsManager.Shared.Data.ReportTableState tableState);
            void RemoveReport(ReportRequest report);
            string ExportReport(ReportRequest report, TordeTra.Plugins.ReportsManager.Shared.Data.ExportFormatEnum exportFormat);
        }
        /// <summary>
        /// Each event has a Topics member and a delegate in ReportsManagerEvents; events with
        /// parameters also have an argument class there.
        /// </summary>
        public interface IReportsManagerEvents
        {
            void PluginsLoaded();
            void ReportDone(ReportRequest report);
            void Update(System.Guid instanceGuid, string data);
            void ReportUpdate(ReportRequest report, bool added);
            void PresetUpdate(System.Guid instanceGuid, string preset);
        }
    }
}
