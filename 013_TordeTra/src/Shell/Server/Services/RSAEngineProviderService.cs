/*
 * Creates one RSAEngine with a new private key per service instance and hands out that same engine
 * on every call.
 */
using TordeTra.Shared.Tools;

namespace TordeTra.Shell.Server.Services;

public class RSAEngineProviderService : IRSAEngineProviderService
{
    private TordeTra.Shared.Tools.RSA.RSAEngine _engine=new(new Shared.Tools.RSA.RSAPrivateKey(2048));

    public TordeTra.Shared.Tools.RSA.RSAEngine GetEngine()
    {
        return _engine;
    }
}
