/*
 * Shows two overlays: one for lost or failed server connections, and one that locks an idle user
 * behind a relogin form. OnInitializedAsync loads translations, creates the API proxy clients,
 * reads the idle delay and subscribes to system, server and authentication events. Authenticate
 * starts a one-second timer and a browser pointer listener that calls back into OnPointerMove.
 * AfkTimerElapsed compares the last pointer time against the delay and drives the Login component.
 * The "afk" session key marks a locked session, so a reload while locked ends in ClearToken.
 */
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Services;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;

namespace TordeTra.Shell.Client.Shared;

public class SystemWatcher : ComponentBase
{
	[Inject]
	private ICacheLocalesService CacheTR { get; set; }
	[Inject]
	private ISnackbar Snackbar { get; set; }
	[Inject]
	private ISystemService SystemService { get; set; }
	[Inject]
	private NavigationManager NavigationManager { get; set; }
	[Inject]
	private ILoggerFactory LoggerFactory { get; set; }
	[Inject]
	private ISessionStorageService SessionStorage { get; set; }
	[Inject]
	private AuthenticationStateProvider AuthStateProvider { get; set; }
	[Inject]
	private IHttpClientFactory HttpClientFactory { get; set; }
	[Inject]
	private IJSRuntime JSRuntime { get; set; }

	/// <summary>
	/// Starts as an empty LocalesService so any render before the cached translations load still
	/// has an indexer to call.
	/// </summary>
	private ILocalesService TR = new LocalesService();

	/// <summary>
	/// Keeps a second run of OnInitializedAsync from subscribing the event handlers again.
	/// </summary>
	private bool _init;

	/// <summary>
	/// Null means the connection dropped and a reconnect is running, false means it failed, and
	/// true means it is connected; BuildServerStateContent branches on these three values.
	/// </summary>
	private bool? _serverState;
	private bool _showServerDisconnected;

	/* Afk Logout */
	private bool _showReloginDialog;
	/// <summary>
	/// Both proxy clients are built in OnInitializedAsync over the same "API" HttpClient.
	/// </summary>
	private AuthProxyClient? _authClient;
	private SystemInfoProxyClient<SystemWatcher>? _systemInfoClient;
	/// <summary>
	/// Filled by the reference capture in BuildRenderTree, so it stays null until the relogin
	/// overlay content has rendered.
	/// </summary>
	private Login? _login;
	/// <summary>
	/// Only set when the "userid" claim parses as a Guid; without it the idle check never locks.
	/// </summary>
	private Guid? _userId;

	private bool _observeAfk;
	private DateTime _lastMouseMove; // Zeitpunkt der letzten Mausbewegung
	private Timer? _afkTimer;
	/// <summary>
	/// Minutes of pointer inactivity before locking; a value of zero or less turns idle observation
	/// off.
	/// </summary>
	private int _afkDelay;

	/// <summary>
	/// Passed as the StartIcon of the reload button.
	/// </summary>
	private const string RefreshIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.65 6.35C16.2 4.9 14.21 4 12 4c-4.42 0-7.99 3.58-7.99 8s3.57 8 7.99 8c3.73 0 6.84-2.55 7.73-6h-2.08c-.82 2.33-3.04 4-5.65 4-3.31 0-6-2.69-6-6s2.69-6 6-6c1.66 0 3.14.69 4.22 1.78L13 11h7V4l-2.35 2.35z\"/>";

	/// <summary>
	/// Sequence numbers are fixed per source position so render diffing can match frames; 8 to 45
	/// are used by the server-state content, so the second overlay continues at 46.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.AddMarkupContent(0, "<style>\n\t.relogin > .mud-overlay-content {\n\twidth: 100%;\n\t}\n</style>\n\n");

