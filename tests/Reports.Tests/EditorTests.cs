/*
 * Renders the reports editors' components with bUnit over the data the back end serves, and checks
 * three things. A saved preset of child items checks them again, a report generated from a
 * ReportEditor comes back as a preview in that same editor, and the Events plug-in starts only for
 * a user allowed the Reports permission. Blazor builds each test's rendering context, and Row
 * finds one tree row by its model. The last two tests await Shell.Instance, so they use the server
 * and back end started once for the run.
 */
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using TordeTra.Plugins.ReportsManager;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Pages;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Tools;
using Xunit;
using static Reports.Tests.World;

namespace Reports.Tests;

/// <summary>Translations as they are before a locale file loads: every key stands for itself.</summary>
class NoLocales : ICacheLocalesService
{
    public event Action LoadedComplete;
    /// <summary>
    /// The file path is ignored, and each call returns a new LocalesService.
    /// </summary>
    public ILocalesService GetLocalizationForFile(string filePath) => new LocalesService();
    public Task<ILocalesService> GetLocalizationForFileAsync(string filePath) => Task.FromResult<ILocalesService>(new LocalesService());
}

/// <summary>The editors' components (bUnit) over the back end's data.</summary>
public partial class ReportsTests
{
    /// <summary>
    /// Loose JS interop lets MudBlazor's JavaScript calls return defaults instead of failing the
    /// render. NoLocales is registered as a singleton so components that ask for translations get
    /// keys back as text.
    /// </summary>
    private static BunitContext Blazor()
    {
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddMudServices();
        context.Services.AddSingleton<ICacheLocalesService, NoLocales>();
        return context;
    }

    /// <summary>
    /// Single throws on no match or on several matches. Inside WaitForAssertion that throw makes
    /// the check retry until exactly one rendered row's Model matches.
    /// </summary>
    private static IRenderedComponent<FastTreeViewItem<T>> Row<T>(IRenderedComponent<IComponent> cut, Func<T, bool> which) where T : BaseElement<T> =>
        cut.FindComponents<FastTreeViewItem<T>>().Single(r => which(r.Instance.Model));

    [Fact]
    public async Task APresetOfChildItemsChecksThemAgain()
    {
        await using var blazor = Blazor();
        // The object tree as the events editor receives it: whole, from the first request.
        var objects = JsonSerializer.Deserialize<HashSet<CoreObject>>(_be.DataWithArgs(_be.Init(Events), 0, JsonSerializer.Serialize(new TreeViewPath())))!;
        var presets = new List<FastTreePreset>();
        var cut = blazor.Render(b =>
        {
            // The popover and dialog providers sit beside the tree so that its menu items and the
            // save-preset dialog have somewhere to render. Without them, the later finds on
            // .mud-menu-item and .mud-dialog would match nothing.
            b.OpenComponent<MudPopoverProvider>(0); b.CloseComponent();
            b.OpenComponent<MudDialogProvider>(1); b.CloseComponent();
            b.OpenComponent<FastTreeView<CoreObject>>(2);
            b.AddComponentParameter(3, "Data", objects);
            b.AddComponentParameter(4, "Presets", presets);
            // As the editor's OnPresetUpdate adds the preset that the back end saved.
            b.AddComponentParameter(5, "SetPresetAction", (Action<string, byte>)((json, _) => presets.Add(JsonSerializer.Deserialize<FastTreePreset>(json)!)));
            b.CloseComponent();
        });
        IRenderedComponent<FastTreeViewItem<CoreObject>> Item(Guid id) => Row<CoreObject>(cut, x => x.Id == id);
        void Menu(string item)
        {
            // Opens the tree's menu through the button holding the arrow image. Single then
            // requires exactly one menu item whose text contains the given words.
            cut.Find("button:has(img[src*='arrow_bottom_right.svg'])").Click();
            cut.FindAll(".mud-menu-item").Single(x => x.TextContent.Contains(item)).Click();
        }

        // Zone's row is awaited only after Logic's first button is clicked, so that click is what
        // makes Logic's children render. The last button of a row toggles its check.
        cut.WaitForAssertion(() => Item(Logic).FindAll("button")[0].Click());
        cut.WaitForAssertion(() => Item(Zone).FindAll("button")[^1].Click());
        Item(Door).FindAll("button")[^1].Click();
        Menu("Save current select");
        cut.WaitForAssertion(() => cut.Find(".mud-dialog input").Input("children"));
        // The Ok button is awaited until it is no longer disabled, so it is clicked only after the
        // typed name "children" has been taken.
        cut.WaitForAssertion(() => cut.FindAll(".mud-dialog button").Single(x => x.TextContent == "Ok" && !x.HasAttribute("disabled")).Click());
        cut.WaitForAssertion(() => Assert.Single(presets));
        // These second clicks clear Zone and Door again, so only applying the preset can make the
        // final check pass.
        Item(Zone).FindAll("button")[^1].Click();
        Item(Door).FindAll("button")[^1].Click();

        Menu("children");
        var logic = objects.Single(x => x.Id == Logic);
        // The Checked flags are read from the same objects that were passed as Data. Both id lists
        // are ordered, so the order of Logic's children does not matter.
        cut.WaitForAssertion(() => Assert.Equal(new[] { Door, Zone }.Order(), logic.Children.Where(x => x.Checked).Select(x => x.Id).Order()));
    }

