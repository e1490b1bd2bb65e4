// Plain stand-in for the report engine (FastReport), not the engine itself: only the members this
// project's code calls. A template's connection element loads only when its type is registered.
using System.Collections.Concurrent;
using FastReport.Data;

namespace FastReport.Utils;

public static class RegisteredObjects
{
    private static readonly ConcurrentDictionary<string, Type> Connections = new();

    /// <summary>Registers a connection type; templates name it by its class name.</summary>
    public static void AddConnection(Type obj, string text) => Connections[obj.Name] = obj;

    internal static DataConnectionBase CreateConnection(string typeName) =>
        Connections.TryGetValue(typeName, out var type) ? (DataConnectionBase)Activator.CreateInstance(type) : null;
}
