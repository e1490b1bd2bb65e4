/*
 * Keeps the whole form state in fields and redraws it through BuildRenderTree and BuildForm.
 * OnInitializedAsync creates the auth client, loads translations and users, then shows a ban
 * message if a ban is still running. Submit takes either the administrator path or the operator
 * path, and turns a failure into the _error text. On success ApplyToken stores the token, clears
 * "afk" and re-reads the auth state. It then raises OnLoginSuccess and, outside relogin mode,
 * follows a redirect query entry. _busy keeps a second Submit from running while one is in
 * progress.
 */
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.ProxyClients;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Shell.Client.Shared;

/// <summary>
/// The login screen: an operator picked from the host's users (password sent RSA-encrypted to
/// Auth/loginArc) or the administrator (Auth/login). The token goes to session storage under
/// "accessToken", where CustomAuthStateProvider reads it. In relogin mode the operator is fixed by
/// SetReloginUser and the administrator tab is hidden.
/// </summary>
public class Login : ComponentBase
{
	[Inject] private HttpClient Http { get; set; } = null!;
	[Inject] private ISessionStorageService SessionStorage { get; set; } = null!;
	[Inject] private AuthenticationStateProvider AuthStateProvider { get; set; } = null!;
	[Inject] private ICacheLocalesService CacheTR { get; set; } = null!;
	[Inject] private NavigationManager NavigationManager { get; set; } = null!;

	/// <summary>
	/// In relogin mode the title changes, the administrator switch is hidden, the user select is
	/// disabled and no redirect is followed.
	/// </summary>
	[Parameter] public bool ReloginMode { get; set; }

	/// <summary>
	/// Raised only after the token is stored and the auth state has been re-queried.
	/// </summary>
	public event Action? OnLoginSuccess;

	private ILocalesService TR = new LocalesService();
	/// <summary>
	/// Created in OnInitializedAsync; every call that uses it runs after that.
	/// </summary>
	private AuthProxyClient _authClient = null!;
	/// <summary>
	/// Null only before the first LoadUsers; afterwards it is a list, empty if loading failed.
	/// </summary>
	private List<UserNameData>? _users;
	/// <summary>
	/// Tells a failed load apart from a host with no users; it drives the warning alert.
	/// </summary>
	private bool _usersFailed;
	private UserNameData? _selectedUser;
	private bool _adminMode;
	private string _adminLogin = "";
	private string _password = "";
	private string? _error;
	/// <summary>
	/// True while Submit runs. It disables the button and makes a second Submit, for example Enter
	/// pressed during a click, return at once.
	/// </summary>
	private bool _busy;

	protected override async Task OnInitializedAsync()
	{
		_authClient = new AuthProxyClient(Http);
		TR = await CacheTR.GetLocalizationForFileAsync("web/tordetra.tr");
		await LoadUsers();

		var bannedDue = await _authClient.IsBanned();
		// A due time in the future means a ban is still active. For example, due 12:05 with the
		// time now 12:00 shows the blocked message before any attempt.
		if (bannedDue > DateTime.Now)
			_error = BannedText(bannedDue);
	}

	private async Task LoadUsers()
	{
		// Only HttpRequestException is treated as "system not running"; other exceptions
		// propagate.
		try { _users = await _authClient.GetUsersNames(); }
		catch (HttpRequestException) { _users = null; }
		_usersFailed = _users == null;
		// From here on _users is never null, which the ! in SetReloginUser relies on.
		_users ??= new();
	}

	/// <summary>
	/// Called by SystemWatcher when the idle lock starts: only this operator may log in again.
	/// </summary>
	public async Task SetReloginUser(Guid userId)
	{
		// The list is reloaded only when it is missing or lacks this user, for example one added
		// after the page loaded.
		if (_users == null || _users.All(x => x.Guid != userId))
			await LoadUsers();
		_adminMode = false;
		_password = "";
		_error = null;
		// If the user is still not found, a UserNameData holding just the Guid is used, so Submit
		// still has a user id to send.
		_selectedUser = _users!.FirstOrDefault(x => x.Guid == userId) ?? new UserNameData { Guid = userId };
		// This is called from outside the component's own events, so re-rendering goes through
		// InvokeAsync.
		await InvokeAsync(StateHasChanged);
	}

