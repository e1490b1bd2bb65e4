/*
 * Builds the application's navigation drawer and keeps its login and plugin list current. On
 * initialization it reads the authentication state and runs CheckClaims. For an administrator,
 * CheckClaims validates the token's exp and userid claims plus a server lookup, then requests a
 * renewed token and stores it. A failed check removes the stored token and reloads the app root.
 * If CheckClaims returns false, a handler on SystemService.OnAuthStateChanged repeats the check
 * for later states. Init subscribes to plugin list updates and loads the plugins, and DisposeAsync
 * removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Services;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Plugins;
using MudBlazor;


namespace TordeTra.Shell.Client.Shared
{
    /// <summary>
    /// Drawer shown only to principals holding the Role claim. It lists Home plus one link per
    /// System plugin, and on start checks, renews or drops the stored login.
    /// </summary>
    public class SideBar : ComponentBase, IAsyncDisposable
    {
        [Inject]
        AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
        [Inject]
        NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        HttpClient Http { get; set; } = null!;
        [Inject]
        ILogger<SideBar> Logger { get; set; } = null!;
        [Inject]
        ISystemService SystemService { get; set; } = null!;
        [Inject]
        IPluginsService PluginsService { get; set; } = null!;
        [Inject]
        ISessionStorageService SessionStorage { get; set; } = null!;
        [Inject]
        ILocalStorageService LocalStorage { get; set; } = null!;
        [Inject]
        IDialogService Dialog { get; set; } = null!;

        /// <summary>
        /// Drives both the drawer's Open state and its compact layout. When false, the header title
        /// is dropped and paddings shrink.
        /// </summary>
        bool drawerOpen = true;
        /// <summary>
        /// Route prefix that GetPluginUri joins with a plugin's GUID.
        /// </summary>
        string pluginsUri = "Plugin";
        /// <summary>
        /// The administrator role name. AuthorizeView and CheckClaims both use it, so the drawer and the
        /// login check agree on who counts as signed in.
        /// </summary>
        readonly string Role = TordeTra.Shared.Models.Auth.UserRole.Administrator.ToString();

        /// <summary>
        /// Empty until Init runs, so only the Home link is listed before the auth check passes.
        /// </summary>
        List<IPluginInfo> plugins = new();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // With Roles set and no NotAuthorized content, users outside Role get no drawer at
            // all.
            __builder.OpenComponent<AuthorizeView>(0);
            __builder.AddComponentParameter(1, "Roles", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Role));
            __builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)((context) => (RenderTreeBuilder __builder2) =>
            {
                __builder2.OpenComponent<MudDrawer>(3);
                __builder2.AddComponentParameter(4, "Style", "top: 0; height: 100%");
                __builder2.AddComponentParameter(5, "Variant", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DrawerVariant>(DrawerVariant.Mini));
                __builder2.AddComponentParameter(6, "Elevation", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder2.AddComponentParameter(7, "ClipMode", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DrawerClipMode>(DrawerClipMode.Docked));
                __builder2.AddComponentParameter(8, "Open", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(drawerOpen));
                // Two-way binding: open or close changes made by the drawer itself are written
                // back into drawerOpen.
                __builder2.AddComponentParameter(9, "OpenChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback((object)this, __value => drawerOpen = __value, drawerOpen))));
                __builder2.AddAttribute(10, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudDrawerHeader>(11);
                    __builder3.AddComponentParameter(12, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("flex-row" + (!drawerOpen ? " px-1" : "")));
                    __builder3.AddAttribute(13, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudStack>(14);
                        __builder4.AddComponentParameter(15, "Class", "mud-width-full");
                        __builder4.AddComponentParameter(16, "Row", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder4.AddComponentParameter(17, "Justify", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Justify?>(new Justify?(Justify.SpaceBetween)));
                        __builder4.AddComponentParameter(18, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                        __builder4.AddAttribute(19, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudIconButton>(20);
                            __builder5.AddComponentParameter(21, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Icons.Material.Filled.Menu));
                            __builder5.AddComponentParameter(22, "aria-label", "menu");
                            // The menu button flips drawerOpen, and the re-render after the click
                            // collapses or expands the title and paddings.
                            __builder5.AddComponentParameter(23, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>((object)this, (Action<MouseEventArgs>)((MouseEventArgs e) => { drawerOpen = !drawerOpen; }))));
                            __builder5.CloseComponent();
                            // The title block exists only while the drawer is open; in mini mode
                            // only the menu button stays in the header.
                            if (drawerOpen)
                            {
                                __builder5.OpenComponent<MudStack>(24);
                                __builder5.AddComponentParameter(25, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                                __builder5.AddAttribute(26, "ChildContent", (RenderFragment)(__builder6 =>
                                {
                                    __builder6.OpenComponent<MudText>(27);
                                    __builder6.AddComponentParameter(28, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.h5));
                                    __builder6.AddAttribute(29, "ChildContent", (RenderFragment)(__builder7 =>
                                    {
                                        __builder7.AddContent(30, "Drasazo");
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(31, "\n\t\t\t\t\t\t\t");
                                    __builder6.OpenComponent<MudText>(32);
                                    __builder6.AddComponentParameter(33, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.button));
                                    __builder6.AddComponentParameter(34, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Color>(Color.Primary));
                                    __builder6.AddComponentParameter(35, "Align", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Align>(Align.Right));
                                    __builder6.AddAttribute(36, "ChildContent", (RenderFragment)(__builder7 =>
                                    {
                                        __builder7.AddContent(37, "Web");
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(38, "\n\n\t\t\t");
                    __builder3.OpenComponent<MudNavMenu>(39);
                    __builder3.AddComponentParameter(40, "Class", "mud-height-full overflow-auto");
                    __builder3.AddAttribute(41, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudNavLink>(42);
                        // Horizontal padding is added only when open, so collapsed links keep just
                        // vertical padding.
                        __builder4.AddComponentParameter(43, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("py-2" + (drawerOpen ? " px-4" : "")));
                        __builder4.AddComponentParameter(44, "Href", "./");
                        __builder4.AddComponentParameter(45, "Icon", "oi oi-home");
                        __builder4.AddAttribute(46, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddContent(47, " Home ");
                        }));
                        __builder4.CloseComponent();
                        // Only System plugins get a menu entry. Other plugin types are loaded but
                        // not listed here.
                        foreach (var plugin in plugins.Where(p => p.GetPluginType() == PluginType.System))
                        {
                            __builder4.OpenComponent<MudNavLink>(48);
                            __builder4.AddComponentParameter(49, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("py-2" + (drawerOpen ? " px-4" : "")));
                            // A plugin whose GetGuid returns g gets Href "Plugin?PluginId=g",
                            // resolved relative to the app's base address.
                            __builder4.AddComponentParameter(50, "Href", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetPluginUri(plugin)));
                            __builder4.AddComponentParameter(51, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(plugin.GetMenuIcon()));
                            __builder4.AddAttribute(52, "ChildContent", (RenderFragment)(__builder5 =>
                            {
                                __builder5.AddContent(53, (object)plugin.GetName());
                            }));
                            __builder4.CloseComponent();
                        }
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(54, "\n\n\t\t\t");
                    __builder3.OpenComponent<MudStack>(55);
                    // Open drawers indent the footer on the left; collapsed ones use small padding
                    // on both sides.
                    __builder3.AddComponentParameter(56, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("mud-width-full pb-2" + (drawerOpen ? " pl-6" : " px-2")));
                    __builder3.AddComponentParameter(57, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                    __builder3.AddAttribute(58, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<UserAvatar>(59);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Declared async void, so OnInitialized returns before the auth check finishes. The first
        /// render uses an empty plugin list, and Init re-renders later.
        /// </summary>
        protected override async void OnInitialized()
        {
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            if (!await CheckClaims(authState))
            {
                // Attached only when the first check fails. Every later auth state reruns
                // CheckClaims, including its token renewal or logout, and calls Init when it
                // passes.
                SystemService.OnAuthStateChanged += async (aust) =>
                {
                    var authState = (AuthenticationState)aust;
                    if (await CheckClaims(authState))
                    {
                        Init();
                    }
                };
            }
            else
            {
                Init();
            }
        }

        /// <summary>
        /// Subscribes before reading the list, so an update that arrives after the read still
        /// refreshes the drawer. StateHasChanged is needed because Init runs after awaits, outside
        /// any render triggered by the framework.
        /// </summary>
        private void Init()
        {
            PluginsService.OnPluginsListUpdated += NotifyPluginsUpdate;


            this.plugins = PluginsService.GetPlugins();

            Logger.LogDebug($"{Role} connected");

            StateHasChanged();
        }

        private string GetPluginUri(IPluginInfo plugin)
        {
            // Gives "Plugin?PluginId=" followed by the GUID's string form.
            return $"{pluginsUri}?PluginId={plugin.GetGuid()}";
        }
        /// <summary>
        /// Handler for OnPluginsListUpdated. It replaces the whole list instead of merging it, then
        /// re-renders.
        /// </summary>
        private void NotifyPluginsUpdate()
        {
            plugins = PluginsService.GetPlugins();
            StateHasChanged();
            Logger.LogDebug($"{Role} plugins updated!");
        }

        /// <summary>
        /// Unsubscribing stops PluginsService from calling NotifyPluginsUpdate on a component that
        /// is gone. Nothing else here needs async cleanup, so a completed task is returned.
        /// </summary>
        public ValueTask DisposeAsync()
        {
            PluginsService.OnPluginsListUpdated -= NotifyPluginsUpdate;
            return ValueTask.CompletedTask;
        }

        /// <summary>
        /// Three outcomes. With no Role claim, it returns false and changes nothing. With the Role
        /// claim and a valid token, it renews the token and returns true. With the Role claim and
        /// an invalid token, it logs out and returns false.
        /// </summary>
        private async Task<bool> CheckClaims(AuthenticationState authState)
        {
            var user = authState.User;
            if (user.HasClaim(ClaimTypes.Role, Role))
            {
                if (await IsJWTValid(user))
                {
                    await ExtendToken();
                    return true;
                }
                await Logout();
            }
            return false;
        }

        /// <summary>
        /// Removes the accessToken session entry and forces a full reload to "./", which restarts
        /// the client app from the root with no in-memory state carried over.
        /// </summary>
        private async Task Logout()
        {
            Logger.LogDebug($"{Role} disconnected");
            await SessionStorage.RemoveItemAsync("accessToken");
            var authstate = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            NavigationManager.NavigateTo("./", true);
        }

        /// <summary>
        /// Checks in this order: an exp claim exists, a userid claim exists, the server returns a
        /// non-null user name, and exp is later than now. The first failure returns false without
        /// running the later checks.
        /// </summary>
        private async Task<bool> IsJWTValid(ClaimsPrincipal user)
        {
            if (!user.HasClaim(x => x.Type == "exp")) return false;
            if (!user.HasClaim(x => x.Type == "userid")) return false;
            var userId = user.Claims.First(x => x.Type == "userid");
            var authProxy = new AuthProxyClient(Http);
            // A null user name from the server counts as invalid even if exp is still in the
            // future. This call goes over the injected HttpClient.
            if (await authProxy.GetUserName(false) == null) return false;
            // exp is read as Unix seconds. If parsing fails, exp stays 0, which lies in the past,
            // so the token counts as expired.
            long.TryParse(user.Claims.First(x => x.Type == "exp").Value, out var exp);

            // The comparison is strict, so a token whose exp equals the current second is already
            // rejected.
            return exp > DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        }
        /// <summary>
        /// A null token from the server leaves the stored token unchanged, and CheckClaims still
        /// reports success.
        /// </summary>
        private async Task ExtendToken()
        {
            var authProxy = new AuthProxyClient(Http);
            var token = await authProxy.ExtendToken();
            if (token != null)
            {
                await ApplyAccessToken(token);
            }
        }
        /// <summary>
        /// Writes to the same accessToken key that Logout removes, then navigates to "./" without a
        /// reload. Because CheckClaims renews after every successful check, a successful start also
        /// lands on the root address.
        /// </summary>
        private async Task ApplyAccessToken(string token)
        {
            await SessionStorage.SetItemAsStringAsync("accessToken", token!);
            var authstate = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            NavigationManager.NavigateTo("./", false);
        }
    }
}
