/*
 * Renders an About dialog that shows product and company details and, optionally, a table of
 * plugin versions, building its markup by hand with RenderTreeBuilder instead of Razor.
 * OnInitializedAsync loads localized labels, then fills the public text fields and the
 * PluginsVersions dictionary from IPluginsService. It re-runs both updates whenever the service
 * raises OnPluginsListUpdated. Each builder method reads these fields at render time, so an empty
 * ProductVersion or ProductName shows MudSkeleton placeholders until the data arrives. The small
 * Add* helpers wrap each fragment in its own region, so they can number their frames from 0
 * without clashing with the caller's sequence numbers.
 */
using TordeTra.Shared;
using TordeTra.Shared.Blazor;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Plugins;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Shell.Client.Shared;

public class AboutPopup : ComponentBase
{
    /// <summary>
    /// Supplied by the enclosing MudBlazor dialog host. OK uses it to close the dialog.
    /// </summary>
    [CascadingParameter]
    private IMudDialogInstance MudDialog { get; set; }

    public string ProductName { get; set; } = "";
    public string ProductVersion { get; set; } = "";
    public string CopyrightText { get; set; } = "";
    public string CompanyInfo { get; set; } = "";
    public string Address { get; set; } = "";
    public string PhoneNumber { get; set; } = "";
    public string WebSiteName { get; set; } = "";
    public string Email { get; set; } = "";
    public string ClientVersion { get; set; } = "";
    /// <summary>
    /// Maps the display name of each plugin to a two-element array: the version at index 0 and the
    /// formatted build date at index 1, as the table row template reads them.
    /// </summary>
    public Dictionary<string, string[]> PluginsVersions { get; set; } = new Dictionary<string, string[]>();

    [Inject]
    private ICacheLocalesService CacheTR { get; set; }

    [Inject]
    private IPluginsService PluginsService { get; set; }

    /// <summary>
    /// Has one element, so the placeholder table shows one skeleton row. The row template ignores
    /// the element's value.
    /// </summary>
    private readonly int[] _skeletonPluginsArr = {2};
    /// <summary>
    /// The plugin table section renders only while this flag is true.
    /// </summary>
    private bool _isPluginsInfoListVisible = false;
    /// <summary>
    /// Starts as a plain LocalesService so the TR[...] lookups work in renders that happen before
    /// OnInitializedAsync replaces it with the cached localization.
    /// </summary>
    private ILocalesService TR = new LocalesService();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Raw markup that widens MudBlazor's small dialog class to a 630px maximum width.
        builder.AddMarkupContent(0, "<style>\n\t.mud-dialog-width-sm {\n\t\tmax-width: 630px\n\t}\n</style>\n\n");
        builder.OpenComponent<MudDialog>(1);
        builder.AddComponentParameter(2, "Class", "mud-width-full");
        // Content and actions are passed as method groups, so each render rebuilds them from the
        // current field values.
        builder.AddAttribute(3, "DialogContent", (RenderFragment)BuildDialogContent);
        builder.AddAttribute(4, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Justify", (Justify?)Justify.SpaceAround);
        builder.AddComponentParameter(2, "Row", true);
        builder.AddComponentParameter(3, "Class", "py-4");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildTitle);
        builder.CloseComponent();

        // ProductVersion stays empty until UpdateProductInfo receives product info, so it serves
        // as the "loaded" test for the whole info block.
        if (!string.IsNullOrEmpty(ProductVersion))
        {
            AddLabelledText(builder, 10, TR["Product version"], ProductVersion);
            AddInfoText(builder, 11, b => b.AddContent(0, CopyrightText));
            AddLabelledText(builder, 12, TR["Company info"], CompanyInfo);
            AddLabelledText(builder, 13, TR["Address"], Address);
            AddLabelledText(builder, 14, TR["Phone number"], PhoneNumber);
            AddInfoText(builder, 15, b =>
            {
                b.AddContent(0, TR["Web-site"]);
                b.AddContent(1, ": ");
                b.OpenComponent<MudLink>(2);
                b.AddComponentParameter(3, "Typo", Typo.body2);
                b.AddComponentParameter(4, "Href", MakeSiteLink());
                b.AddComponentParameter(5, "Target", "_blank");
                b.AddAttribute(6, "ChildContent", (RenderFragment)(l => l.AddContent(0, WebSiteName)));
                b.CloseComponent();
            });
            AddInfoText(builder, 16, b =>
            {
                b.AddContent(0, TR["Email"]);
                b.AddContent(1, ": ");
                b.OpenComponent<MudLink>(2);
                b.AddComponentParameter(3, "Typo", Typo.body2);
                b.AddComponentParameter(4, "Href", MakeEmailLink());
                b.AddAttribute(5, "ChildContent", (RenderFragment)(l => l.AddContent(0, Email)));
                b.CloseComponent();
            });
        }
        else
        {
            // Every skeleton uses sequence 20. A loop repeating one source position with one
            // sequence number is the usual pattern for the Blazor diff.
            for (int i = 0; i < 6; i++)
            {
                AddSkeleton(builder, 20, "27px", "100%");
            }
        }

