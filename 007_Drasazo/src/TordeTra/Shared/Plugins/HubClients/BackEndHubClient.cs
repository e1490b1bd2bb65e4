/*
 * Connects a plugin back end to a SignalR hub that uses MessagePack: it logs in over REST for a
 * JWT, starts the connection and registers under the plugin GUID. Callers register one handler per
 * method enum value. Each front-end call is dispatched to a typed MethodCallHandler, which
 * deserializes the request, runs the delegate with an optional cancellation token keyed by session
 * id, and sends the serialized result back on the same message. Payloads of MAX_MSG_SIZE bytes or
 * more go through REST upload or download keyed by a session id instead of inside the hub message.
 * Connect must run before topic sends, and handlers registered after Connect miss any calls that
 * arrive earlier.
 */
using System.Collections.Concurrent;
using System.Net;
using TordeTra.Shared.Logging;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Tools;
using MessagePack;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;

namespace TordeTra.Shared.Plugins.HubClients;

/// <summary>
/// Browser builds are excluded; the front-end base class instead skips the proxy setting when it
/// runs in a browser.
/// </summary>
[System.Runtime.Versioning.UnsupportedOSPlatform("browser")]
public class BackEndHubClient<MethodsEnumType, TopicsEnumType> : IAsyncDisposable
    where MethodsEnumType : Enum
    where TopicsEnumType : Enum
{
    /// <summary>
    /// Threshold in bytes: a serialized body of 20000 bytes or more travels through REST, while one
    /// of 19999 bytes stays inside the hub message.
    /// </summary>
    private const int MAX_MSG_SIZE = 20000;
    
    /// <summary>
    /// Reports Disconnected until Connect has built the connection, because _hubConnection is null
    /// before then.
    /// </summary>
    public HubConnectionState HubConnectionState => _hubConnection?.State ?? HubConnectionState.Disconnected;

    /// <summary>
    /// Fires only after Connect has subscribed to the hub's connection-state message.
    /// </summary>
    public event FEConnectionStateChangedDelegate? OnFEClientConnectionChanged;
    
    /// <summary>
    /// Shared by the login proxy and the big-message proxy, so the Authorization header set in
    /// GetToken applies to both.
    /// </summary>
    private HttpClient _httpClient;
    /// <summary>
    /// Null until Connect runs; each call to Connect replaces it.
    /// </summary>
    private HubConnection _hubConnection;
    private readonly Guid _pluginGUID;
    private readonly Uri _uri;
    private readonly ISharedLogger _logger = SharedLoggerManager.GetLogger();
    /// <summary>
    /// One handler per enum value; registering the same value again overwrites the earlier handler.
    /// </summary>
    private readonly Dictionary<MethodsEnumType, MethodCallHandler> _methodHandlers = new();
    private GlobalHubRestProxyClient? _globalHubRestProxyClient;
    private AuthProxyClient? _authProxyClient;

    /// <summary>
    /// Builds only the REST side; no hub connection exists until Connect is called.
    /// </summary>
    public BackEndHubClient(IPluginInfo pInfo, Uri uri)
    {
        _pluginGUID = pInfo.GetGuid();
        _uri = uri;
        var webProxy = new WebProxy();

        var httpHandler = new HttpClientHandler
        {
            Proxy = webProxy,
        };

        // BaseAddress is the hub URI, so relative requests from both proxies resolve against it.
        _httpClient = new HttpClient(httpHandler)
        {
            BaseAddress = _uri,
        };
        
        _globalHubRestProxyClient = new GlobalHubRestProxyClient(_httpClient);
        _authProxyClient = new AuthProxyClient(_httpClient);
    }

    /// <summary>
    /// Logs in with the fixed back-end credentials and returns the JWT, also installing it on
    /// _httpClient. An HttpRequestException leads to a retry after a growing delay; any other
    /// exception is logged and yields null.
    /// </summary>
    private async Task<string> GetToken()
    {
        var gt = new GrowingTimeout(5);
        string token;
        while(true)
        {
            try
            {
                // Checked at the start of each attempt; if it throws anything other than
                // HttpRequestException, the generic catch ends the loop with a null token.
                gt.ThrowTimeoutException();
                token = await _authProxyClient!.Login(new()
                {
                    Login = "backEnd",
                    Password = PlatformDrasazoEnvironment.Instance.WebBackEndsAuthPW,
                });                
                // Big messages are uploaded with the same token.
                _httpClient.DefaultRequestHeaders.Authorization = token == null ? null : new("Bearer", token);
            }
            catch (HttpRequestException ex)
            {
                _logger.Error("HttpRequestException on trying to get JWT, retrying...");
                // Waits for the next interval from gt before trying again.
                await Task.Delay(gt.Next());
                continue;
            }
            catch (Exception ex)
            {
                _logger.Error("Trying get JWT, ex: " + ex.ToString());
                // Failures other than HTTP errors are not retried.
                token = null!;
                break;
            }
            // A successful login leaves the loop.
            break;
        }
        return token;
    }
    
    /// <summary>
    /// Builds and starts the hub connection, then tells the hub which plugin this connection
    /// serves.
    /// </summary>
    public async Task Connect()
    {
        var proxy = new WebProxy();
        // Over HTTPS the token comes through AccessTokenProvider, so the client library can call
        // GetToken again on each connect or automatic reconnect.
        if (_uri.Scheme == Uri.UriSchemeHttps)
        {
            _hubConnection = new HubConnectionBuilder()
                .WithUrl(_uri, o =>
                {
                    o.Proxy = proxy;
                    o.AccessTokenProvider = GetToken;
                })
                .AddMessagePackProtocol()
                .WithAutomaticReconnect()
                .Build();
        }
        else
        {
            // Otherwise one token is fetched now and put in the query string, and reconnects reuse
            // that fixed URL.
            var token = await GetToken();
            _hubConnection = new HubConnectionBuilder()
                .WithUrl($"{_uri}?access_token={token}", o =>
                {
                    o.Proxy = proxy;
                })
                .AddMessagePackProtocol()
                .WithAutomaticReconnect()
                .Build();
        }

        // Handlers are attached before StartAsync so that messages arriving right after the start
        // are not missed.
        _hubConnection.On<CallMethodHubMsg>(GlobalHubConstants.HubMethods.RECEIVE_MSG_FROM_FRONTEND, OnReceiveMsgFromFE);
        _hubConnection.On<string, string, FEClientConnectionState>(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_FE_CONNECTION_STATE, OnReceiveFEConnectionState);
        _hubConnection.On<int, Guid>(GlobalHubConstants.HubMethods.RECEIVE_CANCEL_FROM_FRONTEND, OnReceiveCancel);
        await _hubConnection.StartAsync();
        
        await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.REGISTER_BACK_END_CLIENT, _pluginGUID);
    }


    /// <summary>
    /// Eight handler shapes: sync or async, with or without a typed request, with or without a
    /// response. The token is null unless the front end asked for cancellation.
    /// </summary>
    public delegate TResponse SyncFuncNReq<TResponse>(BEHubContext context, CancellationToken? token);
    public delegate TResponse SyncFunc<in TRequest, TResponse>(BEHubContext context, TRequest request, CancellationToken? token);
    public delegate void SyncActionNReq(BEHubContext context, CancellationToken? token);
    public delegate void SyncAction<in TRequest>(BEHubContext context, TRequest request, CancellationToken? token);
    
    public delegate Task<TResponse> AsyncFuncNReq<TResponse>(BEHubContext context, CancellationToken? token);
    public delegate Task<TResponse> AsyncFunc<in TRequest, TResponse>(BEHubContext context, TRequest request, CancellationToken? token);
    public delegate Task AsyncActionNReq(BEHubContext context, CancellationToken? token);
    public delegate Task AsyncAction<in TRequest>(BEHubContext context, TRequest request, CancellationToken? token);
    
    
    /// <summary>
    /// The arguments are passed straight through from the hub's connection-state message.
    /// </summary>
    public delegate void FEConnectionStateChangedDelegate(string feConnectionId, string userId, FEClientConnectionState newConnectionState);
    
    
    /// <summary>
    /// Each overload wraps its delegate in a MethodCallHandler whose type arguments fill a missing
    /// request or response with object, so the type switch in InvokeAsync can match it.
    /// </summary>
    public void CreateMethod<TRequest, TResponse>(MethodsEnumType method, SyncFunc<TRequest, TResponse> handler)
    {
        _methodHandlers[method] = new MethodCallHandler<TRequest, TResponse>(handler);
    }
    
    public void CreateAsyncMethod<TRequest, TResponse>(MethodsEnumType method, AsyncFunc<TRequest, TResponse> handler)
    {
        _methodHandlers[method] = new MethodCallHandler<TRequest, TResponse>(handler);
    }
    
    public void CreateMethod<TRequest>(MethodsEnumType method, SyncAction<TRequest> handler)
    {
        _methodHandlers[method] = new MethodCallHandler<TRequest, object>(handler);
    }
    
    public void CreateAsyncMethod<TRequest>(MethodsEnumType method, AsyncAction<TRequest> handler)
    {
        _methodHandlers[method] = new MethodCallHandler<TRequest, object?>(handler);
    }
    
    public void CreateMethod<TResponse>(MethodsEnumType method, SyncFuncNReq<TResponse> handler)
    {
        _methodHandlers[method] = new MethodCallHandler<object, TResponse>(handler);
    }
    
    public void CreateAsyncMethod<TResponse>(MethodsEnumType method, AsyncFuncNReq<TResponse> handler)
    {
        _methodHandlers[method] = new MethodCallHandler<object, TResponse>(handler);
    }
    
    public void CreateMethod(MethodsEnumType method, SyncActionNReq handler)
    {
        _methodHandlers[method] = new MethodCallHandler<object, object>(handler);
    }
    
    public void CreateAsyncMethod(MethodsEnumType method, AsyncActionNReq handler)
    {
        _methodHandlers[method] = new MethodCallHandler<object, object>(handler);
    }

    /// <summary>
    /// Handles one front-end call: it resolves the handler, downloads a big request if one is
    /// flagged, invokes the handler, and sends the same msg object back carrying either the result
    /// or the exception.
    /// </summary>
    public async Task OnReceiveMsgFromFE(CallMethodHubMsg msg)
    {
        _logger.Debug($"[Authorized] (OnReceiveMsgFromFE)Method - {msg.MethodEnum}");
        // Any integer converts, even one with no named member, so unknown values fail at the
        // lookup below.
        var methodEnum = (MethodsEnumType)Enum.ToObject(typeof(MethodsEnumType), msg.MethodEnum);
        if (!_methodHandlers.TryGetValue(methodEnum, out var handler))
        {
            _logger.Error($"EXCEPTION! (OnReceiveMsgFromFE)Method. There is no such registered method: {methodEnum}");
            // The error travels in the reply instead of being thrown, so the front end still gets
            // a response for its session.
            msg.Exception = new HubExceptionMsg($"There is no such registered method: {methodEnum}");
            await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.SEND_TO_FRONTEND, msg);
            return;
        }
        
        // A token source exists only when the front end asked for cancellation; otherwise handlers
        // receive a null token.
        CancellationTokenSource? cts = msg.UseCancalationToken ? new CancellationTokenSource() : null;

        try
        {
            // A big request is downloaded by session id and replaces the inline payload before
            // dispatch.
            if (msg.IsBigMsg)
                msg.MPObject = await _globalHubRestProxyClient!.GetBigMsg(msg.SessionID);

            // The session id also keys the cancellation source, so a later cancel message for this
            // session reaches this call.
            var resultObj = await handler.InvokeAsync(new (msg.FEConnectionID, msg.UserId), msg.MPObject, cts, msg.SessionID);
            // A null result, including the one from void handlers, leaves the reply payload null.
            msg.MPObject = resultObj is not null ? MessagePack.MessagePackSerializer.Serialize<object>(resultObj) : null;
        }
        catch (Exception ex)
        {
            Console.WriteLine(handler.ToString());
            // Failures from the download, the handler or serialization go into the reply instead
            // of propagating.
            msg.Exception = new(ex);
        }
        
        // Worked for the reply: a 25000-byte result is flagged big, while a null payload gives
        // null >= 20000, which is false.
        msg.IsBigMsg = msg.MPObject?.Length >= MAX_MSG_SIZE;
        
        if (msg.IsBigMsg)
        {
            try
            {
                // The payload is removed from the hub message and uploaded under the session id
                // for the front end to fetch.
                var bigBytes = msg.MPObject!;
                msg.MPObject = null;
                await _globalHubRestProxyClient!.UploadBigMsg(msg.SessionID, bigBytes);
            }
            catch (Exception ex)
            {
                // If the upload fails, the reply is still sent, flagged big with no payload and
                // carrying the exception.
                msg.Exception = new(ex);
            }
        }
        await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.SEND_TO_FRONTEND, msg);
    }

    /// <summary>
    /// Unknown methods or sessions are ignored. Cancel removes the session's source, so a second
    /// cancel does nothing.
    /// </summary>
    private void OnReceiveCancel(int methodNum, Guid sessionId)
    {
        var methodEnum = (MethodsEnumType)Enum.ToObject(typeof(MethodsEnumType), methodNum);
        if (_methodHandlers.TryGetValue(methodEnum, out var handler))
        {
            handler.Cancel(sessionId);
        }
    }

    private void OnReceiveFEConnectionState(string connectionId, string userId, FEClientConnectionState newState) => OnFEClientConnectionChanged?.Invoke(connectionId, userId, newState);
    
    
    /// <summary>
    /// These overloads differ only in which of user id and connection id is filled; the unused ones
    /// are string.Empty.
    /// </summary>
    public async Task SendToTopicAsync<T>(TopicsEnumType topic, T? obj) => await SendToTopicAsync(topic, obj, string.Empty, string.Empty);
    public async Task SendToTopicByUserIDAsync<T>(TopicsEnumType topic, T? obj, string userId) => await SendToTopicAsync(topic, obj, userId, string.Empty);
    public async Task SendToTopicByConnIDAsync<T>(TopicsEnumType topic, T? obj, string connectionId) => await SendToTopicAsync(topic, obj, string.Empty, connectionId);
    
    /// <summary>
    /// The overloads without an object send an empty body.
    /// </summary>
    public async Task SendToTopicAsync(TopicsEnumType topic) => await SendToTopicAsync<object>(topic, null, string.Empty, string.Empty);
    public async Task SendToTopicByUserIDAsync(TopicsEnumType topic, string userId) => await SendToTopicAsync<object>(topic, null, userId, string.Empty);
    public async Task SendToTopicByConnIDAsync(TopicsEnumType topic, string connectionId) => await SendToTopicAsync<object>(topic, null, string.Empty, connectionId);
    
    /// <summary>
    /// Sends a topic message through the hub, diverting payloads of 20000 bytes or more to a REST
    /// upload under a new session id.
    /// </summary>
    private async Task SendToTopicAsync<T>(TopicsEnumType topic, T? obj, string userId, string connectionId)
    {        
        // Throws before any serialization or upload if Connect has not run.
        CheckHubConnectionAndThrowException();
        // The topic goes out as its integer value, so renumbering enum members changes what is
        // sent.
        var topicEnumInt = Convert.ToInt32(topic);
        // A null object becomes an empty array rather than null, so the length check below always
        // has an array to read.
        byte[]? mpObj = obj is not null ? MessagePackSerializer.Serialize(obj) : [];

        var isBigMessage = false;
        Guid? sessionId = null;
        if (mpObj.Length >= MAX_MSG_SIZE)
        {
            // Each big message gets its own session id, which is sent with the hub message so the
            // receiver can locate the uploaded body.
            sessionId = Guid.NewGuid();
            await _globalHubRestProxyClient!.UploadBigMsg(sessionId.Value, mpObj);
            mpObj = null;
            isBigMessage = true;
        }

        await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.SEND_TO_TOPIC, _pluginGUID, topicEnumInt, mpObj, userId, connectionId, sessionId, isBigMessage);
    }
    
    /// <summary>
    /// CallerMemberName puts the calling method's name into the error text.
    /// </summary>
    private void CheckHubConnectionAndThrowException([System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
    {
        if (_hubConnection == null)
            throw new Exception($"Should connect before call {methodName}");
    }

    /// <summary>
    /// A non-generic base, so handlers with different request and response types can share one
    /// dictionary.
    /// </summary>
    private abstract class MethodCallHandler
    {
        public abstract Task<object?> InvokeAsync(BEHubContext context, byte[] data, CancellationTokenSource? cts, Guid sessionId);
        public abstract void Cancel(Guid sessionId);
    }
    
    private class MethodCallHandler<TRequest, TResponse> : MethodCallHandler
    {
        private readonly Delegate _handler;
        /// <summary>
        /// Live cancellation sources for calls to this one method, keyed by session id.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, CancellationTokenSource> _ctsMap = new ConcurrentDictionary<Guid, CancellationTokenSource>();

        public MethodCallHandler(Delegate handler)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        /// <summary>
        /// Registers cts under the session, deserializes the request and dispatches on the concrete
        /// delegate type. The finally removes the entry whether the handler returns or throws.
        /// </summary>
        public override async Task<object?> InvokeAsync(BEHubContext context, byte[] data, CancellationTokenSource? cts, Guid sessionId)
        {
            try
            {
                // TryAdd keeps the earlier source if the same session id is already active.
                if (cts != null) 
                    _ctsMap.TryAdd(sessionId, cts);

                var request = Deserialize(data);

                // Each case tests a different delegate type; a delegate that matches none of them
                // throws.
                switch (_handler)
                {
                    // Function results are returned as object for serialization. The action shapes
                    // return null, so no payload goes back.
                    case SyncFunc<TRequest, TResponse> handler:
                        return handler(context, request, cts?.Token);
                    case AsyncFunc<TRequest, TResponse> handler:
                        return await handler(context, request, cts?.Token);
                    case SyncAction<TRequest> handler:
                        handler(context, request, cts?.Token);
                        return null;
                    case AsyncAction<TRequest> handler:
                        await handler(context, request, cts?.Token);
                        return null;
                    
                    // Shapes without a request ignore the deserialized value.
                    case SyncFuncNReq<TResponse> handler:
                        return handler(context, cts?.Token);
                    case AsyncFuncNReq<TResponse> handler:
                        return await handler(context, cts?.Token);
                    case SyncActionNReq handler:
                        handler(context, cts?.Token);
                        return null;
                    case AsyncActionNReq handler:
                        await handler(context, cts?.Token);
                        return null;
                    
                    default:
                        throw new InvalidOperationException("Unsupported handler type");
                }
            }
            finally
            {
                // Also runs when Cancel has already removed the entry; TryRemove then does
                // nothing.
                _ctsMap.TryRemove(sessionId, out _);
            }
        }

        /// <summary>
        /// The source is removed before it is cancelled, so a cancel arriving after completion
        /// finds nothing.
        /// </summary>
        public override void Cancel(Guid sessionId)
        {
            if (_ctsMap.TryRemove(sessionId, out var cts))
            {
                cts.Cancel();
            }
        }
        
        /// <summary>
        /// Null or empty data gives default(TRequest), such as null for reference types or 0 for
        /// int, without calling MessagePack.
        /// </summary>
        private TRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                return default;

            try
            {
                return MessagePack.MessagePackSerializer.Deserialize<TRequest>(data);
            }
            catch (Exception e)
            {
                // The reply carries an InvalidOperationException with the MessagePack error as its
                // inner exception.
                throw new InvalidOperationException($"Ошибка десериализации данных", e);
            }
        }
    }
    
    /// <summary>
    /// Each resource is null-checked because Connect may never have run.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_hubConnection != null)
            await _hubConnection.DisposeAsync();

        if (_globalHubRestProxyClient != null)
            _globalHubRestProxyClient.Dispose();

        if (_authProxyClient != null)
            _authProxyClient.Dispose();
    }
}
