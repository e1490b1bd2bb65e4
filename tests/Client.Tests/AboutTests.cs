/*
 * Renders the About page and checks that the product name, version and company site from the
 * plugins service appear in its markup, while revision info comes from real binaries. The test
 * assembly's own .dll goes through WFileRevisionService.AddPluginsFileRevisionInfo. The client's
 * .wasm is served by a fake server route, which must be registered before GetFRInfoForAssembly is
 * called. The session's access token makes the current user an Operator.
 */
using Bunit;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using About = TordeTra.Shell.Client.Pages.Pages.About;
using TordeTra.Shell.Client.Services;
using Xunit;

namespace Client.Tests;

public partial class ClientTests
{
	[Fact]
	public void About_lists_the_product_and_the_plugin_revisions_read_from_real_binaries()
	{
		var revisions = new WFileRevisionService(new Factory(_server));
		// The plug-in's UI assembly as the shell downloads it (a .dll built here, PE reader), and the
		// client's own published .wasm (Webcil reader).
		var dll = typeof(About).Assembly.Location;
		// The path climbs five levels from the test output folder. The file is read only when the
		// route is requested, so a missing build fails there rather than here.
		var wasm = Path.Combine(AppContext.BaseDirectory, "../../../../../006_TordeTra/src/obj/Debug/net10.0/webcil/TordeTra.Shell.Client.wasm");
		_server.Routes["_framework/TordeTra.Shell.Client.wasm"] = _ => new(System.Net.HttpStatusCode.OK) { Content = new ByteArrayContent(File.ReadAllBytes(wasm)) };
		Assert.NotNull(revisions.GetFRInfoForAssembly(typeof(About).Assembly).Result);
		var plugins = new FakePluginsService
		{
			Product = new JProductInfo { ProductName = "TordeTra Web", ProductVersion = "3.1.0", CompanyName = "Example Co", CompanySite = "example.org" },
			Revision = revisions.AddPluginsFileRevisionInfo(File.OpenRead(dll), "ReportsManager.UI.dll"),
		};
		Services.AddSingleton<IPluginsService>(plugins);
		_session.Items["accessToken"] = Jwt(Guid.NewGuid().ToString(), UserRole.Operator);

		// CascadingAuthenticationState is built by hand around About, with sequence numbers 0 to
		// 2, so that the page can read the authentication state.
		var cut = Render(b => { b.OpenComponent<CascadingAuthenticationState>(0); b.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(c => { c.OpenComponent<About>(2); c.CloseComponent(); })); b.CloseComponent(); });
		cut.WaitForAssertion(() => Assert.Contains("TordeTra Web", cut.Markup));
		Assert.Contains("3.1.0", cut.Markup);
		Assert.Contains("https://example.org", cut.Markup);
	}
}
