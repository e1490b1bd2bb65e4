/*
 * Holds the fixed method-name strings for hub calls between front-end and back-end clients, all in
 * the nested HubMethods class. Nothing here sends or receives; the class only supplies values.
 * Callers on both sides must use the same string value for a method to match.
 */
namespace TordeTra.Shared.Plugins.HubClients;

public static class GlobalHubConstants
{
    /// <summary>
    /// The fields are static readonly, not const. They are set when the class initializes, and
    /// cannot serve as attribute arguments or switch case labels, which require constants.
    /// </summary>
    public static class HubMethods
    {
        public static readonly string REGISTER_FRONT_END_CLIENT = "RegisterFrontEndClient";
        public static readonly string RECEIVE_UPDATE_BE_CONNECTION_STATE = "ReceiveUpdateBEConnectionState";
        public static readonly string SEND_TO_BACK_END = "SendToBackEnd";
        public static readonly string NOTIFY_BACKEND_GET_BIG_MSG = "NotifyBackEndGetBigMsg";
        public static readonly string RECEIVE_MSG_FROM_BACK_END = "ReceiveMsgFromBE";
        public static readonly string RECEIVE_NOTIFY_BIG_MSG_FROM_BACKEND = "ReceiveNotifyBigMsgFromBackEnd";
        public static readonly string SUBSCRIBE_FOR_TOPIC = "SubscribeForTopic";
        public static readonly string RECEIVE_FROM_TOPIC = "ReceiveFromTopic";
        public static readonly string RECEIVE_NOTIFY_BIG_TOPIC_MSG_FROM_BACKEND = "ReciveNotifyBigTopicMsgFromBackEnd";
        public static readonly string SEND_CANCEL_TO_BACKEND = "SendCancelToBackEnd";
        public static readonly string REGISTER_BACK_END_CLIENT = "RegisterBackEndClient";
        public static readonly string RECEIVE_UPDATE_FE_CONNECTION_STATE = "ReceiveUpdateFEConnectionState";
        public static readonly string SEND_TO_FRONTEND = "SendToFrontEnd";
        public static readonly string NOTIFY_FRONTEND_GET_BIG_MSG = "NotifyFrontEndGetBigMsg";
        public static readonly string RECEIVE_MSG_FROM_FRONTEND = "ReceiveMsgFromFE";
        public static readonly string RECEIVE_NOTIFY_BIG_MSG_FROM_FRONTEND = "ReceiveNotifyBigMsgFromFrontEnd";
        public static readonly string SEND_TO_TOPIC = "SendToTopic";
        public static readonly string SEND_NOTIFY_BIG_MSG_TO_TOPIC = "SendNotifyBigMsgToTopic";
        public static readonly string RECEIVE_CANCEL_FROM_FRONTEND = "ReceiveCancelFromFrontEnd";
        /// <summary>
        /// Chunk names come in send and receive forms for the front end, the back end and topics,
        /// alongside the whole-message names above.
        /// </summary>
        public static readonly string SEND_CHUNK_TO_FRONTEND = "SendChunkToFrontEnd";
        public static readonly string RECEIVE_CHUNK_MSG_FROM_FRONTEND = "ReceiveChunkMsgFromFE";
        public static readonly string SEND_CHUNK_TO_TOPIC = "SendChunkToTopic";
        public static readonly string RECEIVE_MSG_CHUNK_FROM_BACK_END = "ReceiveMsgChunkFromBE";
        public static readonly string RECEIVE_CHUNK_FROM_TOPIC = "ReceiveChunkFromTopic";
        public static readonly string SEND_CHUNK_TO_BACK_END = "SendChunkToBackEnd";
        /// <summary>
        /// Some values do not echo their constant names: this one holds BroadcastPluginsLaunched,
        /// and the three RECEIVE_..._FROM_BACKEND fields below hold strings ending in FromFE. Go by
        /// the string value when pairing a sender with a receiver.
        /// </summary>
        public static readonly string BROADCAST_UPDATED_PLUGINS_TO_FRONTEND = "BroadcastPluginsLaunched";
        public static readonly string BROADCAST_PLUGIN_STATE_CHANGED_TO_FRONTEND = "BroadcastPluginStateChanged";
        public static readonly string BROADCAST_SYSTEM_STATE_CHANGED_TO_FRONTEND = "BroadcastSystemStateChanged";
        public static readonly string RECEIVE_PLUGINS_FROM_BACKEND = "ReceiveUpdatedPluginsFromFE";
        public static readonly string RECEIVE_PLUGIN_STATE_FROM_BACKEND = "ReceivePluginStateChangedFromFE";
        public static readonly string RECEIVE_SYSTEM_STATE_FROM_BACKEND = "ReceiveSystemStateChangedFromFE";
    }
}
