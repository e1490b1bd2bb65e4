/*
 * Keeps the API HttpClient's bearer header in step with the access token held in session storage,
 * and tracks the current user id from authentication state. It also passes hub connection events
 * and system-state changes on to subscribers. The constructor starts the hub connection and the
 * first header load on background tasks, and subscribes a logout call to the browser's
 * before-unload event. JavaScript calls OnBeforeUnload, which runs the registered handlers and
 * reports whether any of them asked to cancel.
 */
using TordeTra.Shared;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Services;
using System.Net.Http.Headers;
using System.Security.Claims;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;

namespace TordeTra.Shell.Client.Services;

public class SystemService : ISystemService
{
    protected HttpClient _httpClient;
    private IUriGetter _uriGetter;
    private ISessionStorageService _sessionStorage;
    private AuthProxyClient _authClient;
    private UniversalHubClient _uniClient;
    private readonly IJSRuntime _jsRuntime;
    private EventHandler<BeforeUnloadArgs> beforeUnloadHandler;

    public event Action<bool> OnSystemStateChanged;
    public event Action<object> OnAuthStateChanged;
    public event Action<bool?> OnServerStateChanged;
    /// <summary>
    /// The JS listener is attached when the first handler is added and detached when the last one
    /// is removed. The browser therefore holds one registration no matter how many subscribers
    /// there are.
    /// </summary>
    public event EventHandler<BeforeUnloadArgs> BeforeUnloadHandler
    {
        add
        {
            if (beforeUnloadHandler == null)
            {
                _jsRuntime.InvokeVoidAsync("BeforeUnloadInterop.addEventListener", DotNetObjectReference.Create(this));
            }

            beforeUnloadHandler += value;
        }
        remove
        {
            beforeUnloadHandler -= value;
            if (beforeUnloadHandler == null)
            {
                _jsRuntime.InvokeVoidAsync("BeforeUnloadInterop.removeEventListener");
            }
        }
    }

    public SystemService(IHttpClientFactory clientFactory, ISessionStorageService sessionStorage, IUriGetter uriGetter, IJSRuntime jsRuntime)
    {
        _httpClient = clientFactory.CreateClient("API");
        _uriGetter = uriGetter;
        _authClient = new AuthProxyClient(_httpClient);
        _sessionStorage = sessionStorage;
        _jsRuntime = jsRuntime;

        _uniClient = new UniversalHubClient(_uriGetter);
        // The system-state relay is hooked up only after Connect has finished on the background
        // task.
        Task.Run(async () =>
        {
            await _uniClient.Connect();
            _uniClient.OnSystemStateChangedFromHub += b => OnSystemStateChanged?.Invoke(b);
        });
        // Hub lifecycle events become a three-state value: false when disconnected, null while
        // reconnecting and true once reconnected.
        _uniClient.OnDisconnected += ex =>
        {
            OnServerStateChanged?.Invoke(false);
        };
        _uniClient.OnReconnecting += ex =>
        {
            OnServerStateChanged?.Invoke(null);
        };
        _uniClient.OnReconnected += str =>
        {
            OnServerStateChanged?.Invoke(true);
        };


        Task.Run(ApplyAuthHeader);
        // This subscription goes through the event's add accessor, which registers the JS
        // before-unload listener, so a logout event is sent when the page unloads.
        BeforeUnloadHandler += async (_, _) => { await SendLogoutEvent(); };
    }

    public string? UserId { get; private set; }
    private AuthenticationState _lastAuthState;
    /// <summary>
    /// Acts only when the authenticated flag changes, for example from anonymous to signed in. A
    /// new state with the same flag does not raise the event, update UserId or refresh the header.
    /// UserId comes from the "userid" claim and is null when signed out or when that claim is
    /// absent.
    /// </summary>
    public async void NotifyAuthChanged(object authState)
    {
        var previouslyAuthenticated = _lastAuthState != null && _lastAuthState.User.Identity is
        {
            IsAuthenticated: true
        };
        var authStateCasted = (AuthenticationState)authState;
        var nowAuthenticated = authStateCasted.User.Identity is
        {
            IsAuthenticated: true
        };

        if (previouslyAuthenticated != nowAuthenticated)
        {
            OnAuthStateChanged?.Invoke(authState);
            _lastAuthState = (AuthenticationState)authState;
            if (_lastAuthState.User.Identity is
                {
                    IsAuthenticated: true
                })
            {
                var useridClaim = _lastAuthState.User.Claims.Where(x => x.Type == "userid").FirstOrDefault();
                if (useridClaim != null)
                {
                    UserId = useridClaim.Value;
                }
                else
                {
                    UserId = null;
                }
            }
            else
            {
                UserId = null;
            }
            await ApplyAuthHeader();
        }
    }

    public async Task ApplyAuthHeader()
    {
        var accessToken = await _sessionStorage.GetItemAsStringAsync("accessToken");
        // Quotes are stripped, so a value stored as "\"abc\"" becomes "Bearer abc". A missing or
        // empty token removes the Authorization header.
        _httpClient.DefaultRequestHeaders.Authorization = string.IsNullOrEmpty(accessToken)
            ? null
            : new AuthenticationHeaderValue("Bearer", accessToken.Replace("\"", ""));
    }

    public async Task<bool> GetSystemState()
    {
        try
        {
            // A null reply and any exception both report false.
            return await _authClient.GetSystemState() ?? false;
        }
        catch
        {

        }
        return false;
    }

    #region IISystemService

    public string GetUserId()
    {
        return UserId;
    }

    public string GetClientVersion()
    {
        return GetType().Assembly.GetName().Version?.ToString() ?? "unknown";
    }

    public async Task SendLogoutEvent()
    {
        await _authClient.SendLogoutEvent();
    }


    public string GetBuildDate()
    {
        return "";
    }

    #endregion

    #region IJSObjectFromRefImplementation

    [JSInvokable]
    public DotNetObjectReference<BeforeUnloadArgs>? OnBeforeUnload(object e)
    {
        var o = new BeforeUnloadArgs();
        beforeUnloadHandler?.Invoke(this, o);
        // Returns a reference to the args only when a handler set CancelRequested, and null
        // otherwise.
        return o.CancelRequested ? DotNetObjectReference.Create(o) : null;
    }


    #endregion
}
