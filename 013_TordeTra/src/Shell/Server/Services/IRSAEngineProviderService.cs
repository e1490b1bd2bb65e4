/*
 * Supplies the server an RSAEngine; the implementation picks its key.
 */
namespace TordeTra.Shell.Server.Services;

public interface IRSAEngineProviderService
{
    TordeTra.Shared.Tools.RSA.RSAEngine GetEngine();
}