    [Fact]
    public async Task AGeneratedReportShowsInTheTabThatGeneratedIt()
    {
        await Shell.Instance;
        await using var blazor = Blazor();
        var http = new HttpClient { BaseAddress = Shell.Http };
        var fe = new ReportsManagerPI().MakeFrontEndHubClient(this, Helpers.MakeHubUriTo(HubConstants.HubTypes.Global, Shell.Http.ToString()), Shell.Token(Backend.User), http);
        await fe.Connect();
        // Waits up to 200 × 50 ms = 10 s for the back end to become available. The wait asserts
        // nothing, so a timeout only shows up in the later steps.
        for (var i = 0; i < 200 && fe.BEConnectionState != BEClientConnectionState.Available; i++) await Task.Delay(50);
        // As the ReportsManager page makes its data service and hands it to each tab's editor.
        var proxy = new ReportsManagerFEProxy(fe);
        await proxy.Start();
        var data = new DataService(proxy, new HttpFactory(http), new Blazored.SessionStorage.SessionStorageService(blazor.JSInterop.JSRuntime), new NoLocales());
        var cut = blazor.Render(b =>
        {
            b.OpenComponent<MudPopoverProvider>(0); b.CloseComponent();
            b.OpenComponent<MudDialogProvider>(1); b.CloseComponent();
            b.OpenComponent<CascadingValue<DataService>>(2);
            b.AddComponentParameter(3, "Value", data);
            b.AddComponentParameter(4, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenComponent<ReportEditor>(5);
                c.AddComponentParameter(6, "Plugin", _be.Plugins.Single(x => x.Id == Events));
                c.CloseComponent();
            }));
            b.CloseComponent();
        });
        // The timeout is 20 s because the editor must first get its object tree through the hub
        // before any row renders.
        cut.WaitForAssertion(() => Row<CoreObject>(cut, x => x.Id == Logic).FindAll("button")[0].Click(), TimeSpan.FromSeconds(20));
        cut.WaitForAssertion(() => Row<CoreObject>(cut, x => x.Id == Zone).FindAll("button")[^1].Click());
        // Expands the event row whose children include "RT fire", then checks "RT fire" itself.
        // The toolbar's first button then requests the report.
        Row<Event>(cut, x => x.Children.Any(e => e.Name == "RT fire")).FindAll("button")[0].Click();
        cut.WaitForAssertion(() => Row<Event>(cut, x => x.Name == "RT fire").FindAll("button")[^1].Click());
        cut.Find(".mud-toolbar button").Click();

        // The preview's src path shows that the report came back to this editor. The asserts that
        // follow show that no dialog was left open and that the second toolbar button is enabled
        // again.
        cut.WaitForAssertion(() => Assert.StartsWith("/ReportsFiles/getPreviewFile/", cut.Find("embed").GetAttribute("src")), TimeSpan.FromSeconds(30));
        Assert.Empty(cut.FindAll(".mud-dialog"));
        Assert.False(cut.FindAll(".mud-toolbar button")[1].HasAttribute("disabled"));

        // A proxy disposed over the same hub client hears no more of its topics.
        var heardAfterDispose = 0;
        proxy.ReportDone += _ => heardAfterDispose++;
        await proxy.DisposeAsync();
        var next = new ReportsManagerFEProxy(fe);
        await next.Start();
        var done = new TaskCompletionSource();
        next.ReportDone += _ => done.TrySetResult();
        // The list asked just before an editor starts (both ask WebCore for the user's permissions) holds up neither.
        var listed = next.GetPlugins();
        await next.RequestReport(await next.InitPlugin(Events, 0).WaitAsync(TimeSpan.FromSeconds(10)), EventsParams(false), false);
        Assert.Contains((await listed).Select(x => x.Id), x => x == Events);
        await done.Task.WaitAsync(TimeSpan.FromSeconds(30));
        // The disposed proxy's counter stays 0 even after the new proxy on the same hub client has
        // heard ReportDone.
        Assert.Equal(0, heardAfterDispose);
        await next.DisposeAsync();
    }

    [Fact]
    public async Task AReportThatNeedsThePermissionStartsOnlyForAUserWhoHasIt()
    {
        var backend = (await Shell.Instance).Backend;
        backend.Context = new("conn-3", Backend.Other.ToString());
        Assert.Equal(Guid.Empty, backend.Init(Events));
        Assert.NotEqual(Guid.Empty, backend.Init(AlarmShift));
        // The back end comes from the shared Shell, so its context is set back to the usual user
        // for the other tests.
        backend.Context = new("conn-1", Backend.User.ToString());
        Assert.NotEqual(Guid.Empty, backend.Init(Events));
    }

    /// <summary>
    /// Returns the same client for every name, so each request the DataService makes goes to
    /// Shell.Http.
    /// </summary>
    private class HttpFactory(HttpClient http) : IHttpClientFactory
    {
        public HttpClient CreateClient(string name) => http;
    }
}
