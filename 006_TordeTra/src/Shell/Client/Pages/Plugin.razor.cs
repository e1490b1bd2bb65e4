/*
 * Hosts one plugin's UI at /Plugin, chosen by the PluginId query value. Setting parameters,
 * changing location or updating the plugin list each run CheckPlugin. CheckPlugin resolves the
 * guid, sends the user back to the root if it is unknown, and builds a new front-end hub client
 * only when the plugin differs from the last one. CheckStatus then copies that client's backend
 * state into _backendStatus and re-renders. When the state is Available, the plugin's component
 * renders inside a cascading value named FEHubClient; otherwise a spinner with status text shows.
 * DisposeAsync releases the client and both event handlers.
 */
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shell.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Blazored.LocalStorage;
using Blazored.SessionStorage;

namespace TordeTra.Shell.Client.Pages
{
    [Route("/Plugin")]
    public class Plugin: ComponentBase, IAsyncDisposable
    {
	    [Inject] private ICacheLocalesService		CacheTR				{ get; set; }
		[Inject] private ISessionStorageService	SessionStorage		{ get; set; }
		[Inject] private ILocalStorageService		LocalStorage		{ get; set; }
		[Inject] private IHttpClientFactory		HttpFactory			{ get; set; }
		[Inject] private IPluginsService			PluginsService		{ get; set; }
		[Inject] private NavigationManager			NavigationManager	{ get; set; }
		[Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
		
		[Parameter, SupplyParameterFromQuery]
		public required string PluginId { get; set; }

		protected string		_token;
		
		protected IPluginInfo							_pluginInfo;
		protected BEClientConnectionState				_backendStatus = BEClientConnectionState.Disconnected;
		protected BaseFrontEndHubClient					_feClient;
		private ILocalesService							TR = new LocalesService();

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<AuthorizeView>(0);
			// Unauthenticated users are sent to the root with the current address escaped into a
			// redirect query.
			builder.AddAttribute(1, "NotAuthorized", (RenderFragment<AuthenticationState>)(authState => _ =>
			{
				NavigationManager.NavigateTo("./?redirect=" + Uri.EscapeDataString(NavigationManager.Uri));
			}));
			builder.CloseComponent();
			
			builder.OpenComponent<PageTitle>(3);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
				title.AddContent(5, _pluginInfo == null ? TR["Plugin Loading"] : TR[_pluginInfo.GetName()])));
			builder.CloseComponent();
			
