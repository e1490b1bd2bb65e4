/*
 * Drives the Plugin page through the back-end connection states of a plug-in's front-end hub
 * client. When the page asks HubPlugin for a client, it gets a FakeFEClient, which HubPlugin keeps
 * in Client. The test can then call Set on that client, which stores the new BEConnectionState and
 * raises OnBEConnectionStateChanged. The page is expected to show a waiting text first, then a
 * limit text on LimitExceed, and finally PluginMain's markup once the state is Available.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shell.Client.Pages;
using Xunit;

namespace Client.Tests;

/// <summary>The plug-in's front-end client, its back-end state set by the test.</summary>
class FakeFEClient(IPluginInfo p) : BaseFrontEndHubClient(null, p, new Uri("http://localhost/rm"), "", new HttpClient())
{
	public override event BEConnectionStateChangedDelegate OnBEConnectionStateChanged;
	/// <summary>
	/// Returns an empty string at once, so no hub connection is attempted.
	/// </summary>
	public override Task<string> Connect() => Task.FromResult("");
	/// <summary>
	/// The state is stored before the event is raised, so handlers that read BEConnectionState see
	/// the new value.
	/// </summary>
	public void Set(BEClientConnectionState s) { BEConnectionState = s; OnBEConnectionStateChanged?.Invoke(s); }
}

class HubPlugin : FakePlugin, IPluginInfo
{
	public FakeFEClient Client;
	/// <summary>
	/// Client stays null until the page calls this, so calls to plugin.Client.Set depend on the
	/// page having created its client first.
	/// </summary>
	BaseFrontEndHubClient IPluginInfo.MakeFrontEndHubClient(object creator, Uri hubUri, string token, HttpClient httpClient) => Client = new(this);
}

class PluginMain : ComponentBase
{
	protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddMarkupContent(0, "<p>plugin main</p>");
}

public partial class ClientTests
{
	[Fact]
	public void Plugin_page_waits_for_the_back_end_shows_the_limit_then_renders_the_main_component()
	{
		var plugin = new HubPlugin();
		Services.AddSingleton<IPluginsService>(new FakePluginsService { Plugin = plugin, Main = typeof(PluginMain) });
		_session.Items["accessToken"] = Jwt(Guid.NewGuid().ToString(), UserRole.Operator);
		var cut = Render(b => { b.OpenComponent<CascadingAuthenticationState>(0); b.AddAttribute(1, "ChildContent", (RenderFragment)(c => { c.OpenComponent<Plugin>(2); c.AddAttribute(3, "PluginId", plugin.GetGuid().ToString()); c.CloseComponent(); })); b.CloseComponent(); });

		cut.WaitForAssertion(() => Assert.Contains("Plugin Backend Waiting", cut.Markup));
		// Goes through InvokeAsync so that the event handler and the re-render it triggers run on
		// the renderer's dispatcher.
		cut.InvokeAsync(() => plugin.Client.Set(BEClientConnectionState.LimitExceed));
		cut.WaitForAssertion(() => Assert.Contains("Connections limit exceed", cut.Markup));
		cut.InvokeAsync(() => plugin.Client.Set(BEClientConnectionState.Available));
		cut.WaitForAssertion(() => Assert.Contains("plugin main", cut.Markup));
	}
}
