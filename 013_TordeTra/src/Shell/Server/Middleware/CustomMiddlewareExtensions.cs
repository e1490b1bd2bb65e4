/*
 * Registers SkippedLocalHostHttpsRedirectionMiddleware. When the server exposes
 * IServerAddressesFeature, it is passed along so the middleware can infer the HTTPS port from
 * bound addresses; otherwise the three-argument constructor is used.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.HttpsPolicy;

namespace TordeTra.Shell.Server.Middleware;

public static class CustomMiddlewareExtensions
{
    public static IApplicationBuilder UseCustomHttpsRedirection(this IApplicationBuilder app)
    {
        ArgumentNullException.ThrowIfNull(app, nameof(app));

        var serverAddressesFeature = app.ServerFeatures.Get<IServerAddressesFeature>();
        if (serverAddressesFeature is not null)
        {
            // The extra UseMiddleware argument makes activation choose the four-parameter
            // constructor.
            app.UseMiddleware<SkippedLocalHostHttpsRedirectionMiddleware>(serverAddressesFeature);
        }
        else
        {
            app.UseMiddleware<SkippedLocalHostHttpsRedirectionMiddleware>();
        }

        return app;
    }
}
