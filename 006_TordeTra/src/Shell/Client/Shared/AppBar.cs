/*
 * Builds the top bar by hand as a render tree. In OnInitializedAsync it subscribes to the plug-in
 * service's update event and takes the current plug-in list; Dispose removes that subscription
 * again. Each update replaces _plugins and schedules a re-render. Inside the authorized view, the
 * user's Operator role decides whether the plug-in buttons and the avatar appear.
 */
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Shell.Client.Shared;

/// <summary>
/// The bar over every page. The administrator gets the SideBar (its own role check) with the
/// plug-in menu and avatar; an operator gets a NavButton per plug-in and the UserAvatar in the
/// bar. Anyone signed in can open the AboutPopup.
/// </summary>
public class AppBar : ComponentBase, IDisposable
{
	[Inject] private IPluginsService PluginsService { get; set; } = null!;
	[Inject] private IDialogService Dialog { get; set; } = null!;
	[Inject] private ICacheLocalesService CacheTR { get; set; } = null!;

	/// <summary>
	/// Starts as a fresh LocalesService, so TR is never null while the cached translation file
	/// loads.
	/// </summary>
	private ILocalesService TR = new LocalesService();
	private List<IPluginInfo> _plugins = new();

	protected override async Task OnInitializedAsync()
	{
		// The handler is subscribed before the first GetPlugins, so an update arriving between the
		// two calls is not lost.
		PluginsService.OnPluginsListUpdated += PluginsUpdated;
		_plugins = PluginsService.GetPlugins();
		TR = await CacheTR.GetLocalizationForFileAsync("web/tordetra.tr");
	}

	/// <summary>
	/// The event can fire outside the renderer's context, so StateHasChanged is routed through
	/// InvokeAsync; the returned task is not awaited.
	/// </summary>
	private void PluginsUpdated()
	{
		_plugins = PluginsService.GetPlugins();
		InvokeAsync(StateHasChanged);
	}

	private Task ShowAbout() =>
		Dialog.ShowAsync<AboutPopup>("", new DialogOptions { NoHeader = true, MaxWidth = MaxWidth.Small });

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Rendered for every visitor, outside the AuthorizeView.
		builder.OpenComponent<SideBar>(0);
		builder.CloseComponent();

		builder.OpenComponent<AuthorizeView>(1);
		// The bar itself exists only in the Authorized fragment, so it is not drawn for someone
		// who is not signed in.
		builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(state => bar =>
		{
			bar.OpenComponent<MudAppBar>(3);
			bar.AddComponentParameter(4, "Fixed", false);
			bar.AddComponentParameter(5, "Dense", true);
			bar.AddComponentParameter(6, "Elevation", 1);
			bar.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
			{
				bool isOperator = state.User.IsInRole(UserRole.Operator.ToString());
				if (isOperator)
				{
					// Only System plug-ins get buttons. While there are none, for example before
					// the list arrives, a skeleton button is drawn instead.
					var plugins = _plugins.Where(p => p.GetPluginType() == PluginType.System).ToList();
					if (plugins.Count == 0)
					{
						content.OpenComponent<NavButtonSkeleton>(8);
						content.CloseComponent();
					}
					foreach (var plugin in plugins)
					{
						content.OpenComponent<NavButton>(9);
						// Keying by plug-in guid keeps each NavButton tied to its plug-in when the
						// list changes.
						content.SetKey(plugin.GetGuid());
						content.AddComponentParameter(10, "Href", $"Plugin?PluginId={plugin.GetGuid()}");
						content.AddComponentParameter(11, "Icon", plugin.GetMenuIcon());
						content.AddComponentParameter(12, "Text", plugin.GetName());
						content.CloseComponent();
					}
				}

				// MudSpacer takes up the free width, pushing the About button and the avatar to
				// the end of the bar.
				content.OpenComponent<MudSpacer>(13);
				content.CloseComponent();

				content.OpenComponent<MudIconButton>(14);
				content.AddComponentParameter(15, "Icon", Icons.Material.Outlined.Info);
				content.AddComponentParameter(16, "Color", Color.Inherit);
				content.AddComponentParameter(17, "aria-label", TR["About"]);
				// Creating the callback with this as receiver makes the component re-render after
				// ShowAbout runs.
				content.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowAbout));
				content.CloseComponent();

				if (isOperator)
				{
					content.OpenComponent<UserAvatar>(19);
					content.CloseComponent();
				}
			}));
			bar.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Unsubscribing stops the service from calling PluginsUpdated on a disposed component and from
	/// holding a reference to it.
	/// </summary>
	public void Dispose() => PluginsService.OnPluginsListUpdated -= PluginsUpdated;
}
