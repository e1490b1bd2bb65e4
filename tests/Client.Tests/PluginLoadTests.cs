using System.Net;
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using TordeTra.Services;
using TordeTra.Shell.Client.Services;
using Xunit;

namespace Client.Tests;

public partial class ClientTests
{
	[Fact]
	public async Task Plugins_service_loads_the_plugin_assemblies_from_the_server()
	{
		// The ReportsManager Shared and UI assemblies built in this repo, served as Plugins/getAssembly.
		var root = Path.Combine(AppContext.BaseDirectory, "../../../../../");
		var files = new Dictionary<string, string> {
			["ReportsManager.Shared.dll"] = root + "011_TordeTra/src/bin/Debug/net10.0/ReportsManager.Shared.dll",
			["ReportsManager.UI.dll"] = root + "010_TordeTraPluginsReportsManager/src/bin/Debug/net10.0/ReportsManager.UI.dll" };
		_server.Answer("Plugins/", "[{\"name\":\"ReportsManager\"}]");
		_server.Routes["Plugins/getAssembly"] = r => new(HttpStatusCode.OK) { Content = new ByteArrayContent(File.ReadAllBytes(files[r.RequestUri!.Query.Split('=')[1]])) };
		var service = new PluginsService(new Factory(_server), NullLogger<PluginsService>.Instance, null, new WFileRevisionService(new Factory(_server)), null);

		// The list is read when the global hub says it changed; the hub itself is not reached here.
		var loaded = await (Task<List<PluginAssembly>>)typeof(PluginsService).GetMethod("LoadPlugins", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(service, null)!;

		var plugin = Assert.Single(loaded);
		Assert.Equal("ReportsManager", plugin.PluginInfo.GetName());
		Assert.Equal(plugin.PluginInfo.GetMainComponentName(), plugin.RenderFragmentType!.Name);
		Assert.NotNull(plugin.UIWFRInfo);
	}
}