	private async Task Submit()
	{
		// Re-entrant calls return before touching any state, so the running call's _busy and
		// _error stay intact.
		if (_busy) return;
		_busy = true;
		_error = null;
		try
		{
			string? token;
			if (_adminMode)
			{
				// A null token means the credentials were rejected.
				token = await _authClient.Login(new LoginData { Login = _adminLogin, Password = _password });
				if (token == null)
					_error = TR["Wrong login or password"];
			}
			else
			{
				// This return still runs the finally block: _busy is reset, and the password is
				// kept because _error is set.
				if (_selectedUser == null)
				{
					_error = TR["Choose a user"];
					return;
				}
				var res = await _authClient.LoginArc(new LoginArcData { UserId = _selectedUser.Guid, Fullname = _selectedUser.Name, Password = _password });
				token = res.Content;
				// LoginArc reports why no token came back. Wrong password, expired rights and ban
				// each get their own text, with the ban text including its due time. Any other
				// result is shown as the system not answering.
				if (token == null)
					_error = res.Result switch
					{
						WebCorePluginInfo.LoginResult.WrongPassword => TR["Wrong password"],
						WebCorePluginInfo.LoginResult.RightsExpired => TR["Rights expired"],
						WebCorePluginInfo.LoginResult.Banned => BannedText(res.BannedDue),
						_ => TR["Login failed: the system does not answer"]
					};
			}

			// Only a received token is applied; after any failure _error is already set.
			if (token != null)
				await ApplyToken(token);
		}
		catch (HttpRequestException)
		{
			// Network failures from either login call end up here.
			_error = TR["Disconnected from server"];
		}
		finally
		{
			_busy = false;
			// The password is cleared only on success; after an error it stays in the field so it
			// can be resubmitted.
			_password = _error == null ? "" : _password;
			await InvokeAsync(StateHasChanged);
		}
	}

	private async Task ApplyToken(string token)
	{
		// All double quotes are removed, so a JSON-quoted value such as "\"abc\"" is stored as
		// abc.
		await SessionStorage.SetItemAsStringAsync("accessToken", token.Replace("\"", ""));
		await SessionStorage.RemoveItemAsync("afk");
		// The returned state is discarded; the call only makes the provider read the token just
		// stored.
		await AuthStateProvider.GetAuthenticationStateAsync();
		OnLoginSuccess?.Invoke();

		// In relogin mode the user stays on the current page.
		if (!ReloginMode)
		{
			// Pages that sent the user here pass their own address as "redirect".
			var query = new Uri(NavigationManager.Uri).Query.TrimStart('?').Split('&')
				.FirstOrDefault(x => x.StartsWith("redirect="));
			// Only the first part starting exactly with "redirect=" counts. For example,
			// ?a=1&redirect=%2FPlugin%3FPluginId%3D5 navigates to /Plugin?PluginId=5; without such
			// a part there is no navigation.
			if (query != null)
				NavigationManager.NavigateTo(Uri.UnescapeDataString(query.Substring("redirect=".Length)));
		}
	}

	/// <summary>
	/// The due time is converted to local time and shown as HH:mm:ss, for example 12:05:00.
	/// </summary>
	private string BannedText(DateTime due) => $"{TR["Too many attempts, login is blocked until"]} {due.ToLocalTime():HH:mm:ss}";

	/// <summary>
	/// Only the outer paper and stack are built here; the form's content comes from BuildForm,
	/// which runs on each render.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudPaper>(0);
		builder.AddComponentParameter(1, "Class", "pa-6 mx-auto my-8 login");
		builder.AddComponentParameter(2, "Style", "max-width: 420px; width: 100%");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
		{
			paper.OpenComponent<MudStack>(4);
			paper.AddComponentParameter(5, "Spacing", 3);
			paper.AddAttribute(6, "ChildContent", (RenderFragment)BuildForm);
			paper.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Sequence numbers restart at 0 because this runs in its own fragment builder.
	/// </summary>
	private void BuildForm(RenderTreeBuilder b)
	{
		b.OpenComponent<MudText>(0);
		b.AddComponentParameter(1, "Typo", Typo.h5);
		b.AddComponentParameter(2, "Align", Align.Center);
		b.AddAttribute(3, "ChildContent", (RenderFragment)(t => t.AddContent(4, ReloginMode ? TR["Session locked"] : TR["Login"])));
		b.CloseComponent();

		// The switch is shown outside relogin mode only; flipping it also clears the previous
		// error.
		if (!ReloginMode)
		{
			b.OpenComponent<MudSwitch<bool>>(5);
			b.AddComponentParameter(6, "Value", _adminMode);
			b.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => { _adminMode = v; _error = null; }));
			b.AddComponentParameter(8, "Label", TR["Administrator"]);
			b.AddComponentParameter(9, "Color", Color.Primary);
			b.CloseComponent();
		}