		builder.OpenComponent<MudOverlay>(1);
		builder.AddComponentParameter(2, "DarkBackground", true);
		builder.AddComponentParameter(3, "Absolute", true);
		builder.AddComponentParameter(4, "ZIndex", 2000);
		builder.AddComponentParameter(5, "Visible", _showServerDisconnected);
		builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { _showServerDisconnected = value; }));
		builder.AddAttribute(7, "ChildContent", (RenderFragment)(paper =>
		{
			paper.OpenComponent<MudPaper>(8);
			paper.AddComponentParameter(9, "Class", "pa-4");
			paper.AddAttribute(10, "ChildContent", (RenderFragment)BuildServerStateContent);
			paper.CloseComponent();
		}));
		builder.CloseComponent();

		builder.AddMarkupContent(46, "\n");

		builder.OpenComponent<MudOverlay>(47);
		builder.AddComponentParameter(48, "Class", "relogin mud-full-width");
		builder.AddComponentParameter(49, "DarkBackground", true);
		builder.AddComponentParameter(50, "ZIndex", 1500);
		builder.AddComponentParameter(51, "Visible", _showReloginDialog);
		builder.AddComponentParameter(52, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { _showReloginDialog = value; }));
		builder.AddAttribute(53, "ChildContent", (RenderFragment)(overlay =>
		{
			overlay.OpenComponent<Login>(54);
			overlay.AddComponentParameter(55, "ReloginMode", true);
			overlay.AddComponentReferenceCapture(56, value => { _login = (Login)value; });
			overlay.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Renders nothing when the server is connected, a spinner with a reconnect message while the
	/// state is null, and a message with a reload button when it is false.
	/// </summary>
	private void BuildServerStateContent(RenderTreeBuilder builder)
	{
		if (!_serverState.HasValue)
		{
			builder.OpenComponent<MudStack>(11);
			builder.AddComponentParameter(12, "AlignItems", (AlignItems?)AlignItems.Center);
			builder.AddComponentParameter(13, "Justify", (Justify?)Justify.Center);
			builder.AddAttribute(14, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudProgressCircular>(15);
				stack.AddComponentParameter(16, "Indeterminate", true);
				stack.AddComponentParameter(17, "Color", Color.Primary);
				stack.CloseComponent();
				stack.AddMarkupContent(18, "\n\t\t\t\t");
				stack.OpenComponent<MudStack>(19);
				stack.AddComponentParameter(20, "AlignItems", (AlignItems?)AlignItems.Center);
				stack.AddComponentParameter(21, "Justify", (Justify?)Justify.Center);
				stack.AddComponentParameter(22, "Spacing", 0);
				stack.AddAttribute(23, "ChildContent", (RenderFragment)(texts =>
				{
					texts.OpenComponent<MudText>(24);
					texts.AddAttribute(25, "ChildContent", (RenderFragment)(text => text.AddContent(26, TR["Disconnected from server"])));
					texts.CloseComponent();
					texts.AddMarkupContent(27, "\n\t\t\t\t\t");
					texts.OpenComponent<MudText>(28);
					texts.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, TR["Trying to reconnect to server..."])));
					texts.CloseComponent();
				}));
				stack.CloseComponent();
			}));
			builder.CloseComponent();
			return;
		}

		if (_serverState == false)
		{
			builder.OpenComponent<MudStack>(31);
			builder.AddComponentParameter(32, "AlignItems", (AlignItems?)AlignItems.Center);
			builder.AddComponentParameter(33, "Justify", (Justify?)Justify.Center);
			builder.AddAttribute(34, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudText>(35);
				stack.AddAttribute(36, "ChildContent", (RenderFragment)(text => text.AddContent(37, TR["Disconnected from server"])));
				stack.CloseComponent();
				stack.AddMarkupContent(38, "\n\t\t\t\t");
				stack.OpenComponent<MudButton>(39);
				stack.AddComponentParameter(40, "Variant", Variant.Filled);
				stack.AddComponentParameter(41, "Color", Color.Primary);
				stack.AddComponentParameter(42, "StartIcon", RefreshIcon);
				stack.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReloadPage));
				stack.AddAttribute(44, "ChildContent", (RenderFragment)(text => text.AddContent(45, TR["Reload page"])));
				stack.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}

	protected override async Task OnInitializedAsync()
	{
		// Translations are loaded on every initialization, before the _init guard, and a re-render
		// follows so the texts update.
		TR = await CacheTR.GetLocalizationForFileAsync("web/tordetra.tr");
		await InvokeAsync(StateHasChanged);
		if (_init) return;

		// An "afk" key left in session storage means the page was reloaded while the relogin lock
		// was shown, so the token is cleared and the app reloads at its root.
		if (await SessionStorage.ContainKeyAsync("afk"))
			await ClearToken(true);

		var client = HttpClientFactory.CreateClient("API");
		_authClient = new AuthProxyClient(client);
		_systemInfoClient = new SystemInfoProxyClient<SystemWatcher>(client, LoggerFactory.CreateLogger<SystemWatcher>());

		_afkDelay = await _systemInfoClient.GetAfkDelay();
		// The trigger depends on whether a user is already known: if the current state has a
		// "userid" claim, observation starts now, otherwise it starts when the authentication
		// state changes.
		if (_afkDelay > 0)
		{
			var authState = await AuthStateProvider.GetAuthenticationStateAsync();
			if (authState is not null && authState.User.Claims.FirstOrDefault(x => x.Type == "userid") is not null)
				await Authenticate(authState);
			else
				AuthStateProvider.AuthenticationStateChanged += async authStateTask =>
				{
					var authState = await authStateTask;
					if (authState is not null)
						await Authenticate(authState);
				};
		}

		SystemService.OnSystemStateChanged += systemState =>
		{
			if (systemState)
				Snackbar.Add(TR["System has started"], Severity.Success);
			else
				Snackbar.Add(TR["System stoped!"], Severity.Warning);
		};

		if (!await SystemService.GetSystemState())
			Snackbar.Add(TR["System doesn't run!"], Severity.Warning);

		// The handler may run outside the render context, so the re-render goes through
		// InvokeAsync.
		SystemService.OnServerStateChanged += async serverState =>
		{
			if (!serverState.HasValue || serverState == false)
			{
				_showServerDisconnected = true;
				// A failed connection also drops the stored token without reloading; a null state
				// only shows the reconnect overlay.
				if (serverState == false)
					await ClearToken(false);
			}
			else if (serverState.GetValueOrDefault())
			{
				Snackbar.Add(TR["Connected to server"], Severity.Success);
				_showServerDisconnected = false;
			}
			_serverState = serverState;
			await InvokeAsync(StateHasChanged);
		};
		_init = true;
	}

	protected void ReloadPage() =>
		NavigationManager.NavigateTo(NavigationManager.Uri, true);

	private async Task ClearToken(bool reload)
	{
		// Errors from the logout event are ignored so that the token and "afk" key are still
		// removed.
		try { await SystemService.SendLogoutEvent(); }
		catch (Exception) { }
		await SessionStorage.RemoveItemAsync("accessToken");
		if (await SessionStorage.ContainKeyAsync("afk"))
			await SessionStorage.RemoveItemAsync("afk");
		if (reload)
		{
			await AuthStateProvider.GetAuthenticationStateAsync();
			// forceLoad makes this a full browser reload rather than in-app navigation.
			NavigationManager.NavigateTo("./", true);
		}
	}

	/* Afk Relogin */

	private async Task Authenticate(AuthenticationState authState)
	{
		if (!_observeAfk)
		{
			// Registers the JavaScript pointer listener only once per component; the
			// DotNetObjectReference lets the script call OnPointerMove.
			await JSRuntime.InvokeVoidAsync("OnPointerMoveEvent.Register", new object[] { DotNetObjectReference.Create(this), "app" });
			_observeAfk = true;
			// Resets the idle clock so a user who just logged in starts with a full delay.
			_lastMouseMove = DateTime.Now;
		}

		var userIdClaim = authState.User.Claims.Where(x => x.Type == "userid").FirstOrDefault();
		// Operators carry their Drasazo user Guid; the admin's id is a number, and relogin is by
		// Guid only, so an admin is not locked.
		if (userIdClaim is not null && Guid.TryParse(userIdClaim.Value, out Guid userId))
		{
			_userId = userId;
		}

		// Authenticate can run again on later authentication changes, so the old timer is stopped
		// and disposed before a new one replaces it.
		if (_afkTimer != null)
		{
			_afkTimer.Change(Timeout.Infinite, Timeout.Infinite);
			_afkTimer.Dispose();
		}
		// Ticks start at once and repeat every 1000 ms on a timer thread.
		_afkTimer = new Timer(AfkTimerElapsed, null, 0, 1000);
	}

	[JSInvokable]
	public void OnPointerMove(float clientX, float clientY)
		=> _lastMouseMove = DateTime.Now;

	/// <summary>
	/// Example: with _afkDelay 15, the lock starts at the first tick more than 15 minutes after the
	/// last pointer move, and only if a Guid user id is known.
	/// </summary>
	private async void AfkTimerElapsed(object? s)
	{
		if (DateTime.Now - _lastMouseMove > TimeSpan.FromMinutes(_afkDelay) && _userId.HasValue)
		{
			_showReloginDialog = true;
			await InvokeAsync(StateHasChanged);

			// If the Login reference is not captured yet, nothing else happens on this tick, and
			// the next tick tries again because the timer keeps running.
			if (_login != null)
			{
				await _login.SetReloginUser(_userId.Value);
				// Stores the lock time so a page reload during the lock is detected in
				// OnInitializedAsync.
				await SessionStorage.SetItemAsStringAsync("afk", DateTime.Now.ToString());
				_afkTimer?.Change(Timeout.Infinite, Timeout.Infinite);
				_login.OnLoginSuccess += async () =>
				{
					// After a successful relogin, ticks resume at once, the overlay is hidden and
					// the idle clock restarts from now.
					_afkTimer?.Change(0, 1000);
					_showReloginDialog = false;
					await InvokeAsync(StateHasChanged);
					_lastMouseMove = DateTime.Now;
				};
			}
		}
	}

	/// <summary>
	/// Removes the "app" pointer listener only if Authenticate registered one.
	/// </summary>
	public ValueTask DisposeAsync()
	{
		if (_observeAfk)
			return JSRuntime.InvokeVoidAsync("OnPointerMoveEvent.Remove", "app");
		return ValueTask.CompletedTask;
	}
}
