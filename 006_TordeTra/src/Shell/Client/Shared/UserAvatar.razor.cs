/*
 * Shows the signed-in user's initial in a clickable avatar with the full name as tooltip, or a
 * circular skeleton while no name is loaded. On initialization the role claim is read from the
 * authentication state, and the name is fetched through an auth proxy client built on the injected
 * HttpClient. For Operator users whose system state reads false, loading is deferred: the
 * component subscribes to the system-state event, and its handler fetches the name later and
 * re-renders. Clicking the loaded avatar opens UserPopup with the name and role.
 */
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http;
using System.Security.Claims;

namespace TordeTra.Shell.Client.Shared
{
	public class UserAvatar : ComponentBase
	{
		[Inject]
		private ISystemService SystemService { get; set; } = null!;
		[Inject]
		private HttpClient Http { get; set; } = null!;
		[Inject]
		private IDialogService Dialog { get; set; } = null!;
		[Inject]
		private AuthenticationStateProvider AuthStateProvider { get; set; } = null!;

		/// <summary>
		/// Created in OnInitializedAsync before the event subscription, so Changed can always use
		/// it.
		/// </summary>
		private AuthProxyClient _authClient = null!;
		/// <summary>
		/// Built with Nullable ToString, so a missing role claim gives an empty string, not null.
		/// </summary>
		private string? _role;
		private string? _name;

		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			__builder.OpenComponent<MudTooltip>(0);
			__builder.AddComponentParameter(1, "Text", _name);
			__builder.AddComponentParameter(2, "Class", "user-tooltip");
			__builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
			{
				// Only a non-empty name gets the clickable initial, so indexing the first
				// character cannot fail; null or "" fall through to the skeleton.
				if (!string.IsNullOrEmpty(_name))
				{
					__builder2.OpenComponent<MudAvatar>(4);
					__builder2.AddComponentParameter(5, "Color", Color.Secondary);
					__builder2.AddComponentParameter(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OpenClientDialog()));
					__builder2.AddAttribute(7, "ChildContent", (RenderFragment)(__builder3 =>
					{
						__builder3.AddContent(8, _name[0]);
					}));
					__builder2.CloseComponent();
					// Ends the fragment so the skeleton avatar below is not also emitted.
					return;
				}

				__builder2.OpenComponent<MudAvatar>(9);
				__builder2.AddComponentParameter(10, "Color", Color.Default);
				__builder2.AddAttribute(11, "ChildContent", (RenderFragment)(__builder3 =>
				{
					__builder3.OpenComponent<MudSkeleton>(12);
					__builder3.AddComponentParameter(13, "SkeletonType", SkeletonType.Circle);
					__builder3.AddComponentParameter(14, "Width", "50px");
					__builder3.AddComponentParameter(15, "Height", "50px");
					__builder3.CloseComponent();
				}));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
		}

		/// <summary>
		/// Runs from the system-state event rather than a render, so it re-reads claims, sets name
		/// and role itself and calls StateHasChanged to redraw.
		/// </summary>
		private async void Changed(bool isArc)
		{
			User user = await GetUser();

			_name = await _authClient.GetUserName(user.IsArc);
			_role = user.Role.ToString();

			StateHasChanged();
		}
		protected override async Task OnInitializedAsync()
		{
			_authClient = new AuthProxyClient(Http);

			User user = await GetUser();
			// For Operator users with a false system state, _name stays null and the skeleton
			// shows until Changed runs.
			if (user.IsArc)
			{
				bool state = await SystemService.GetSystemState();
				if (!state)
				{
					SystemService.OnSystemStateChanged += Changed;
					return;
				}
			}

			_name = await _authClient.GetUserName(user.IsArc);
			_role = user.Role.ToString();
		}

		private async Task OpenClientDialog()
		{
			// Guards against opening the dialog before a name has loaded.
			if (_name is null)
				return;

			// Keys must match UserPopup's parameter names, or the dialog receives nothing for
			// them.
			DialogParameters param = new()
			{
				{ "Name", _name },
				{ "UserType", _role }
			};

			await Dialog.ShowAsync<UserPopup>("", param, new()
			{
				NoHeader = true,
				MaxWidth = MaxWidth.ExtraSmall
			});
		}

		/// <summary>
		/// Builds the user from claims. A missing claim leaves its field null, and duplicate claims
		/// of a type keep the last one. A role "Operator" maps to Operator, and any other role value, such as
		/// "Administrator", maps to Administrator.
		/// </summary>
		private async Task<User> GetUser()
		{
			AuthenticationState authState = await AuthStateProvider.GetAuthenticationStateAsync();

			string? userId = null;
			UserRole? role = null;

			foreach (Claim claim in authState.User.Claims)
				switch (claim.Type)
				{
					case "userid":
						userId = claim.Value;
						break;
					case ClaimTypes.Role:
						role = claim.Value == UserRole.Operator.ToString() ? UserRole.Operator : UserRole.Administrator;
						break;
					default:
						continue;
				}

			return new(userId, role);
		}

		/// <summary>
		/// IsArc is true only for the Operator role; a null role gives false.
		/// </summary>
		private record User(string? UserId, UserRole? Role)
		{
			public bool IsArc => Role == UserRole.Operator;
		}
	}
}
