/*
 * Gives a front-end plugin typed request/reply calls and topic subscriptions over a SignalR hub,
 * sending method and topic enums as integers and payloads as MessagePack bytes. A call registers a
 * pending entry keyed by a new session Guid, sends the request and waits. The reply comes through
 * OnReceiveMsgFromBackEnd, which finds the entry by that Guid and completes its task. Payloads of
 * 20000 bytes or more travel through the REST proxy instead of inside the hub message, and
 * incoming ones are fetched back the same way. Closing or disposing the connection fails every
 * call still waiting.
 */
using TordeTra.Shared.Models;
using Microsoft.AspNetCore.SignalR.Client;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TordeTra.Shared.Plugins.HubClients
{
    public class FrontEndHubClient<MethodsEnumType, TopicsEnumType> : BaseFrontEndHubClient
        where MethodsEnumType : Enum
        where TopicsEnumType : Enum
    {

        //Сообщения больше этого размера будут переданы через Post REST запрос
        private const int MAX_MSG_SIZE = 20000;

        private HttpClient _httpClient;

        public override event BEConnectionStateChangedDelegate OnBEConnectionStateChanged;

        /// <summary>
        /// Sent with each call as FEConnectionID. After an automatic reconnect it becomes the new
        /// connection's id.
        /// </summary>
        public string ConnectionId => _hubConnection.ConnectionId;

        #region Class
        /// <summary>
        /// One topic subscription: the topic, the handler, and the owner's hash code, so that
        /// DisposeAsync(caller) can later drop all of that owner's handlers.
        /// </summary>
        private class TopicCallInfo
        {
            protected Delegate _handler;

            public int CallerHashCode { get; }//wasm не поддерживает унаследованный GetHashCode, приходится хранить HashCode

            public TopicsEnumType CallIdentify { get; } = default!;

            protected TopicCallInfo(object owner, TopicsEnumType callIdentify, Delegate handler)
            {
                CallerHashCode = owner.GetHashCode();
                CallIdentify = callIdentify;
                _handler = handler;
            }

            public TopicCallInfo(object owner, TopicsEnumType callIdentify, Action action) : this(owner, callIdentify, (Delegate)action)
            {

            }
            /// <summary>
            /// Runs only a parameterless Action and ignores the payload; any other handler type
            /// throws.
            /// </summary>
            public virtual void Invoke(byte[] mpObj)
            {
                if (_handler is Action action)
                {
                    action.Invoke();
                    return;
                }
                throw new InvalidOperationException("Unsupported handler type");
            }
        }

        private class TopicCallInfo<T> : TopicCallInfo
        {
            public TopicCallInfo(object owner, TopicsEnumType callIdentify, Action<T> action) : base(owner, callIdentify, (Delegate)action) { }
            /// <summary>
            /// Deserializes the payload to T before calling the handler, so the publisher must send
            /// that same shape. A null payload throws instead of calling the handler with a
            /// default.
            /// </summary>
            public override void Invoke(byte[] mpObj)
            {
                if (_handler is Action<T> action)
                {
                    if (mpObj == null)
                    {
                        throw new ArgumentException("Error on Invoke from topic with T, argument: mpObj should not be null!");
                    }

                    T obj = MessagePackSerializer.Deserialize<T>(mpObj);
                    action.Invoke(obj);
                    return;
                }
                throw new InvalidOperationException("Unsupported handler type");
            }
        }
        #endregion
        #region Class
        private class MethodCallInfo
        {
            public Guid SessionID { get; }
            public TaskCompletionSource<byte[]> TaskCompletionSource { get; }
            public CancellationToken? CancellationToken { get; }

            public MethodCallInfo(Guid sessionID, TaskCompletionSource<byte[]> taskCompletionSource, CancellationToken? cancellationToken)
            {
                SessionID = sessionID;
                TaskCompletionSource = taskCompletionSource;
                CancellationToken = cancellationToken;
            }
        }
        #endregion

        /// <summary>
        /// Pending calls. Every access locks the list itself, because replies, cancellation
        /// callbacks and close events all reach it from outside the caller's flow.
        /// </summary>
        private readonly List<MethodCallInfo> _methodCallInfos = new List<MethodCallInfo>();

        /// <summary>
        /// Topic handlers in the order they were subscribed; a topic may have several.
        /// </summary>
        private readonly List<TopicCallInfo> _topicsInfoList = new List<TopicCallInfo>();

        public FrontEndHubClient(object objCreator, IPluginInfo pInfo, Uri uri, string accessToken, HttpClient httpClient) : base(objCreator, pInfo, uri, accessToken, httpClient)
        {
            _httpClient = httpClient;
            _hubConnection.On<CallMethodHubMsg>(GlobalHubConstants.HubMethods.RECEIVE_MSG_FROM_BACK_END, OnReceiveMsgFromBackEnd);
            _hubConnection.On<int, byte[], Guid?, bool>(GlobalHubConstants.HubMethods.RECEIVE_FROM_TOPIC, OnReceiveFromTopic);
            _hubConnection.On<BEClientConnectionState>(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, OnReceiveBEConnectionState);
            _hubConnection.Reconnected += HubConnection_Reconnected;
            _hubConnection.Closed += HubConnection_Closed;
        }

        private Task HubConnection_Closed(Exception arg)
        {
            FailPendingCalls(new InvalidOperationException("Hub connection closed.", arg));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies and clears the list under the lock, then completes the copies outside it, so no
        /// continuation runs while the lock is held. TrySetException leaves calls that have already
        /// finished or been cancelled as they are.
        /// </summary>
        private void FailPendingCalls(Exception ex)
        {
            List<MethodCallInfo> pending;
            lock (_methodCallInfos)
            {
                pending = new List<MethodCallInfo>(_methodCallInfos);
                _methodCallInfos.Clear();
            }
            foreach (var call in pending)
                call.TaskCompletionSource.TrySetException(ex);
        }

        /// <summary>
        /// After an automatic reconnect, sends the same registration that Connect sends after
        /// starting.
        /// </summary>
        private async Task HubConnection_Reconnected(string arg)
        {
            await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.REGISTER_FRONT_END_CLIENT, _pluginGUID);
        }

        /// <summary>
        /// Starts the connection first, then registers this plugin's GUID. The result is the access
        /// token the base class was given.
        /// </summary>
        public override async Task<string> Connect()
        {
            await _hubConnection.StartAsync();
            await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.REGISTER_FRONT_END_CLIENT, _pluginGUID);
            return _accessToken;
        }

        /// <summary>
        /// Shared path for all CallMethod overloads. It returns the raw reply bytes, or throws the
        /// error the back end reported.
        /// </summary>
        private async Task<byte[]> CallMethodBase<RequestType>(MethodsEnumType method, RequestType obj, CancellationToken? ct = null)
        {
            // The caller goes on off the hub's receive loop, so a caller that waits for another
            // reply from this hub does not hold up the loop that would deliver it.
            var tcs = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            var callInfo = new MethodCallInfo(Guid.NewGuid(), tcs, ct);
            lock (_methodCallInfos)
                _methodCallInfos.Add(callInfo);


            int methodEnum = Convert.ToInt32(method);

            // On cancellation: ask the back end to stop this session (send errors are ignored),
            // drop the pending entry, then cancel the task. If a reply has already completed the
            // task, TrySetCanceled does nothing.
            CancellationTokenRegistration? ctr = ct?.Register(async () =>
            {
                try
                {
                    await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.SEND_CANCEL_TO_BACKEND, _pluginGUID, method, callInfo.SessionID);
                }
                catch (Exception)
                {
                }
                lock (_methodCallInfos)
                    _methodCallInfos.Remove(callInfo);
                tcs.TrySetCanceled();
            });

            // A null request, as the no-request CallMethod passes, becomes an empty byte array.
            byte[] mpData = (obj != null) ? MessagePackSerializer.Serialize(obj, cancellationToken: ct ?? default) : Array.Empty<byte>();
            // The last argument records whether the caller passed a token.
            CallMethodHubMsg msg = new CallMethodHubMsg(callInfo.SessionID, mpData, null, methodEnum, _hubConnection.ConnectionId, ct != null);

            // For example, a 25000-byte payload is uploaded under the session id, and the hub
            // message carries null with IsBigMsg set. A 19999-byte payload goes inline.
            if (mpData.Length >= MAX_MSG_SIZE)
            {
                msg.MPObject = null;
                msg.IsBigMsg = true;
                await _globalHubRestProxyClient.UploadBigMsg(msg.SessionID, mpData);
            }

            // Sent only after the entry is registered and any upload has finished, so the reply
            // can find its entry and the back end can fetch the payload.
            await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.SEND_TO_BACK_END, _pluginGUID, msg);

            try
            {
                return await tcs.Task;
            }
            finally
            {
                // The cancellation registration is removed whether the call succeeded, failed or
                // was cancelled.
                ctr?.Unregister();
            }
        }

        /// <summary>
        /// The reply bytes are MessagePack-deserialized to ResponseType, and a failure there
        /// reaches the caller.
        /// </summary>
        public async Task<ResponseType> CallMethod<ResponseType, RequestType>(MethodsEnumType method, RequestType obj, CancellationToken? ct = null)
        {
            var mpData = await CallMethodBase(method, obj, ct);
            return MessagePackSerializer.Deserialize<ResponseType>(mpData, cancellationToken: default);
        }

        public async Task<ResponseType> CallMethod<ResponseType>(MethodsEnumType method, CancellationToken? ct = null)
        {
            var mpData = await CallMethodBase<object>(method, null, ct);
            return MessagePackSerializer.Deserialize<ResponseType>(mpData, cancellationToken: default);
        }

        public async Task CallMethod<RequestType>(MethodsEnumType method, RequestType obj, CancellationToken? ct = null)
        {
            await CallMethodBase(method, obj, ct);
        }

        /// <summary>
        /// Matches a reply to its pending call by SessionID. A reply with no matching entry, such
        /// as one arriving after cancellation, is dropped.
        /// </summary>
        private async void OnReceiveMsgFromBackEnd(CallMethodHubMsg msg)
        {
            if (msg.IsBigMsg)
            {
                try
                {
                    // A big reply carries no payload in the hub message, so the payload is fetched
                    // by session id first. If that fetch fails, the matching call fails with that
                    // error rather than waiting.
                    msg.MPObject = await _globalHubRestProxyClient.GetBigMsg(msg.SessionID);
                }
                catch (Exception ex)
                {
                    MethodCallInfo failed;
                    lock (_methodCallInfos)
                    {
                        failed = _methodCallInfos.FirstOrDefault(x => x.SessionID == msg.SessionID);
                        if (failed != null)
                            _methodCallInfos.Remove(failed);
                    }
                    failed?.TaskCompletionSource.TrySetException(ex);
                    return;
                }
            }

            MethodCallInfo call_tcs;
            // Only the reply that removes the entry goes on to complete that call's task.
            lock (_methodCallInfos)
            {
                call_tcs = _methodCallInfos.FirstOrDefault(x => x.SessionID == msg.SessionID);
                if (call_tcs != null)
                    _methodCallInfos.Remove(call_tcs);
            }
            if (call_tcs != null)
            {
                if (msg.Exception != null)
                {
                    // Remote errors surface as a HubException carrying the remote message and
                    // stack trace.
                    call_tcs.TaskCompletionSource.SetException(new HubException(msg.Exception));
                }
                else
                {
                    call_tcs.TaskCompletionSource.SetResult(msg.MPObject);
                }
            }
        }

        /// <summary>
        /// Stores the new state in the base class before raising the event, so handlers that read
        /// BEConnectionState see the new value.
        /// </summary>
        private void OnReceiveBEConnectionState(BEClientConnectionState newState)
        {
            BEConnectionState = newState;
            OnBEConnectionStateChanged?.Invoke(newState);
        }

        /// <summary>
        /// The handler is added locally before the subscribe message goes out. Every call sends a
        /// subscribe, even for a topic already subscribed.
        /// </summary>
        public async Task SubscribeForTopicAsync(object caller, TopicsEnumType topic, Action action)
        {
            _topicsInfoList.Add(new TopicCallInfo(caller, topic, action));
            await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.SUBSCRIBE_FOR_TOPIC, _pluginGUID, Convert.ToInt32(topic));
        }

        public async Task SubscribeForTopicAsync<T>(object caller, TopicsEnumType topic, Action<T> action)
        {
            _topicsInfoList.Add(new TopicCallInfo<T>(caller, topic, action));
            await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.SUBSCRIBE_FOR_TOPIC, _pluginGUID, Convert.ToInt32(topic));
        }

        /// <summary>
        /// Turns the topic number back into TopicsEnumType. Every handler for that topic then runs
        /// in subscription order with the same bytes.
        /// </summary>
        private async void OnReceiveFromTopic(int topicIntEnum, byte[] mpObj, Guid? bigMsgSession, bool isBigMsg)
        {
            // A big topic message is fetched by its session id; without an id the method throws.
            if (isBigMsg)
            {
                if (bigMsgSession != null)
                    mpObj = await _globalHubRestProxyClient.GetBigMsg(bigMsgSession.Value);
                else
                    throw new ArgumentException("Recive big msg but bigMsgSession is null!");
            }

            TopicsEnumType methodEnum = (TopicsEnumType)Enum.ToObject(typeof(TopicsEnumType), topicIntEnum);

            var callInfo = _topicsInfoList.FindAll(m => m.CallIdentify.Equals(methodEnum));
            if (callInfo.Count == 0) return;

            foreach (var call in callInfo)
                call.Invoke(mpObj);
        }

        /// <summary>
        /// The root caller tears everything down in order: the connection, then the waiting calls,
        /// then the REST proxy. Any other caller loses only its own topic handlers, found by hash
        /// code, and no unsubscribe is sent to the hub.
        /// </summary>
        public async ValueTask DisposeAsync(object caller)
        {
            if (caller == _rootCaller)
            {
                await _hubConnection.DisposeAsync();
                FailPendingCalls(new ObjectDisposedException(GetType().Name));

                if (_globalHubRestProxyClient != null)
                    _globalHubRestProxyClient.Dispose();
            }
            else
            {
                int h_code = caller.GetHashCode();
                _topicsInfoList.FindAll(mi => mi.CallerHashCode == h_code)?.ForEach(ci => _topicsInfoList.Remove(ci));
            }
        }
    }
}
