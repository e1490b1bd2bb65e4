// Stand-in for the host's client library/core (called members only): LibClient hands out the core.
// The connection and the computer id come from TordeTra.Shared's ConfigDBFileMachine (the user's
// configdb), found at run time: TordeTra.Shared references this library, not the other way round.
using Drasazo.Interop;
using Drasazo.StandIn;
using static Drasazo.PlatformException;

namespace Drasazo;

public sealed class LibClient
{
    private const string ConfigType = "TordeTra.Shared.Tools.ConfigDBFileMachine, TordeTra.Shared";

    public static LibClient Instance { get; } = new();

    private readonly object _lock = new();
    private Store _store;

    private LibClient() { }

    /// <summary>
    /// A new reference to the core (the caller disposes it). Throws PlatformException
    /// (client_core_no_init) while there is no configdb or its database does not answer.
    /// </summary>
    public CoreMarshal CoreInterface()
    {
        lock (_lock)
        {
            _store ??= OpenStore();
            return ((ICore)new Core(_store)).MakeInterop();
        }
    }

    /// <summary>Drops the connection and the session; the next CoreInterface opens them again.</summary>
    public void FreeClient()
    {
        lock (_lock)
        {
            _store?.Dispose();
            _store = null;
        }
    }

    private static Store OpenStore()
    {
        string connectionString = null;
        var compId = Guid.Empty;
        try
        {
            var type = Type.GetType(ConfigType, throwOnError: false);
            var config = type is null ? null : Activator.CreateInstance(type);
            connectionString = type?.GetProperty("ConnectionString")?.GetValue(config) as string;
            compId = type?.GetProperty("CompId")?.GetValue(config) is Guid id ? id : Guid.Empty;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"LibClient: configdb: {e.InnerException?.Message ?? e.Message}");
        }
        if (string.IsNullOrEmpty(connectionString))
            throw new PlatformException(MakeError(Errors.client_core_no_init));

        var store = new Store(connectionString, compId);
        try
        {
            using var connection = store.Source.OpenConnection();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"LibClient: database: {e.Message}");
            store.Dispose();
            throw new PlatformException(MakeError(Errors.client_core_no_init));
        }
        return store;
    }
}
