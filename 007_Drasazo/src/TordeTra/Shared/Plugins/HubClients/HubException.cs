/*
 * Rebuilds an exception sent over the hub, so local code sees the remote message, source and stack
 * trace.
 */
using System;

namespace TordeTra.Shared.Plugins.HubClients
{
    public class HubException : Exception
    {
        public override string StackTrace { get; }

        /// <summary>
        /// The inner exception holds only the remote inner message text.
        /// </summary>
        public HubException(HubExceptionMsg exMsg) : base(exMsg.Message, new Exception(exMsg.InnerExceptionMessage))
        {
            StackTrace = exMsg.StackTrace;
            Source = exMsg.Source;
        }

        public HubException(string message, string st) : base(message)
        {
            StackTrace = st;
        }
    }
}
