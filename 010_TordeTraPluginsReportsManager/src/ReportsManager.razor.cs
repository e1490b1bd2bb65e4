/*
 * Hosts a tabbed report workspace. On initialization it wraps the cascaded hub client in a proxy,
 * starts it and builds the data service, then loads translations and creates the first tab. If the
 * OpenPlugin query value names a known plugin, tab 0 becomes an editor for it, either at once or
 * when the plugin list arrives. Closing a tab or disposing the component frees each editor's
 * server-side plugin instance through the proxy.
 */
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Models;
using TordeTra.Shared.Blazor;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager;

public partial class ReportsManager: ComponentBase, IAsyncDisposable {
	private ReportsManagerFEProxy? _client;
	private DataService _data;

	/// <summary>
	/// TabIndex indexes this list, so every removal below clamps it back into range.
	/// </summary>
	private readonly List<TabViewModel> _tabs = [];

	/// <summary>
	/// Replaced by the cached localization once it loads.
	/// </summary>
	private ILocalesService TR = new LocalesService();

	[Inject] private ICacheLocalesService CacheTR { get; set; }
	[Inject] private NavigationManager NavigationManager { get; set; }
	[Inject] private IHttpClientFactory HttpFactory { get; set; }
	[Inject] private ISessionStorageService SessionStorage { get; set; }
	[Inject] private IJSRuntime JSRuntime { get; set; }

	[CascadingParameter(Name = "FEHubClient")]
	public required BaseFrontEndHubClient FEHubClient { get; set; }

	[Parameter]
	[SupplyParameterFromQuery]
	public string? OpenPlugin { get; set; } = null;

	[Parameter]
	[SupplyParameterFromQuery]
	public bool GenerateOnOpen { get; set; } = false;

	protected override async Task OnInitializedAsync() {
		_client = new ReportsManagerFEProxy(FEHubClient);
		await _client.Start();
		_data = new DataService(_client, HttpFactory, SessionStorage, CacheTR);

		try {
			TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");
			if (TR != null) {
				await InitializeTabs();
			}
		} catch {
			// If loading translations throws, tab setup waits for the cache's LoadedComplete
			// event; a null result leaves the tabs uncreated here.
			CacheTR.LoadedComplete += async () => {
				TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");
				await InitializeTabs();
			};
		}
	}

	private async Task InitializeTabs() {
		AddTabCallback();
		if (OpenPlugin != null) {
			if (_data.GetReportPlugins() != null) {
				await OpenPluginOnStartup();
			} else {
				// The plugin list is not ready yet, so tab 0 is configured later, when the list is
				// updated.
				_data.OnPluginsListUpdated += async (List<ReportPlugin> plugins) => {
					if (plugins != null) {
						await OpenPluginOnStartup();
					}
				};
			}
		}

		await InvokeAsync(StateHasChanged);
	}

	private void AddTabCallback() {
		// A new tab is appended and selected, and renaming it triggers a re-render.
		_tabs.Add(new TabViewModel(TR["New tab"]));
		_tabs[^1].OnTabNameChanged += async () => {
			await InvokeAsync(StateHasChanged);
		};
		TabIndex = _tabs.Count - 1;
	}

	private int _index = 0;
	private int TabIndex {
		get => _index;
		set {
			if (_index != value) {
				_index = value;
			}
		}
	}

	private bool _disabled = false;

	private async Task AddTabElement() {
		AddTabCallback();
		// Stays true for 100 ms after a tab is added.
		_disabled = true;
		await Task.Delay(100);
		_disabled = false;
		await InvokeAsync(StateHasChanged);
	}

	private async Task CloseTabCallback(MudTabPanel panel) {
		var tabView = _tabs.FirstOrDefault(x => x.Id == (Guid)panel.ID!);
		if (tabView != null) {
			// A lone non-editor tab is kept; a lone editor tab is removed and replaced by a fresh
			// tab further down.
			if (_tabs.Count == 1 && !tabView.IsEditor) {
				return; // Don't delete last tab
			}

			if (tabView.ReportEditor != null && _client != null) {
				await _client.FreePlugin(tabView.ReportEditor.InstanceGuid);
			}

			// Example: with three tabs, closing the selected middle tab moves TabIndex to 2; after
			// removal two tabs remain, so it is clamped to 1, which is the former third tab.
			if (_tabs[TabIndex].Id == (Guid)panel.ID! && !_tabs[TabIndex].IsEditor && TabIndex < _tabs.Count - 1) {
				await Task.Delay(100);
				TabIndex++;
			}

			_tabs.Remove(tabView);
			await InvokeAsync(StateHasChanged);

			if (_tabs.Count == 0) {
				AddTabCallback();
			} else if (TabIndex == _tabs.Count) {
				TabIndex = _tabs.Count - 1;
			}
		}
	}

	private async Task OpenPluginOnStartup() {
		var list = _data.GetReportPlugins();
		if (list == null) {
			return;
		}

		try {
			// A malformed OpenPlugin makes Guid.Parse throw, and the catch leaves tab 0 as a plain
			// new tab.
			var requestedPluginGuid = Guid.Parse(OpenPlugin!);
			var plugin = list.Find(x => x.Id == requestedPluginGuid);
			if (plugin != null) {
				_tabs[0].SelectedPlugin = plugin;
				_tabs[0].IsEditor = true;
				_tabs[0].GenerateOnOpen = GenerateOnOpen;
				await InvokeAsync(StateHasChanged);
			}
		} catch {
			// Ignore
		}
	}

	public async ValueTask DisposeAsync() {
		if (_client != null) {
			// Each editor's plugin instance is freed before the proxy itself is disposed.
			foreach (var tab in _tabs) {
				if (tab.ReportEditor != null) {
					await _client.FreePlugin(tab.ReportEditor.InstanceGuid);
				}
			}

			await _client.DisposeAsync();
		}
	}
}
