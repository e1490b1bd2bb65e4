using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.Extensions.Options;
using System.Globalization;

namespace TordeTra.Shell.Server.Middleware;

public class SkippedLocalHostHttpsRedirectionMiddleware
{
    /// <summary>
    /// Sentinel returned by TryGetHttpsPort when no port can be determined.
    /// </summary>
    private const int PortNotFound = -1;

    private readonly RequestDelegate _next;
    /// <summary>
    /// Computed on first access and reused for all later requests.
    /// </summary>
    private readonly Lazy<int> _httpsPort;
    private readonly int _statusCode;
    private readonly IServerAddressesFeature? _serverAddressesFeature;
    private readonly IConfiguration _config;

    public SkippedLocalHostHttpsRedirectionMiddleware(RequestDelegate next, IOptions<HttpsRedirectionOptions> options, IConfiguration config)
    {
        ArgumentNullException.ThrowIfNull(next, nameof(next));
        ArgumentNullException.ThrowIfNull(options, nameof(options));
        ArgumentNullException.ThrowIfNull(config, nameof(config));

        _next = next;
        _config = config;
        var httpsRedirectionOptions = options.Value;
        _httpsPort = httpsRedirectionOptions.HttpsPort.HasValue
            ? new Lazy<int>(httpsRedirectionOptions.HttpsPort.Value)
            : new Lazy<int>(TryGetHttpsPort);
        _statusCode = httpsRedirectionOptions.RedirectStatusCode;
    }


    public SkippedLocalHostHttpsRedirectionMiddleware(RequestDelegate next, IOptions<HttpsRedirectionOptions> options, IConfiguration config, IServerAddressesFeature serverAddressesFeature)
        : this(next, options, config)
    {
        _serverAddressesFeature = serverAddressesFeature ?? throw new ArgumentNullException(nameof(serverAddressesFeature));
    }

    public Task Invoke(HttpContext context)
    {
        if (context.Request.IsHttps)
        {
            return _next(context);
        }

        // The comparison is exact and case-sensitive, so other spellings or loopback forms are
        // redirected.
        if (context.Request.Host.Host.Equals("localhost") ||
            context.Request.Host.Host.Equals("127.0.0.1"))
        {
            return _next(context);
        }

        var port = _httpsPort.Value;

        if (port == PortNotFound)
        {
            return _next(context);
        }

        var host = context.Request.Host;

        if (port != 443)
        {
            host = new HostString(host.Host, port);
        }
        else
        {
            host = new HostString(host.Host);
        }

        var request = context.Request;
        var newUrl = UriHelper.BuildAbsolute(
            "https",
            host,
            request.PathBase,
            request.Path,
            request.QueryString);

        // The pipeline ends here: _next is not called and the response carries only the status and
        // the Location header.
        context.Response.StatusCode = _statusCode;
        context.Response.Headers.Location = newUrl;

        return Task.CompletedTask;
    }

    private int TryGetHttpsPort()
    {
        int? GetIntConfigValue(string name)
        {
            // AllowLeadingSign lets "-1" parse, and -1 equals PortNotFound, so configuring it
            // turns redirects off.
            if (!int.TryParse(_config[name], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var port))
            {
                return null;
            }
            return port;
        }

        // HTTPS_PORT takes precedence. A missing or non-integer value counts as absent and falls
        // through to ANCM_HTTPS_PORT.
        var port = GetIntConfigValue("HTTPS_PORT") ?? GetIntConfigValue("ANCM_HTTPS_PORT");

        if (port.HasValue)
        {
            return port.Value;
        }

        if (_serverAddressesFeature is null)
        {
            return PortNotFound;
        }

        foreach (var address in _serverAddressesFeature.Addresses)
        {
            var bindingAddress = BindingAddress.Parse(address);

            if (!bindingAddress.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
                continue;

            // Several https addresses on the same port are accepted; two different ports throw
            // from _httpsPort.Value during a request.
            if (port != null && port != bindingAddress.Port)
            {
                throw new InvalidOperationException("Cannot determine the https port from IServerAddressesFeature, multiple values were found. Set the desired port explicitly on HttpsRedirectionOptions.HttpsPort.");
            }
            port = bindingAddress.Port;
        }

        if (port.HasValue)
        {
            return port.Value;
        }

        return PortNotFound;
    }
}
