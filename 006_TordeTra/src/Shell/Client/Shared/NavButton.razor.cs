/*
 * Renders a large-icon MudButton that navigates to Href inside the running app and highlights
 * itself while the browser is already at that address. OnInitialized runs CheckLocation once and
 * again on every LocationChanged event. CheckLocation resolves Href to an absolute Uri, compares
 * it with the current one and swaps _style, which BuildRenderTree passes to the button's Style.
 * MakeSvgIcon turns the Icon value into an SVG image element that serves as the start icon.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;

namespace TordeTra.Shell.Client.Shared
{
    public class NavButton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudButton>(0);
            // A click goes through OnClick rather than a plain link, so NavigationManager does the
            // navigation.
            __builder.AddComponentParameter(1, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, (Action)new Action(this.OnClick))));
            __builder.AddComponentParameter(2, "StartIcon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.MakeSvgIcon(this.Icon)));
            __builder.AddComponentParameter(3, "IconSize", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size?>(new MudBlazor.Size?(MudBlazor.Size.Large)));
            __builder.AddComponentParameter(4, "IconClass", (object)"text-white");
            __builder.AddComponentParameter(5, "Class", (object)"pa-3");
            // _style is read on every render, so the highlight shows whatever CheckLocation last
            // set.
            __builder.AddComponentParameter(6, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this._style));
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<MudBlazor.MudText>(8);
                __builder2.AddComponentParameter(9, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.subtitle1));
                __builder2.AddComponentParameter(10, "Class", (object)"text-white");
                __builder2.AddAttribute(11, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(12, (object)this.Text);
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        [Inject]
        NavigationManager NavigationManager { get; set; } = null!;

        [Parameter] public string Href { get; set; } = "";

        [Parameter] public string Icon { get; set; } = "";

        [Parameter] public string Text { get; set; } = "";

        /// <summary>
        /// Holds one of only two values: the bare height limit, or the height limit plus the
        /// primary-lighten background used for the active button.
        /// </summary>
        protected string _style = "max-height: 46px";

        protected override void OnInitialized()
        {
            NavigationManager.LocationChanged += delegate (object? o, LocationChangedEventArgs args)
            {
                CheckLocation();
            };
            CheckLocation();
        }

        protected void OnClick()
        {
            // forceLoad false keeps navigation inside the running app without a full page reload.
            NavigationManager.NavigateTo(Href, forceLoad: false);
        }

        protected void CheckLocation()
        {
            var currentLocation = new Uri(NavigationManager.Uri);
            Uri href;
            try
            {
                href = new Uri(Href);
            }
            catch (UriFormatException)
            {
                href = new Uri(new Uri(NavigationManager.BaseUri), Href);
            }

            if (currentLocation == href)
            {
                _style = "max-height: 46px; background-color: var(--mud-palette-primary-lighten)";
            }
            else
            {
                _style = "max-height: 46px";
            }
            // The location event does not come from this component's own UI events, so without
            // this call the new style would not be drawn.
            StateHasChanged();
        }

        protected string MakeSvgIcon(string imgSrc)
        {
            // Returns SVG markup, not a URL. For Icon "home.svg" the result is a 24 by 24 image
            // element pointing at /assets/shell/web/home.svg.
            return $"<image width=\"24\" height=\"24\" xlink:href=\"/assets/shell/web/{imgSrc}\"/>";
        }
    }
}
