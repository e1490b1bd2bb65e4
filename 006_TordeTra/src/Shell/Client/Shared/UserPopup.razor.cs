/*
 * A dialog for an authorized user showing their initial, a translated role label and their name,
 * with Cancel and Exit buttons. Text is looked up through TR, which starts as a fresh
 * LocalesService and is replaced once the cached localization file loads, followed by a re-render.
 * Cancel closes the dialog through the cascaded dialog instance. Exit closes it, sends a logout
 * event through the system service, removes the stored access token, asks the provider for the
 * authentication state again, and then forces a full reload of the app's base path.
 */
using TordeTra.Shared.Blazor.Services;
using Blazored.SessionStorage;
using MudBlazor;
using TordeTra.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TordeTra.Shell.Client.Shared
{
	public class UserPopup : ComponentBase
	{
		[Inject]
		private ISystemService SystemService { get; set; } = null!;
		[Inject]
		private ICacheLocalesService CacheTR { get; set; } = null!;
		[Inject]
		private NavigationManager NavigationManager { get; set; } = null!;
		[Inject]
		private ISessionStorageService SessionStorage { get; set; } = null!;
		[Inject]
		private AuthenticationStateProvider AuthStateProvider { get; set; } = null!;

		/// <summary>
		/// Cascaded by the dialog service when the popup is shown, and used to close it.
		/// </summary>
		[CascadingParameter]
		IMudDialogInstance MudDialog { get; set; } = null!;

		/// <summary>
		/// Filled from the "Name" and "UserType" dialog parameters passed by the caller.
		/// </summary>
		[Parameter]
		public string? Name { get; set; }
		[Parameter]
		public string? UserType { get; set; }

		/// <summary>
		/// Gives renders before the localization file loads an object to look up in.
		/// </summary>
		private ILocalesService TR = new LocalesService();

		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			__builder.OpenComponent<AuthorizeView>(0);
			// Content appears only when the authentication state is authorized; otherwise nothing
			// renders.
			__builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => __builder2 =>
			{
				__builder2.OpenComponent<MudBlazor.MudDialog>(2);
				__builder2.AddComponentParameter(3, "Class", "mud-width-full");
				__builder2.AddComponentParameter(4, "ContentClass", "px-0 pt-6");
				__builder2.AddAttribute(5, "DialogContent", (RenderFragment)(__builder3 =>
				{
					__builder3.OpenComponent<MudStack>(6);
					__builder3.AddComponentParameter(7, "Class", "mx-6 mb-4");
					__builder3.AddComponentParameter(8, "Row", true);
					__builder3.AddAttribute(9, "ChildContent", (RenderFragment)(__builder4 =>
					{
						__builder4.OpenComponent<MudAvatar>(10);
						__builder4.AddComponentParameter(11, "Color", Color.Secondary);
						__builder4.AddAttribute(12, "ChildContent", (RenderFragment)(__builder5 =>
						{
							// An empty name shows an empty avatar instead of indexing past the
							// end.
							__builder5.AddContent(13, Name!.Length > 0 ? (object)Name[0] : "");
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(14, "\n\t\t\t\t\t");
						__builder4.OpenComponent<MudStack>(15);
						__builder4.AddComponentParameter(16, "Spacing", 0);
						__builder4.AddComponentParameter(17, "Justify", (Justify?)Justify.FlexEnd);
						__builder4.AddAttribute(18, "ChildContent", (RenderFragment)(__builder5 =>
						{
							__builder5.OpenComponent<MudText>(19);
							__builder5.AddComponentParameter(20, "Class", "grey-text");
							__builder5.AddComponentParameter(21, "Typo", Typo.caption);
							__builder5.AddAttribute(22, "ChildContent", (RenderFragment)(__builder6 =>
							{
								// The role string is itself the localization key, such as
								// "Operator"; with no role passed, "User" is looked up.
								__builder6.AddContent(23, TR[GetUserType()]);
							}));
							__builder5.CloseComponent();
							__builder5.AddMarkupContent(24, "\n\t\t\t\t\t\t");
							__builder5.OpenComponent<MudText>(25);
							__builder5.AddComponentParameter(26, "Typo", Typo.body1);
							__builder5.AddAttribute(27, "ChildContent", (RenderFragment)(__builder6 =>
							{
								__builder6.AddContent(28, Name);
							}));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
					}));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(29, "\n\n\t\t\t\t");
					__builder3.OpenComponent<MudDivider>(30);
					__builder3.CloseComponent();
				}));
				__builder2.AddAttribute(31, "DialogActions", (RenderFragment)(__builder3 =>
				{
					__builder3.OpenComponent<MudButton>(32);
					__builder3.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
					__builder3.AddAttribute(34, "ChildContent", (RenderFragment)(__builder4 =>
					{
						__builder4.AddContent(35, TR["Cancel"]);
					}));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(36, "\n\t\t\t\t");
					__builder3.OpenComponent<MudButton>(37);
					__builder3.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LogoutClick));
					__builder3.AddComponentParameter(39, "Color", Color.Secondary);
					__builder3.AddAttribute(40, "ChildContent", (RenderFragment)(__builder4 =>
					{
						__builder4.AddContent(41, TR["Exit"]);
					}));
					__builder3.CloseComponent();
				}));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
		}

		private void Cancel() => MudDialog.Cancel();
		/// <summary>
		/// Only null takes the fallback; an empty string is used as the key as is.
		/// </summary>
		private string GetUserType() => UserType ?? "User";
		/// <summary>
		/// The localization arrives after the first render, so StateHasChanged is needed to redraw
		/// with translated text.
		/// </summary>
		protected override async void OnInitialized()
		{
			TR = await CacheTR.GetLocalizationForFileAsync("web/tordetra.tr");

			StateHasChanged();
		}
		private async Task LogoutClick()
		{
			// Closes the dialog before the awaited logout steps run.
			Cancel();

			await SystemService.SendLogoutEvent();

			await SessionStorage.RemoveItemAsync("accessToken");
			await AuthStateProvider.GetAuthenticationStateAsync();

			// forceLoad reloads the app from the server, dropping the in-memory state of the
			// logged-out session.
			NavigationManager.NavigateTo("./", true);
		}
	}
}
