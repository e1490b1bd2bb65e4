/*
 * Renders a two-pane report-plugin picker: a grid of clickable cards on the left and a details
 * panel with a Next button on the right. The plugin list comes from the cascaded DataService when
 * the component initializes, and it is replaced whenever that service raises its update event. The
 * subscription is removed in Dispose. Clicking a card sets SelectedPlugin and reports it through
 * SelectedPluginChanged so a parent can bind it two-way, and the card whose Id matches the
 * selection is drawn outlined. Next stays disabled until a plugin is selected and then only
 * forwards the click to OnNextClick.
 */
using System.Collections.Generic;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Shared.Blazor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Pages
{
    public class CreateNewReport : ComponentBase, IDisposable
    {
        [Inject]
        private ICacheLocalesService CacheTR { get; set; }
        /// <summary>
        /// Starts as a fresh LocalesService so the render tree can index it during the first
        /// render, before OnInitialized swaps in the cached translations.
        /// </summary>
        private ILocalesService TR = new LocalesService();

        [CascadingParameter]
        public DataService Data { get; set; }

        [Parameter]
        public ReportPlugin SelectedPlugin { get; set; }
        [Parameter]
        public EventCallback<ReportPlugin> SelectedPluginChanged { get; set; }
        [Parameter]
        public EventCallback OnNextClick { get; set; }

        /// <summary>
        /// Null means the list has not been fetched yet, and the grid shows a LoadingBox instead of
        /// cards while it stays null.
        /// </summary>
        private List<ReportPlugin> _plugins;

        /// <summary>
        /// The sequence numbers are constants tied to code positions, which Blazor uses to diff
        /// renders. Every card in the loop reuses 11–29, so keep the numbers increasing within each
        /// builder when adding frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "Style", "height: calc(100% - 64px); overflow: scroll");
            builder.AddComponentParameter(2, "Class", "d-flex py-2");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(outer =>
            {
                outer.OpenComponent<MudContainer>(4);
                outer.AddComponentParameter(5, "Fixed", true);
                outer.AddComponentParameter(6, "Style", "max-height:100%; overflow: scroll;");
                outer.AddAttribute(7, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<MudGrid>(8);
                    container.AddComponentParameter(9, "Justify", Justify.Center);
                    container.AddAttribute(10, "ChildContent", (RenderFragment)(grid =>
                    {
                        if (_plugins != null)
                        {
                            foreach (var plugin in _plugins)
                            {
                                grid.OpenComponent<MudItem>(11);
                                grid.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
                                {
                                    item.OpenComponent<MudPaper>(13);
                                    // The lambda captures the foreach variable, which C# scopes to
                                    // each iteration, so each card selects its own plugin rather
                                    // than the last one in the list.
                                    item.AddComponentParameter(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Plugin_OnClick(plugin)));
                                    item.AddComponentParameter(15, "Elevation", 4);
                                    // Evaluated on every render, so the outline moves to the newly
                                    // clicked card once the click triggers a re-render.
                                    item.AddComponentParameter(16, "Outlined", IsCardOutlined(plugin));
                                    item.AddComponentParameter(17, "Class", "d-flex flex-column align-center pa-4");
                                    item.AddComponentParameter(18, "Width", "250px");
                                    item.AddComponentParameter(19, "Height", "250px");
                                    item.AddAttribute(20, "ChildContent", (RenderFragment)(card =>
                                    {
                                        card.OpenComponent<MudImage>(21);
                                        card.AddComponentParameter(22, "Src", plugin.Icon);
                                        card.AddComponentParameter(23, "Width", (int?)128);
                                        card.AddComponentParameter(24, "Height", (int?)128);
                                        card.CloseComponent();
                                        card.AddMarkupContent(25, "\n\t\t\t\t\t\t\t");
                                        card.OpenComponent<MudText>(26);
                                        card.AddComponentParameter(27, "Typo", Typo.h6);
                                        card.AddAttribute(28, "ChildContent", (RenderFragment)(text =>
                                        {
                                            text.AddContent(29, plugin.Name);
                                        }));
                                        card.CloseComponent();
                                    }));
                                    item.CloseComponent();
                                }));
                                grid.CloseComponent();
                            }
                        }
                        else
                        {
                            // The loading placeholder is the grid's only child while _plugins is
                            // null. A fetched but empty list renders no cards and no placeholder.
                            grid.OpenComponent<LoadingBox>(30);
                            grid.AddComponentParameter(31, "Width", "200px");
                            grid.AddComponentParameter(32, "Height", "120px");
                            grid.AddComponentParameter(33, "Text", TR["Loading reports plugins..."]);
                            grid.CloseComponent();
                        }
                    }));
                    container.CloseComponent();
                }));
                outer.CloseComponent();
                outer.AddMarkupContent(34, "\n\t");
                outer.OpenComponent<MudPaper>(35);
                outer.AddComponentParameter(36, "Elevation", 0);
                outer.AddComponentParameter(37, "Width", "450px");
                outer.AddComponentParameter(38, "Height", "100%");
                outer.AddComponentParameter(39, "Class", "p-4 d-flex flex-column ");
                outer.AddAttribute(40, "ChildContent", (RenderFragment)(details =>
                {
                    // The name, icon and description appear only when a plugin is selected, but
                    // the MudStack below is rendered in both cases, so the Next button is always
                    // present.
                    if (SelectedPlugin != null)
                    {
                        details.OpenComponent<MudText>(41);
                        details.AddComponentParameter(42, "Typo", Typo.h6);
                        details.AddAttribute(43, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(44, SelectedPlugin.Name);
                        }));
                        details.CloseComponent();
                        details.AddMarkupContent(45, "\n\t\t\t");
                        details.OpenComponent<MudImage>(46);
                        details.AddComponentParameter(47, "Src", SelectedPlugin.Icon);
                        details.AddComponentParameter(48, "Height", (int?)200);
                        details.AddComponentParameter(49, "Width", (int?)200);
                        details.CloseComponent();
                        details.AddMarkupContent(50, "\n\t\t\t");
                        details.OpenComponent<MudText>(51);
                        details.AddAttribute(52, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(53, SelectedPlugin.Description);
                        }));
                        details.CloseComponent();
                    }
                    details.OpenComponent<MudStack>(54);
                    details.AddComponentParameter(55, "Style", "height:100%;");
                    // FlexEnd inside a full-height stack pushes the button to the bottom of the
                    // 450px details panel.
                    details.AddComponentParameter(56, "Justify", (Justify?)Justify.FlexEnd);
                    details.AddAttribute(57, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudButton>(58);
                        stack.AddComponentParameter(59, "Variant", Variant.Filled);
                        stack.AddComponentParameter(60, "Color", Color.Primary);
                        // This is the only guard on Next; Next_OnClick itself does not check
                        // SelectedPlugin.
                        stack.AddComponentParameter(61, "Disabled", SelectedPlugin == null);
                        stack.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Next_OnClick));
                        stack.AddAttribute(63, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(64, TR["Next"]);
                        }));
                        stack.CloseComponent();
                    }));
                    details.CloseComponent();
                }));
                outer.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The framework does not await an async void OnInitialized, so the first render runs with
        /// the default TR and a null _plugins. Each StateHasChanged call forces a re-render as
        /// results arrive: first for the translations, then for the plugin list, which is only read
        /// after the translation load completes.
        /// </summary>
        protected override async void OnInitialized()
        {
            TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");
            StateHasChanged();

            _plugins = Data.GetReportPlugins();
            StateHasChanged();

            // The handler is stored in a field so Dispose can detach the same delegate instance.
            // It goes through InvokeAsync because the event may be raised outside the renderer's
            // synchronization context.
            Data.OnPluginsListUpdated += _onPluginsListUpdated = (plugins) =>
            {
                _plugins = plugins;
                InvokeAsync(StateHasChanged);
            };

            base.OnInitialized();
        }

        /// <summary>
        /// Stays null until OnInitialized reaches the subscription line.
        /// </summary>
        private Action<List<ReportPlugin>> _onPluginsListUpdated;

        /// <summary>
        /// Removes the update handler so the DataService no longer calls back into a disposed
        /// component.
        /// </summary>
        public void Dispose() => Data.OnPluginsListUpdated -= _onPluginsListUpdated;

        /// <summary>
        /// Writes the [Parameter] property locally so the outline and details update immediately.
        /// It then notifies the parent without awaiting, and a parent that re-renders with a
        /// different value will overwrite the local one.
        /// </summary>
        protected void Plugin_OnClick(ReportPlugin plugin)
        {
            SelectedPlugin = plugin;
            SelectedPluginChanged.InvokeAsync(SelectedPlugin);
        }

        /// <summary>
        /// The callback is fired without being awaited, so exceptions from the parent's handler are
        /// not observed here.
        /// </summary>
        protected void Next_OnClick()
        {
            OnNextClick.InvokeAsync();
        }

        /// <summary>
        /// Compares by Id, not by reference. For example, if the selected plugin has Id 3, the card
        /// with Id 3 is outlined and all others are not. With no selection, the null-conditional
        /// yields null, so no card matches unless a plugin's own Id equals null.
        /// </summary>
        protected bool IsCardOutlined(ReportPlugin plugin){
            if(plugin.Id == SelectedPlugin?.Id)
            {
                return true;
            }
            
            return false;
        }
    }
}
