/*
 * MessagePack argument classes for the reports hub's client-to-server calls, plus the Methods enum
 * that names them. Each class carries one call's parameters, with Key numbers following the
 * parameter order of IReportsManagerMethods. ReportsManagerFEProxy builds one for each call and
 * sends it with the matching Methods member.
 */
using MessagePack;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Data;

namespace TordeTra.Shared.ProxyClients
{
    public class ReportsManagerMethods
    {
        /// <summary>
        /// Key(0) holds the first parameter; changing a Key number changes the field's position in
        /// the serialized array.
        /// </summary>
        [MessagePackObject()]
        public class GetPluginAssemblyArguments
        {
            [Key(0)]
            public System.Guid PluginGuid { get; set; }
        }
        [MessagePackObject()]
        public class InitPluginArguments
        {
            [Key(0)]
            public System.Guid PluginGuid { get; set; }
            [Key(1)]
            public int ReportHash { get; set; }
        }
        [MessagePackObject()]
        public class FreePluginArguments
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
        }
        [MessagePackObject()]
        public class GetDataArguments
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
            [Key(1)]
            public int Type { get; set; }
        }
        [MessagePackObject()]
        public class GetDataWithArgsArguments
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
            [Key(1)]
            public int Type { get; set; }
            /// <summary>
            /// A required member has to be set in every object initializer, or the code will not
            /// compile; the proxy always sets it from its own argument.
            /// </summary>
            [Key(2)]
            public required string JArgs { get; set; }
        }
        [MessagePackObject()]
        public class SendDataArguments
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
            [Key(1)]
            public required string Data { get; set; }
            /// <summary>
            /// The data type is sent as a byte, so it can only take the values 0 to 255.
            /// </summary>
            [Key(2)]
            public byte DataType { get; set; }
        }
        [MessagePackObject()]
        public class GetPresetsArguments
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
            [Key(1)]
            public byte Type { get; set; }
        }
        [MessagePackObject()]
        public class SetPresetArguments
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
            [Key(1)]
            public required string Data { get; set; }
            [Key(2)]
            public byte Type { get; set; }
        }
        [MessagePackObject()]
        public class RequestReportArguments
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
            [Key(1)]
            public required string JParams { get; set; }
            [Key(2)]
            public bool FindGenerated { get; set; }
        }
        [MessagePackObject()]
        public class AbortReportArguments
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
        }
        /// <summary>
        /// A ReportTableState is sent as a nested MessagePack object under Key(0).
        /// </summary>
        [MessagePackObject()]
        public class GetReportsArguments
        {
            [Key(0)]
            public required ReportTableState TableState { get; set; }
        }
        [MessagePackObject()]
        public class RemoveReportArguments
        {
            [Key(0)]
            public required ReportRequest Report { get; set; }
        }
        /// <summary>
        /// ExportFormat is serialized as an enum, so the values of ExportFormatEnum must agree on
        /// both ends of the connection.
        /// </summary>
        [MessagePackObject()]
        public class ExportReportArguments
        {
            [Key(0)]
            public required ReportRequest Report { get; set; }
            [Key(1)]
            public ExportFormatEnum ExportFormat { get; set; }
        }
        /// <summary>
        /// The members follow the order of IReportsManagerMethods and take the values 0 to 13 by
        /// position. GetPlugins has no argument class because it takes no parameters.
        /// </summary>
        public enum Methods
        {
            GetPlugins,
            GetPluginAssembly,
            InitPlugin,
            FreePlugin,
            GetData,
            GetDataWithArgs,
            SendData,
            GetPresets,
            SetPreset,
            RequestReport,
            AbortReport,
            GetReports,
            RemoveReport,
            ExportReport
        }
    }
}
