/*
 * Builds a URI from the platform environment's InternalEndpoint, a slash and the given path, so
 * "api" yields that endpoint followed by "/api". It first requires the server to expose
 * IServerAddressesFeature and throws NullReferenceException otherwise.
 */
using TordeTra.Shared.Services;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using TordeTra.Shared.Tools;

namespace TordeTra.Shell.Server.Services;

public class UriGetterServer : IUriGetter
{
    private IServer _server;
    public UriGetterServer(IServer server)
    {
        this._server = server;
    }

    public Uri GetUri(string path)
    {
        IServerAddressesFeature? serverAddresses = _server.Features.Get<IServerAddressesFeature>();
        if (serverAddresses == null)
            throw new NullReferenceException("serverAddressesFeature");
        var addresses = serverAddresses.Addresses.ToList();
        return new Uri(PlatformDrasazoEnvironment.Instance.InternalEndpoint + "/" + path);
    }

}
