/*
 * Tests drive the Blazor client's components with bUnit against in-memory services: an HTTP
 * handler that answers by request path and records each request, a dictionary-backed session
 * storage, and a system service that raises its auth event only when sign-in flips. The
 * constructor registers these services and sets default answers for the ban check and the
 * user-name list. Each test adds its own routes, renders a component tree, works its inputs, then
 * waits for assertions on markup, stored session items, recorded requests or the navigation URI.
 * Jwt builds the access tokens the tests seed or serve, with an expiry one hour ahead.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MudBlazor;
using MudBlazor.Services;
using TordeTra.Client.Providers;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Services;
using TordeTra.Shared.Tools.RSA;
using TordeTra.Shell.Client.Services;
using TordeTra.Shell.Client.Shared;
using Xunit;

namespace Client.Tests;

/// <summary>The server's answers, by path, from a fake handler.</summary>
class FakeServer : HttpMessageHandler
{
	/// <summary>
	/// Keys are paths without the leading slash. A later Answer on the same path replaces the
	/// earlier one, as the operator test does for the constructor's empty user list.
	/// </summary>
	public Dictionary<string, Func<HttpRequestMessage, HttpResponseMessage>> Routes = new();
	/// <summary>
	/// Requests are kept in arrival order, so tests can pick the latest one for a path with Last.
	/// </summary>
	public List<(string Path, string Body)> Requests = new();

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
	{
		var path = request.RequestUri!.AbsolutePath.TrimStart('/');
		// A request with no content is recorded with an empty body.
		Requests.Add((path, request.Content == null ? "" : await request.Content.ReadAsStringAsync(ct)));
		return Routes.TryGetValue(path, out var answer) ? answer(request) : new HttpResponseMessage(HttpStatusCode.NotFound);
	}

	/// <summary>
	/// A new response is built on every call, so each request gets its own message. The status
	/// defaults to OK.
	/// </summary>
	public void Answer(string path, string body, HttpStatusCode code = HttpStatusCode.OK) =>
		Routes[path] = _ => new HttpResponseMessage(code) { Content = new StringContent(body) };
}

class MemorySessionStorage : ISessionStorageService
{
	public Dictionary<string, string> Items = new();
	public ValueTask<bool> ContainKeyAsync(string key) => ValueTask.FromResult(Items.ContainsKey(key));
	/// <summary>
	/// A missing key yields null rather than throwing.
	/// </summary>
	public ValueTask<string> GetItemAsStringAsync(string key) => ValueTask.FromResult(Items.GetValueOrDefault(key));
	public ValueTask SetItemAsStringAsync(string key, string data) { Items[key] = data; return ValueTask.CompletedTask; }
	/// <summary>
	/// The value is JSON-serialized, so the string abc is stored with its quotes, while
	/// SetItemAsStringAsync keeps the raw text.
	/// </summary>
	public ValueTask SetItemAsync<T>(string key, T data) => SetItemAsStringAsync(key, JsonSerializer.Serialize(data));
	public ValueTask RemoveItemAsync(string key) { Items.Remove(key); return ValueTask.CompletedTask; }
}

/// <summary>Stands for the hub-backed SystemService: raises the auth event only when the sign-in flips.</summary>
class FakeSystemService : ISystemService
{
	public event Action<bool> OnSystemStateChanged;
	public event Action<object> OnAuthStateChanged;
	public event Action<bool?> OnServerStateChanged;
	public event EventHandler<BeforeUnloadArgs> BeforeUnloadHandler;
	/// <summary>
	/// Starts false, so a first notice that is not authenticated raises nothing and the first
	/// authenticated one raises the event.
	/// </summary>
	bool _signedIn;
	public Task<bool> GetSystemState() => Task.FromResult(true);
	public void NotifyAuthChanged(object authState)
	{
		// A null identity counts as signed out.
		var now = ((AuthenticationState)authState).User.Identity?.IsAuthenticated ?? false;
		if (now == _signedIn) return;
		_signedIn = now;
		OnAuthStateChanged?.Invoke(authState);
	}
	/// <summary>
	/// Lets a test raise a server-state change directly; false is used for a lost connection.
	/// </summary>
	public void ServerState(bool? state) => OnServerStateChanged?.Invoke(state);
	public string GetUserId() => null;
	public string GetClientVersion() => "";
	public string GetBuildDate() => "";
	public Task SendLogoutEvent() => Task.CompletedTask;
}

class FakePlugin : IPluginInfo
{
	public Guid GetGuid() => Guid.Parse("11111111-2222-3333-4444-555555555555");
	/// <summary>
	/// Tests look for this name in the rendered plugin list.
	/// </summary>
	public string GetName() => "ReportsManager";
	public string GetDescription() => "";
	public string GetMenuIcon() => "reports_manager.svg";
	public PluginType GetPluginType() => PluginType.System;
	public string[] GetTrFiles() => [];
}

public partial class ClientTests : BunitContext, IAsyncLifetime
{
	readonly FakeServer _server = new();
	readonly MemorySessionStorage _session = new();
	readonly FakeSystemService _system = new();

	public ClientTests()
	{
		// Loose mode returns default results for JS calls nobody set up, instead of throwing, so
		// components that call JS still render.
		JSInterop.Mode = JSRuntimeMode.Loose;
		var http = new HttpClient(_server) { BaseAddress = new Uri("http://localhost/") };
		Services.AddSingleton(http);
		// Named clients share the one handler, so their requests reach the same Routes and
		// Requests. Passing false keeps the shared handler alive when a client is disposed.
		Services.AddSingleton<IHttpClientFactory>(new Factory(_server));
		Services.AddSingleton<ISessionStorageService>(_session);
		Services.AddSingleton<ISystemService>(_system);
		Services.AddBlazoredLocalStorageAsSingleton();
		// The locale cache gets the same session object the tests inspect.
		Services.AddSingleton<ICacheLocalesService>(p => new CacheLocalesService(p.GetService<IHttpClientFactory>(), p.GetService<Blazored.LocalStorage.ILocalStorageService>(), _session));
		Services.AddScoped<AuthenticationStateProvider, CustomAuthStateProvider>();
		// AddAuthorizationCore only adds services not yet registered, so earlier registrations are
		// removed first to make its default service the one resolved.
		Services.RemoveAll<Microsoft.AspNetCore.Authorization.IAuthorizationService>();
		Services.AddAuthorizationCore();
		Services.AddMudServices();
		// The ban check answers with DateTime.MinValue in round-trip format.
		_server.Answer("Auth/isBanned", DateTime.MinValue.ToString("O"));
		_server.Answer("Auth/usersNames", "[]");
	}

	public Task InitializeAsync() => Task.CompletedTask;
	/// <summary>
	/// Forwards the xUnit teardown to bUnit's async dispose.
	/// </summary>
	Task IAsyncLifetime.DisposeAsync() => base.DisposeAsync().AsTask();

	class Factory(HttpMessageHandler h) : IHttpClientFactory
	{
		public HttpClient CreateClient(string name) => new(h, false) { BaseAddress = new Uri("http://localhost/") };
	}

	static string Jwt(string userId, UserRole role)
	{
		// Base64url: padding trimmed, '+' becomes '-', '/' becomes '_'. For example "a" gives YQ==
		// and then YQ.
		static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		var exp = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds();
		// The role sits under the standard role claim type URI. The signature part is fixed text,
		// so the token is only decoded, never checked, in these tests.
		return B64("{\"alg\":\"HS512\"}") + "." + B64($"{{\"userid\":\"{userId}\",\"http://schemas.microsoft.com/ws/2008/06/identity/claims/role\":\"{role}\",\"exp\":{exp}}}") + ".sig";
	}

	/// <summary>
	/// The popover provider must be rendered for MudBlazor popovers. The cascading auth state wraps
	/// AppBar followed by the page.
	/// </summary>
	IRenderedComponent<IComponent> RenderShell(RenderFragment page) => Render(b =>
	{
		b.OpenComponent<MudPopoverProvider>(0); b.CloseComponent();
		b.OpenComponent<CascadingAuthenticationState>(1);
		b.AddAttribute(2, "ChildContent", (RenderFragment)(c => { c.OpenComponent<AppBar>(3); c.CloseComponent(); c.AddContent(4, page); }));
		b.CloseComponent();
	});

	[Fact]
	public void Admin_logs_in_and_sees_the_plugin_list()
	{
		var plugins = new FakePluginsService();
		Services.AddSingleton<IPluginsService>(plugins);
		var token = Jwt("1", UserRole.Administrator);
		// Login succeeds with the token only when the body carries the expected password
		// (case-insensitive match); any other password gets 400, which the first attempt below
		// relies on.
		_server.Routes["Auth/login"] = r => r.Content!.ReadAsStringAsync().Result.Contains("\"password\":\"secret\"", StringComparison.OrdinalIgnoreCase)
			? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(token) }
			: new HttpResponseMessage(HttpStatusCode.BadRequest);
		_server.Answer("Auth/userName", "admin");
		_server.Answer("Auth/extendToken", token);

		var cut = RenderShell(b => { b.OpenComponent<TordeTra.Shell.Client.Pages.Index>(0); b.CloseComponent(); });
		cut.WaitForElement(".login-submit");
		cut.FindComponent<MudSwitch<bool>>().Find("input").Change(true);
		cut.Find(".login-name input").Change("admin");
		cut.Find(".login-password input").Change("wrong");
		cut.Find(".login-submit").Click();
		// The 400 answer must surface as the error text before the correct password is tried.
		cut.WaitForAssertion(() => Assert.Contains("Wrong login or password", cut.Find(".login-error").TextContent));

		cut.Find(".login-password input").Change("secret");
		cut.Find(".login-submit").Click();
		cut.WaitForAssertion(() => Assert.Equal(token, _session.Items["accessToken"]));
		cut.WaitForAssertion(() => Assert.Contains("ReportsManager", cut.Markup));
		// After login the form is gone and the plugin list shows.
		Assert.Empty(cut.FindAll(".login-submit"));
	}

	[Fact]
	public void Operator_login_sends_the_encrypted_password_and_stores_the_token()
	{
		// A real 2048-bit key: its public part is served to the client, and its private part
		// decrypts what the client sends.
		var key = new RSAPrivateKey(2048);
		var engine = new RSAEngine(key);
		var user = Guid.NewGuid();
		_server.Answer("Auth/usersNames", JsonSerializer.Serialize(new[] { new UserNameData { Guid = user, Name = "Ivanov" } }));
		_server.Answer("Auth/getPublicRsaKey", JsonSerializer.Serialize(new RSAPKey { Module = key.modulus.ToString(), PublicExponent = key.publicExponent.ToString() }));
		var token = Jwt(user.ToString(), UserRole.Operator);
		_server.Answer("Auth/loginArc", token);

		var cut = Render(b => { b.OpenComponent<MudPopoverProvider>(0); b.CloseComponent(); b.OpenComponent<Login>(1); b.CloseComponent(); });
		var login = cut.FindComponent<Login>();
		// Runs on the renderer's dispatcher; Wait blocks until the user is set.
		login.InvokeAsync(() => login.Instance.SetReloginUser(user)).Wait();
		cut.Find(".login-password input").Change("pass word");
		cut.Find(".login-submit").Click();

		cut.WaitForAssertion(() => Assert.Equal(token, _session.Items["accessToken"]));
		// Web defaults match the camelCase JSON names.
		var sent = JsonSerializer.Deserialize<LoginArcDataRequest>(_server.Requests.Last(r => r.Path == "Auth/loginArc").Body, new JsonSerializerOptions(JsonSerializerDefaults.Web));
		Assert.Equal(user, sent!.UserId);
		// Single requires exactly one encrypted segment. Decrypting it with OAEP SHA-512 must give
		// back the typed text, space included.
		var plain = Encoding.UTF8.GetString(engine.Decrypt(Convert.FromBase64String(sent.SegmentedPassword.Single()), null, RSAEncryptionScheme.OAEPwithSHA_512));
		Assert.Equal("pass word", plain);
	}

	[Fact]
	public void Operator_refusal_shows_the_ban_time()
	{
		var user = Guid.NewGuid();
		var key = new RSAPrivateKey(2048);
		_server.Answer("Auth/getPublicRsaKey", JsonSerializer.Serialize(new RSAPKey { Module = key.modulus.ToString(), PublicExponent = key.publicExponent.ToString() }));
		// The refusal body is the result code and a time, separated by a comma, sent with 400. The
		// error must show the time, and no token may be stored.
		_server.Answer("Auth/loginArc", $"{(int)WebCorePluginInfo.LoginResult.Banned},{new DateTime(2030, 1, 1, 12, 34, 56):O}", HttpStatusCode.BadRequest);

		var cut = Render(b => { b.OpenComponent<MudPopoverProvider>(0); b.CloseComponent(); b.OpenComponent<Login>(1); b.CloseComponent(); });
		var login = cut.FindComponent<Login>();
		login.InvokeAsync(() => login.Instance.SetReloginUser(user)).Wait();
		cut.Find(".login-password input").Change("x");
		cut.Find(".login-submit").Click();

		cut.WaitForAssertion(() => Assert.Contains("12:34:56", cut.Find(".login-error").TextContent));
		Assert.False(_session.Items.ContainsKey("accessToken"));
	}

	[Fact]
	public void Avatar_popup_shows_the_signed_in_users_role()
	{
		// A seeded token makes the auth provider see a signed-in operator without a login.
		_session.Items["accessToken"] = Jwt(Guid.NewGuid().ToString(), UserRole.Operator);
		_server.Answer("Auth/userName", "Ivanov");

		var cut = Render(b =>
		{
			b.OpenComponent<MudPopoverProvider>(0); b.CloseComponent();
			b.OpenComponent<CascadingAuthenticationState>(1);
			b.AddAttribute(2, "ChildContent", (RenderFragment)(c =>
			{
				c.OpenComponent<MudDialogProvider>(3); c.CloseComponent();
				c.OpenComponent<UserAvatar>(4); c.CloseComponent();
			}));
			b.CloseComponent();
		});
		// Clicking the avatar opens the dialog that shows the role.
		cut.WaitForElement(".mud-avatar-filled-secondary").Click();

		cut.WaitForAssertion(() => Assert.Equal("Operator", cut.Find(".mud-dialog .grey-text").TextContent));
	}

	[Fact]
	public void Home_page_left_behind_no_longer_opens_the_only_plugin()
	{
		var plugins = new FakePluginsService();
		Services.AddSingleton<IPluginsService>(plugins);
		_session.Items["accessToken"] = Jwt(Guid.NewGuid().ToString(), UserRole.Operator);
		var nav = Services.GetRequiredService<NavigationManager>();
		var cut = Render(b =>
		{
			b.OpenComponent<CascadingAuthenticationState>(0);
			b.AddAttribute(1, "ChildContent", (RenderFragment)(c => { c.OpenComponent<TordeTra.Shell.Client.Pages.Index>(2); c.CloseComponent(); }));
			b.CloseComponent();
		});
		// With a single plugin the home page navigates straight to it.
		cut.WaitForAssertion(() => Assert.Contains("Plugin?PluginId=", nav.Uri));

		// After the page is disposed and the user has moved elsewhere, a plugin-list update must
		// not pull navigation back. The sleep gives any leftover handler 300 ms to act.
		DisposeComponentsAsync().Wait();
		nav.NavigateTo("other");
		plugins.Update();
		Thread.Sleep(300);
		Assert.EndsWith("/other", nav.Uri);
	}

	[Fact]
	public void Lost_hub_shows_the_disconnect_overlay()
	{
		_server.Answer("SystemInfo/getAfkDelay", "0");
		var cut = Render(b => { b.OpenComponent<MudPopoverProvider>(0); b.CloseComponent(); b.OpenComponent<SystemWatcher>(1); b.CloseComponent(); });
		Assert.DoesNotContain("Disconnected from server", cut.Markup);

		// Raised on the renderer's dispatcher so the overlay's render runs there.
		cut.InvokeAsync(() => _system.ServerState(false));
		cut.WaitForAssertion(() => Assert.Contains("Disconnected from server", cut.Markup));
		Assert.Contains("Reload page", cut.Markup);
	}
}

class FakePluginsService : IPluginsService
{
	public event Action? OnPluginsListUpdated;
	public event Action<Guid, TordeTra.Shared.Tools.ProcessWatcher.ProcessStatusEnum>? OnPluginStateChanged;
	/// <summary>
	/// Always a single plugin, which the home page opens directly.
	/// </summary>
	public List<IPluginInfo> GetPlugins() => [Plugin];
	public List<IPluginInfo> GetPlugins(PluginType pluginType) => GetPlugins();
	public Task ApplyAuthHeader(ISessionStorageService sessionStorage) => Task.CompletedTask;
	public void AttemptToStartBackend(Guid id) { }
	public void AttemptToStopBackend(Guid id) { }
	public Task<TordeTra.Shared.Tools.ProcessWatcher.ProcessStatusEnum> GetPluginBackendStatus(Guid id) => throw new NotSupportedException();
	/// <summary>
	/// Returns that plugin whatever the id.
	/// </summary>
	public IPluginInfo? GetPluginById(Guid id) => GetPlugins()[0];
	public Task<List<LogMessage>> GetPluginLogs(Guid id) => throw new NotSupportedException();
	public IPluginInfo Plugin = new FakePlugin();
	public Type Main;
	/// <summary>
	/// Null unless a test sets Main.
	/// </summary>
	public Type GetPluginRenderFragment(IPluginInfo pluginInfo) => Main;
	public JProductInfo Product;
	public WFRInfo? Revision;
	public JProductInfo GetProductInfo() => Product;
	public WFRInfo? GetUIPluginFileRevisionInfo(Guid id) => Revision;
	public Task InitAsync(Blazored.LocalStorage.ILocalStorageService localStorage, ISessionStorageService sessionStorage) => Task.CompletedTask;
	public bool IsHubConnected() => true;
	/// <summary>
	/// The only place the list-updated event is raised.
	/// </summary>
	public void Update() => OnPluginsListUpdated?.Invoke();
}
