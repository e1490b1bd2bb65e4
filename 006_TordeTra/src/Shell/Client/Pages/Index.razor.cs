/*
 * Renders the root page: users in the Operator role get a page title and heading, and
 * unauthenticated users get the Login component. On initialization it loads the web/tordetra.tr
 * translations and re-renders. It then subscribes to plugin-list updates. If the authenticated
 * user has claims and exactly one plugin is listed, it navigates to that plugin's page, and
 * NotifyPluginsUpdate repeats this check whenever the list changes. Dispose removes the
 * subscription.
 */
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Services;
using TordeTra.Shell.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
namespace TordeTra.Shell.Client.Pages;

[Route("/")]
public class Index: ComponentBase, IDisposable
{
	[Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
	[Inject] private ICacheLocalesService CacheTR { get; set; }
	[Inject] private NavigationManager NavigationManager { get; set; }
	[Inject] private ISystemService SystemService { get; set; }
	[Inject] private IPluginsService	PluginsService	{ get; set; }

	/// <summary>
	/// Starts as a fresh LocalesService so the render tree can look up keys before OnInitialized
	/// replaces it with the loaded file.
	/// </summary>
	private ILocalesService TR	= new LocalesService();

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<AuthorizeView>(0);
		// Only users in the Operator role see the title and heading; this view has no
		// NotAuthorized content, so anyone else sees nothing from it.
		builder.AddComponentParameter(1, "Roles", UserRole.Operator.ToString());
		builder.AddAttribute(2, "ChildContent", (RenderFragment<AuthenticationState>)(operatorState => content =>
		{
			content.OpenComponent<PageTitle>(3);
			content.AddAttribute(4, "ChildContent", (RenderFragment)(title => title.AddContent(5, TR["TordeTra Operator Home"])));
			content.CloseComponent();
			
			content.OpenComponent<MudText>(7);
			content.AddComponentParameter(8, "Typo", Typo.h3);
			content.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, TR["Operator Home"])));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		
		// This view has no Roles, so NotAuthorized applies to any unauthenticated user. An
		// authenticated non-Operator sees neither block.
		builder.OpenComponent<AuthorizeView>(12);
		builder.AddAttribute(13, "NotAuthorized", (RenderFragment<AuthenticationState>)(authState => content =>
		{
			content.OpenComponent<Login>(14);
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	protected override async void OnInitialized()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/tordetra.tr");
		StateHasChanged();
		
		AuthenticationState authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
		// Subscribes after the auth check, so a list that arrives later still triggers the
		// single-plugin redirect through NotifyPluginsUpdate.
		PluginsService.OnPluginsListUpdated += NotifyPluginsUpdate;
		
		if (authState.User != null && authState.User.Claims.Any())
		{
			List<IPluginInfo> plugins = PluginsService.GetPlugins();
			// The redirect happens only with exactly one plugin; with zero or several, the user
			// stays on the home page.
			if (plugins.Count == 1)
			{
				string uri = GetPluginUri(plugins.First());
				// The Contains check keeps a repeated update from navigating again when the
				// browser is already on that plugin's page.
				if (!NavigationManager.Uri.Contains(uri))
				{
					NavigationManager.NavigateTo(uri);
				}
			}
		}
	}
	
	private async void NotifyPluginsUpdate()
	{
		AuthenticationState authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
		if (authState.User != null && authState.User.Claims.Any())
		{
			List<IPluginInfo> plugins = PluginsService.GetPlugins();
			if (plugins.Count == 1)
			{
				string uri = GetPluginUri(plugins.First());
				if (!NavigationManager.Uri.Contains(uri))
				{
					NavigationManager.NavigateTo(uri);
				}
			}
		}
	}

	public void Dispose() => PluginsService.OnPluginsListUpdated -= NotifyPluginsUpdate;

	/// <summary>
	/// Builds the query that Plugin reads through SupplyParameterFromQuery, e.g. a plugin whose
	/// guid is g yields "Plugin?PluginId=g".
	/// </summary>
	private string GetPluginUri(IPluginInfo plugin) => $"Plugin?{nameof(Plugin.PluginId)}={plugin.GetGuid()}";
}