        if (_isPluginsInfoListVisible)
        {
            // An empty dictionary shows a placeholder table instead of an empty one.
            if (PluginsVersions.Count != 0)
            {
                builder.OpenComponent<MudTable<KeyValuePair<string, string[]>>>(30);
                builder.AddComponentParameter(31, "Class", "my-4");
                // Rows follow the dictionary's enumeration order.
                builder.AddComponentParameter(32, "Items", (IEnumerable<KeyValuePair<string, string[]>>)PluginsVersions);
                builder.AddComponentParameter(33, "Dense", true);
                builder.AddAttribute(34, "HeaderContent", (RenderFragment)BuildPluginsHeader);
                builder.AddAttribute(35, "RowTemplate", (RenderFragment<KeyValuePair<string, string[]>>)(plugin => row =>
                {
                    AddPluginCell(row, 0, TR["Plugin"], c => c.AddContent(0, plugin.Key));
                    AddPluginCell(row, 1, TR["Version"], c => c.AddContent(0, plugin.Value[0]));
                    AddPluginCell(row, 2, TR["Build Date"], c => c.AddContent(0, plugin.Value[1]));
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudTable<int>>(40);
                builder.AddComponentParameter(41, "Class", "my-4");
                builder.AddComponentParameter(42, "Items", (IEnumerable<int>)_skeletonPluginsArr);
                builder.AddComponentParameter(43, "Dense", true);
                builder.AddAttribute(44, "HeaderContent", (RenderFragment)BuildPluginsHeader);
                builder.AddAttribute(45, "RowTemplate", (RenderFragment<int>)(_ => row =>
                {
                    AddPluginCell(row, 0, TR["Plugin"], c => AddSkeleton(c, 0, "40px", "100%"));
                    AddPluginCell(row, 1, TR["Version"], c => AddSkeleton(c, 0, "40px", "100%"));
                    AddPluginCell(row, 2, TR["Build Date"], c => AddSkeleton(c, 0, "40px", "100%"));
                }));
                builder.CloseComponent();
            }
        }
    }

    private void BuildTitle(RenderTreeBuilder builder)
    {
        // The logo is always shown. Only the product name below it falls back to a 40px by 230px
        // skeleton.
        builder.OpenComponent<MudImage>(0);
        builder.AddComponentParameter(1, "Src", "/assets/images/tordezo_logo.png");
        builder.CloseComponent();
        if (!string.IsNullOrEmpty(ProductName))
        {
            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Align", Align.Center);
            builder.AddComponentParameter(4, "Typo", Typo.h4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(b => b.AddContent(0, ProductName)));
            builder.CloseComponent();
        }
        else
        {
            AddSkeleton(builder, 6, "40px", "230px");
        }
    }

    private void BuildPluginsHeader(RenderTreeBuilder builder)
    {
        AddHeaderCell(builder, 0, TR["Plugin"]);
        AddHeaderCell(builder, 1, TR["Version"]);
        AddHeaderCell(builder, 2, TR["Build Date"]);
    }

    private void BuildDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudButton>(0);
        // Binds the OK method to the button's click through this component, so the click handler
        // runs in the component's context.
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OK));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(b => b.AddContent(0, TR["Ok"])));
        builder.CloseComponent();
    }

    private void AddLabelledText(RenderTreeBuilder builder, int sequence, string label, string value)
    {
        AddInfoText(builder, sequence, b =>
        {
            b.AddContent(0, label);
            b.AddContent(1, ": ");
            b.AddContent(2, value);
        });
    }

    private static void AddInfoText(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        // The region gives the inner frames their own sequence space, so every helper can start at
        // 0.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.body2);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTh>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(b => b.AddContent(0, title)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddPluginCell(RenderTreeBuilder builder, int sequence, string label, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTd>(0);
        builder.AddComponentParameter(1, "DataLabel", label);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddSkeleton(RenderTreeBuilder builder, int sequence, string height, string width)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudSkeleton>(0);
        builder.AddComponentParameter(1, "Height", height);
        builder.AddComponentParameter(2, "Width", width);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private string MakeEmailLink()
    {
        // Prefixes the stored address with "mailto:" as-is, so an empty Email yields a bare
        // "mailto:".
        return "mailto:" + Email;
    }

    private string MakeSiteLink()
    {
        return "https://" + WebSiteName;
    }

    protected override async Task OnInitializedAsync()
    {
        // Must finish before the first data fill, because the later labels come from this
        // localization.
        TR = await CacheTR.GetLocalizationForFileAsync("web/tordetra.tr");
        UpdatePluginsVersions();
        UpdateProductInfo();
        // The handler refreshes both data sets and then schedules a re-render through InvokeAsync.
        // This lets the event be raised from outside the renderer's context. The returned task is
        // discarded.
        PluginsService.OnPluginsListUpdated += () =>
        {
            UpdatePluginsVersions();
            UpdateProductInfo();
            _ = InvokeAsync(StateHasChanged);
        };
        // Triggers a render with the data loaded above, since the first render may have used the
        // empty defaults.
        await InvokeAsync(StateHasChanged);
    }

    protected void UpdatePluginsVersions()
    {
        List<IPluginInfo> lstPlugins = PluginsService.GetPlugins();
        // The dictionary is rebuilt from scratch on each call, so plugins that were removed
        // disappear from the table.
        PluginsVersions.Clear();
        foreach (var plugin in lstPlugins)
        {
            var fileInfo = PluginsService.GetUIPluginFileRevisionInfo(plugin.GetGuid());
            // Falls back to "unknown" when the revision info, its FInfo, or the version itself is
            // null.
            var pluginVersion = (fileInfo?.FInfo?.FileVersion) ?? "unknown";
            // A null revision date gives an empty cell. Otherwise the text is parsed and
            // reformatted as day, abbreviated month, year, hours and minutes.
            var pluginDate = (fileInfo?.FInfo?.FileRevisionDate == null) ? "" : DateTime.Parse(fileInfo?.FInfo?.FileRevisionDate).ToString("dd MMM yyyy HH:mm");
            var dictFileDescription = fileInfo?.FInfo?.FileDescription;
            var pluginName = string.Empty;
            // The name is taken from the "rus" entry of the file description when one exists. A
            // missing entry, a null FileName or an empty FileName falls back to the plugin's own
            // name on the next check.
            if (dictFileDescription != null && dictFileDescription.ContainsKey("rus")) {
                pluginName = dictFileDescription["rus"].FileName ?? string.Empty;
            }

            if (pluginName == string.Empty) {
                pluginName = plugin.GetName();
            }

            // Dictionary.Add throws if two plugins resolve to the same display name.
            PluginsVersions.Add(pluginName, [pluginVersion ?? "", pluginDate]);
        }
    }

    protected void UpdateProductInfo() {
        var prInfo = PluginsService.GetProductInfo();
        // When the service returns null, the previous values stay, and on first load the skeletons
        // remain visible.
        if (prInfo != null) {
            ProductName = prInfo.ProductName;
            ProductVersion = prInfo.ProductVersion;
            CopyrightText = prInfo.LegalCopyright;
            CompanyInfo = prInfo.CompanyName;
            Address = prInfo.CompanyAddress;
            PhoneNumber = prInfo.CompanyPhone;
            WebSiteName = prInfo.CompanySite;
            Email = prInfo.CompanyEmail;
        }
        ClientVersion = "НУ НЕТУ ПОКА(((";
    }

    /// <summary>
    /// Closes the dialog through Cancel, so the caller receives a cancelled result rather than a
    /// data result.
    /// </summary>
    private void OK() { MudDialog.Cancel(); }
}
