/*
 * Defines the MessagePack envelope for a method call or its reply. The base class holds keys 0 to
 * 3 (session id, error, user id, cancellation flag), and the derived class adds keys 4 to 7
 * (payload bytes, method number, front-end connection id, big-message flag). Because several
 * properties are get-only, deserialization goes through the constructor marked
 * SerializationConstructor.
 */
using MessagePack;
using System;

namespace TordeTra.Shared.Plugins.HubClients
{
    public abstract class BaseHubMsg
    {
        [Key(0)]
        public Guid SessionID { get; }
        [Key(1)]
        public HubExceptionMsg Exception { get; set; }
        [Key(2)]
        public string UserId { get; set; }
        [Key(3)]
        public bool UseCancalationToken { get; }

        public BaseHubMsg(Guid sessionID, HubExceptionMsg exception, bool useCancalationToken)
        {
            SessionID = sessionID;
            Exception = exception;
            UseCancalationToken = useCancalationToken;
        }
    }
    [MessagePackObject]
    public class CallMethodHubMsg : BaseHubMsg
    {
        [Key(4)]
        public byte[] MPObject { get; set; }
        [Key(5)]
        public int MethodEnum { get; }
        [Key(6)]
        public string? FEConnectionID { get; set; }
        [Key(7)]
        public bool IsBigMsg { get; set; } = false;

        /// <summary>
        /// Used by the sender: UserId stays unset and IsBigMsg starts false.
        /// </summary>
        public CallMethodHubMsg(Guid sessionID, byte[] mpObject, HubExceptionMsg? exception, int methodEnum, string? fEConnectionID, bool useCancalationToken) : base(sessionID, exception, useCancalationToken)
        {
            MPObject = mpObject;
            MethodEnum = methodEnum;
            FEConnectionID = fEConnectionID;
        }

        /// <summary>
        /// Parameters run in key order 0 to 7, so each one receives its own field on read.
        /// </summary>
        [SerializationConstructor]
        public CallMethodHubMsg(Guid sessionID, HubExceptionMsg? exception, string userId, bool useCancalationToken, byte[] mPObject, int methodEnum, string fEConnectionID, bool isBigMsg) : base(sessionID, exception, useCancalationToken)
        {
            UserId = userId;
            MPObject = mPObject;
            MethodEnum = methodEnum;
            FEConnectionID = fEConnectionID;
            IsBigMsg = isBigMsg;
        }
    }

}
