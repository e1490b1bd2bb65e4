/*
 * Renders nothing and only starts plugin loading once a signed-in user exists. OnParametersSet
 * reads the current authentication state. If the user is authenticated, it calls
 * PluginsService.InitAsync with the local and session storage services right away. Otherwise it
 * attaches AuthStateChanged to SystemService.OnAuthStateChanged, which makes the same InitAsync
 * call when a later state carries an authenticated identity.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using TordeTra.Shared.Services;
using TordeTra.Shared.Blazor.Services;
namespace TordeTra.Shell.Client.Shared
{
    public class PluginsApplier : ComponentBase
    {
        [Inject]
        ISystemService SystemService { get; set; } = null!;
        [Inject]
        IPluginsService PluginsService { get; set; } = null!;
        [Inject]
        AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
        [Inject]
        Blazored.SessionStorage.ISessionStorageService SessionStorage { get; set; } = null!;
        [Inject]
        Blazored.LocalStorage.ILocalStorageService LocalStorage { get; set; } = null!;

        /// <summary>
        /// Empty render: the component adds no markup and acts only through its lifecycle methods.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
        protected override async void OnParametersSet()
        {
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            if (!(authState.User.Identity?.IsAuthenticated ?? false))
            {
                SystemService.OnAuthStateChanged += AuthStateChanged;
            }
            else
            {
                await PluginsService.InitAsync(this.LocalStorage, SessionStorage);
            }
        }

        async void AuthStateChanged(object authState)
        {
            var user = ((AuthenticationState)authState).User;
            // A null identity or an unauthenticated one is ignored, and plugins are left as they
            // are.
            if (user.Identity == null || !(user.Identity?.IsAuthenticated ?? false))
            {
                return;
            }
            await PluginsService.InitAsync(this.LocalStorage, SessionStorage);
        }
    }
}
