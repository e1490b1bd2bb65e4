/*
 * Wire types for the reports hub's server-to-client events. There is a MessagePack payload class
 * for each event that carries data, a matching delegate, and the Topics enum that
 * ReportsManagerFEProxy uses as the subscription key.
 */
using MessagePack;
using TordeTra.Plugins.ReportsManager.Data;

namespace TordeTra.Shared.ProxyClients
{
    public class ReportsManagerEvents
    {
        [MessagePackObject()]
        public class ReportDoneEventArgs
        {
            /// <summary>
            /// Key numbers fix each field's position in the MessagePack array, so renumbering
            /// breaks payloads exchanged with a peer built from the old numbers.
            /// </summary>
            [Key(0)]
            public required ReportRequest Report { get; set; }
        }
        [MessagePackObject()]
        public class UpdateEventArgs
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
            [Key(1)]
            public required string Data { get; set; }
        }
        [MessagePackObject()]
        public class ReportUpdateEventArgs
        {
            [Key(0)]
            public required ReportRequest Report { get; set; }
            [Key(1)]
            public bool Added { get; set; }
        }
        [MessagePackObject()]
        public class PresetUpdateEventArgs
        {
            [Key(0)]
            public System.Guid InstanceGuid { get; set; }
            [Key(1)]
            public required string Preset { get; set; }
        }
        /// <summary>
        /// PluginsLoaded carries no data, so it has a delegate but no payload class.
        /// </summary>
        public delegate void PluginsLoadedEventHandler();
        public delegate void ReportDoneEventHandler(ReportRequest report);
        public delegate void UpdateEventHandler(System.Guid instanceGuid, string data);
        public delegate void ReportUpdateEventHandler(ReportRequest report, bool added);
        public delegate void PresetUpdateEventHandler(System.Guid instanceGuid, string preset);
        /// <summary>
        /// Members take the values 0 to 4 by position, so reordering or inserting one changes the
        /// value of every member after it.
        /// </summary>
        public enum Topics
        {
            PluginsLoaded,
            ReportDone,
            Update,
            ReportUpdate,
            PresetUpdate
        }
    }
}
