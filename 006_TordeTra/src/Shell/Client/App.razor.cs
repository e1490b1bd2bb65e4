/*
 * Builds the app root in code. A cascading authentication state wraps a router, and each matched
 * route renders through an authorizing route view with MainLayout, after which focus moves to the
 * page's h1. Unmatched routes get a localized 404 page in the same layout, with a back button that
 * calls the browser's history.back and a button linking home. Texts are read from a LocalesService
 * made at construction. Once initialization finishes, it is replaced by a cached localization file
 * and the component re-renders so the strings update.
 */
using System.Reflection.Metadata;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shell.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace TordeTra.Shell.Client
{
    /// <summary>
    /// Renders without markup, so the builder's sequence numbers must stay fixed for each call site
    /// for the renderer's diff to match frames.
    /// </summary>
    public class App : ComponentBase
    {
        [Inject]
        IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// Supplies the cached localization loaded in OnInitialized.
        /// </summary>
        [Inject]
        ICacheLocalesService CacheTR{ get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingAuthenticationState>(0);
            // The fragment gets its own builder (authContent), and its children must be written to
            // that builder, not the outer one.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(authContent =>
            {
                authContent.OpenComponent<Router>(2);
                authContent.AddComponentParameter(3, "AppAssembly", typeof(App).Assembly);
                // Found is a RenderFragment<RouteData>: given the matched route data, it returns
                // the fragment that renders that page.
                authContent.AddAttribute(4, "Found", (RenderFragment<RouteData>)(routeData => found =>
                {
                    // Applies the page's authorization, and uses MainLayout when the page declares
                    // no layout.
                    found.OpenComponent<AuthorizeRouteView>(5);
                    found.AddComponentParameter(6, "RouteData", routeData);
                    found.AddComponentParameter(7, "DefaultLayout", typeof(MainLayout));
                    found.CloseComponent();

                    // After each navigation, focus moves to the first element matching the
                    // selector, here the page's h1.
                    found.OpenComponent<FocusOnNavigate>(9);
                    found.AddComponentParameter(10, "RouteData", routeData);
                    found.AddComponentParameter(11, "Selector", "h1");
                    found.CloseComponent();
                }));
                authContent.AddAttribute(12, "NotFound", (RenderFragment)RenderNotFound);
                authContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderNotFound(RenderTreeBuilder notFound)
        {
            notFound.OpenComponent<PageTitle>(13);
            // TR is read at render time, so the title changes once the cached locales arrive and
            // the component re-renders.
            notFound.AddAttribute(14, "ChildContent", (RenderFragment)(title => title.AddContent(15, TR["Not Found"])));
            notFound.CloseComponent();

            // No route view supplies a layout on this path, so LayoutView wraps the not-found
            // content in MainLayout directly.
            notFound.OpenComponent<LayoutView>(17);
            notFound.AddComponentParameter(18, "Layout", typeof(MainLayout));
            notFound.AddAttribute(19, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<MudStack>(20);
                layout.AddComponentParameter(21, "AlignItems", AlignItems.Center);
                layout.AddAttribute(22, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudPaper>(23);
                    stack.AddComponentParameter(24, "Class", "page-not-found");
                    stack.AddComponentParameter(25, "Elevation", 0);
                    stack.AddComponentParameter(26, "Style", "background: none !important; max-width: 900px; width: 100%");
                    stack.AddAttribute(27, "ChildContent", (RenderFragment)RenderNotFoundPaper);
                    stack.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            notFound.CloseComponent();
        }

        private void RenderNotFoundPaper(RenderTreeBuilder paper)
        {
            // The first row splits the width in half. The 404 code and alert text go on the left,
            // and the logo is aligned to the end on the right.
            paper.OpenComponent<MudStack>(28);
            paper.AddComponentParameter(29, "Row", true);
            paper.AddComponentParameter(30, "Style", "width: 100%;");
            paper.AddAttribute(31, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudStack>(32);
                row.AddComponentParameter(33, "Justify", Justify.Center);
                row.AddComponentParameter(34, "Style", "width: 50%");
                row.AddAttribute(35, "ChildContent", (RenderFragment)(text =>
                {
                    text.OpenComponent<MudText>(36);
                    text.AddAttribute(37, "ChildContent", (RenderFragment)(code => code.AddContent(38, "404")));
                    text.CloseComponent();

                    text.OpenElement(40, "p");
                    // The alert role makes screen readers announce the not-found message.
                    text.AddAttribute(41, "role", "alert");
                    text.AddContent(42, TR["Not Found Text"]);
                    text.CloseElement();
                }));
                row.CloseComponent();

                row.OpenComponent<MudStack>(44);
                row.AddComponentParameter(45, "AlignItems", AlignItems.End);
                row.AddComponentParameter(46, "Style", "width: 50%");
                row.AddAttribute(47, "ChildContent", (RenderFragment)(image =>
                {
                    image.OpenComponent<MudImage>(48);
                    image.AddComponentParameter(49, "Src", "./img/AbstractUI/dravonix_logo.png");
                    image.AddComponentParameter(50, "Height", 250);
                    image.CloseComponent();
                }));
                row.CloseComponent();
            }));
            paper.CloseComponent();

            // The second row holds the two actions, aligned to the start.
            paper.OpenComponent<MudStack>(52);
            paper.AddComponentParameter(53, "Row", true);
            paper.AddComponentParameter(54, "Justify", Justify.FlexStart);
            paper.AddComponentParameter(55, "Style", "width: 100%");
            paper.AddAttribute(56, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<MudButton>(57);
                buttons.AddComponentParameter(58, "Variant", Variant.Outlined);
                buttons.AddComponentParameter(59, "Color", Color.Primary);
                buttons.AddComponentParameter(60, "Size", Size.Large);
                buttons.AddComponentParameter(61, "Style", "border-radius: 0;");
                // The callback is created with this component as receiver, so the component
                // re-renders after GoBack completes.
                buttons.AddComponentParameter(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                buttons.AddAttribute(63, "ChildContent", (RenderFragment)(label => label.AddContent(64, TR["Go Back"])));
                buttons.CloseComponent();

                buttons.OpenComponent<MudButton>(66);
                buttons.AddComponentParameter(67, "Variant", Variant.Filled);
                buttons.AddComponentParameter(68, "Color", Color.Primary);
                buttons.AddComponentParameter(69, "Size", Size.Large);
                buttons.AddComponentParameter(70, "Style", "border-radius: 0;");
                // Href makes this button navigate to the root instead of running a handler.
                buttons.AddComponentParameter(71, "Href", "/");
                buttons.AddAttribute(72, "ChildContent", (RenderFragment)(label => label.AddContent(73, TR["To Home"])));
                buttons.CloseComponent();
            }));
            paper.CloseComponent();
        }

        /// <summary>
        /// The framework does not await an async void override. The first render therefore uses the
        /// default TR, and the StateHasChanged after the await shows the loaded strings.
        /// </summary>
        protected override async void OnInitialized()
        {
            TR = await CacheTR.GetLocalizationForFileAsync("web/tordetra.tr");
            StateHasChanged();
        }

        /// <summary>
        /// Goes to the previous browser history entry through JS interop rather than routing to a
        /// fixed page.
        /// </summary>
        private async Task GoBack() => await JSRuntime.InvokeVoidAsync("history.back");

        /// <summary>
        /// Starts as a fresh LocalesService so the first render has something to look strings up
        /// in; OnInitialized replaces it.
        /// </summary>
        ILocalesService TR = new LocalesService();
    }
}
