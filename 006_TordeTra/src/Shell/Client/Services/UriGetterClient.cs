/*
 * Turns a relative path into an absolute URI by resolving it against the app's base address
 * through the navigation manager.
 */
using TordeTra.Shared.Services;
using Microsoft.AspNetCore.Components;

namespace TordeTra.Shell.Client.Services;

public class UriGetterClient : IUriGetter
{
    private NavigationManager _navManager;
    public UriGetterClient(NavigationManager navManager)
    {
        _navManager = navManager;
    }

    public Uri GetUri(string path)
    {
        return _navManager.ToAbsoluteUri(path);
    }
}