			// Only the Available state renders the plugin, and the early return skips the spinner
			// block below.
			if (_backendStatus == BEClientConnectionState.Available)
			{
				builder.OpenComponent<WindowMinimizedLogger>(6);
				builder.CloseComponent();
				
				builder.OpenComponent<CascadingValue<BaseFrontEndHubClient>>(7);
				// The name FEHubClient lets plugin components receive this client through a named
				// cascading parameter.
				builder.AddComponentParameter(8, "Name", "FEHubClient");
				builder.AddComponentParameter(9, "Value", _feClient);
				builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, GetRenderFragment())));
				builder.CloseComponent();
				return;
			}
			
			builder.OpenComponent<MudPaper>(12);
			builder.AddComponentParameter(13, "Outlined", true);
			builder.AddComponentParameter(14, "Class", "mx-auto my-auto p-2");
			builder.AddAttribute(15, "ChildContent", (RenderFragment)(paper =>
			{
				paper.OpenComponent<MudStack>(16);
				paper.AddComponentParameter(17, "AlignItems", (AlignItems?)AlignItems.Center);
				paper.AddAttribute(18, "ChildContent", (RenderFragment)(stack =>
				{
					stack.OpenComponent<MudProgressCircular>(19);
					stack.AddComponentParameter(20, "Color", Color.Primary);
					stack.AddComponentParameter(21, "Indeterminate", true);
					stack.CloseComponent();
					
					stack.OpenComponent<MudText>(23);
					stack.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, GetBackendStatusDescritpion(_backendStatus))));
					stack.CloseComponent();
				}));
				paper.CloseComponent();
			}));
			builder.CloseComponent();
		}

		protected override async Task OnInitializedAsync()
		{
			PluginsService.OnPluginsListUpdated += OnPluginsListUpdated;
			TR = await CacheTR.GetLocalizationForFileAsync("web/tordetra.tr");
			StateHasChanged();
		}

		/// <summary>
		/// Makes the LocationChanged subscription happen once, although OnParametersSetAsync runs
		/// on every parameter change.
		/// </summary>
		private bool _locationChangedSub = false;
		
		protected override async Task OnParametersSetAsync()
		{
			if (!_locationChangedSub)
			{
				NavigationManager.LocationChanged += OnLocationChanged;
				_locationChangedSub = true;
			}
			
			// The token is read before CheckPlugin because CreateFEClient passes _token to the new
			// hub client.
			string token = await SessionStorage.GetItemAsStringAsync("accessToken");
			_token = token;
			
			// CheckPlugin is skipped while the plugin list is empty; OnPluginsListUpdated runs it
			// once plugins arrive.
			if (PluginsService.GetPlugins().Count != 0)
			{
				await CheckPlugin();
			}
			
			await base.OnParametersSetAsync();
		}

		private async void OnPluginsListUpdated()
		{
			await CheckPlugin();
		}

		/// <summary>
		/// A navigation that keeps this page but changes the PluginId query reaches CheckPlugin
		/// through this handler.
		/// </summary>
		private async void OnLocationChanged(object o, LocationChangedEventArgs args)
		{
			if (PluginsService.GetPlugins().Count != 0)
			{
				await CheckPlugin();
			}
		}

		protected async Task CreateFEClient()
		{
			if (_pluginInfo != null)
			{
				// The hub path's leading slash is trimmed, so ToAbsoluteUri resolves it against
				// the app's base address rather than the host root.
				Uri url = NavigationManager.ToAbsoluteUri(HubConstants.HubTypeToString(_pluginInfo.GetHubType()).TrimStart('/'));
				// The previous client is disposed before it is replaced, so only one connection
				// per page stays open.
				_feClient?.Dispose();
				_feClient = _pluginInfo.MakeFrontEndHubClient(this, url, _token, HttpFactory.CreateClient("API"));
				if (_feClient != null)
				{
					// Every backend connection change re-runs CheckStatus, which updates the
					// spinner or switches to the plugin view.
					_feClient.OnBEConnectionStateChanged += async status =>
					{
						await CheckStatus();
					};
					await _feClient.Connect();
				}
			}
		}
		
		private IPluginInfo _lastPluginInfo;
		
		private async Task CheckPlugin()
		{
			// An unparsable PluginId leaves _pluginInfo at its previous value; on the first call
			// that value is null, which leads to the root redirect.
			if (Guid.TryParse(PluginId, out Guid guid))
			{
				_pluginInfo = PluginsService.GetPluginById(guid);
			}
			
			if (_pluginInfo == null)
			{
				NavigationManager.NavigateTo("./");
				return;
			}
			// A client is built only for a new plugin guid; repeated checks for the same plugin
			// keep the existing connection.
			if (_lastPluginInfo == null || _lastPluginInfo.GetGuid() != _pluginInfo.GetGuid())
			{
				_lastPluginInfo = _pluginInfo;
				await CreateFEClient();
			}
			
			await CheckStatus();
		}
		
		public async Task CheckStatus()
		{
			// A missing plugin, a disconnected plugins hub or no client all show as
			// Disconnected.
			if (_pluginInfo == null || !PluginsService.IsHubConnected() || _feClient == null)
			{
				await ChangeBackendStatus(BEClientConnectionState.Disconnected); return;
			}
			
			await ChangeBackendStatus(_feClient.BEConnectionState);
		}

		protected async Task ChangeBackendStatus(BEClientConnectionState status)
		{
			_backendStatus = status;
			// InvokeAsync allows this to run from the hub client's event handler as well as from
			// the component's own lifecycle.
			await InvokeAsync(StateHasChanged);
		}
		
		protected string GetBackendStatusDescritpion(BEClientConnectionState status)
		{
			// Available maps to an empty key, but the spinner text is not shown in that state.
			// Unlisted states read "Unknown status".
			string trKey = status switch
			{
				BEClientConnectionState.Available				=> "",
				BEClientConnectionState.LimitExceed	=> "Connections limit exceed",
				BEClientConnectionState.Disconnected		=> "Plugin Backend Waiting",
				_ => "Unknown status"
			};
			return TR[trKey];
		}
		
		public RenderFragment GetRenderFragment()
		{
			return builder =>
			{
				if (_pluginInfo != null)
				{
					// If the service returns no component type for the plugin, the cascading value
					// renders nothing.
					Type? component = PluginsService.GetPluginRenderFragment(_pluginInfo);
					if (component != null)
					{
						builder.OpenComponent(0, component);
						builder.CloseComponent();
					}
				}
			};
		}
		
		#region Disposable
		/// <summary>
		/// All cleanup is synchronous, so an already completed ValueTask is returned.
		/// </summary>
		public ValueTask DisposeAsync()
		{
			if (_feClient != null) { _feClient.Dispose(); _feClient = null; }
			PluginsService.OnPluginsListUpdated -= OnPluginsListUpdated;
			NavigationManager.LocationChanged -= OnLocationChanged;
			    
			return ValueTask.CompletedTask;
		}
		#endregion
    }
}