		// The administrator types a login name, while an operator picks from the loaded users.
		if (_adminMode)
		{
			b.OpenComponent<MudTextField<string>>(10);
			b.AddComponentParameter(11, "Label", TR["Login name"]);
			b.AddComponentParameter(12, "Value", _adminLogin);
			b.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, v => _adminLogin = v));
			b.AddComponentParameter(14, "Variant", Variant.Outlined);
			b.AddComponentParameter(15, "Class", "login-name");
			b.CloseComponent();
		}
		else
		{
			// Shown when the user list could not be fetched; the select then has no entries.
			if (_usersFailed)
			{
				b.OpenComponent<MudAlert>(16);
				b.AddComponentParameter(17, "Severity", Severity.Warning);
				b.AddAttribute(18, "ChildContent", (RenderFragment)(t => t.AddContent(19, TR["System doesn't run!"])));
				b.CloseComponent();
			}
			b.OpenComponent<MudSelect<UserNameData>>(20);
			b.AddComponentParameter(21, "Label", TR["User"]);
			b.AddComponentParameter(22, "Value", _selectedUser);
			b.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<UserNameData>(this, v => _selectedUser = v));
			// Shows the user's name in the closed select; the ?. covers the case where no user is
			// selected.
			b.AddComponentParameter(24, "ToStringFunc", (Func<UserNameData, string>)(u => u?.Name));
			// In relogin mode the user chosen by SetReloginUser cannot be changed.
			b.AddComponentParameter(25, "Disabled", ReloginMode);
			b.AddComponentParameter(26, "Variant", Variant.Outlined);
			b.AddComponentParameter(27, "Class", "login-user");
			b.AddAttribute(28, "ChildContent", (RenderFragment)(items =>
			{
				// The ?? covers a render that happens before LoadUsers has finished.
				foreach (var user in _users ?? new())
				{
					items.OpenComponent<MudSelectItem<UserNameData>>(29);
					// Keying by Guid keeps each item matched to its user when the list is
					// reloaded.
					items.SetKey(user.Guid);
					items.AddComponentParameter(30, "Value", user);
					items.AddAttribute(31, "ChildContent", (RenderFragment)(t => t.AddContent(32, user.Name)));
					items.CloseComponent();
				}
			}));
			b.CloseComponent();
		}

		b.OpenComponent<MudTextField<string>>(33);
		b.AddComponentParameter(34, "Label", TR["Password"]);
		b.AddComponentParameter(35, "InputType", InputType.Password);
		b.AddComponentParameter(36, "Value", _password);
		b.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<string>(this, v => _password = v));
		b.AddComponentParameter(38, "Variant", Variant.Outlined);
		b.AddComponentParameter(39, "Class", "login-password");
		// Enter in the password field submits; any other key does nothing, and the _busy check
		// stops duplicates.
		b.AddComponentParameter(40, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Enter" ? Submit() : Task.CompletedTask));
		b.CloseComponent();

		if (_error != null)
		{
			b.OpenComponent<MudAlert>(41);
			b.AddComponentParameter(42, "Severity", Severity.Error);
			b.AddComponentParameter(43, "Class", "login-error");
			b.AddAttribute(44, "ChildContent", (RenderFragment)(t => t.AddContent(45, _error)));
			b.CloseComponent();
		}

		b.OpenComponent<MudButton>(46);
		b.AddComponentParameter(47, "Variant", Variant.Filled);
		b.AddComponentParameter(48, "Color", Color.Primary);
		// Disabled while a submit is in progress, matching the guard at the top of Submit.
		b.AddComponentParameter(49, "Disabled", _busy);
		b.AddComponentParameter(50, "Class", "login-submit");
		b.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
		b.AddAttribute(52, "ChildContent", (RenderFragment)(t => t.AddContent(53, TR["Sign in"])));
		b.CloseComponent();
	}
}
