/*
 * Flattens an exception into four strings that MessagePack can carry across the hub. Only the
 * first inner exception's message survives, not its type or any deeper chain.
 */
using MessagePack;
using System;

namespace TordeTra.Shared.Plugins.HubClients
{
    [MessagePackObject]
    public class HubExceptionMsg
    {
        [Key(0)]
        public string Message { get; set; }
        [Key(1)]
        public string Source { get; set; }
        [Key(2)]
        public string InnerExceptionMessage { get; set; }
        [Key(3)]
        public string StackTrace { get; set; }

        public HubExceptionMsg(Exception ex)
        {
            Message = ex.Message;
            Source = ex.Source;
            InnerExceptionMessage = ex.InnerException?.Message;
            StackTrace = ex.StackTrace;
        }

        /// <summary>
        /// Only Message is set; the other three stay null.
        /// </summary>
        public HubExceptionMsg(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Parameters follow keys 0 to 3, and MessagePack uses this constructor to build the object
        /// on read.
        /// </summary>
        [SerializationConstructor]
        public HubExceptionMsg(string message, string source, string innerExceptionMessage, string stackTrace)
        {
            Message = message;
            Source = source;
            InnerExceptionMessage = innerExceptionMessage;
            StackTrace = stackTrace;
        }
    }
}
