// Stand-in for the host's client library/core (called members only): core objects (rows of
// objects; parent, slave and reference relations are rows of links) and their collections.
using Drasazo.Interop;
using static Drasazo.PlatformException;
using static Drasazo.StandIn.Calls;

namespace Drasazo.StandIn;

internal sealed partial class CoreObject : BaseInterfaceImpl, ICoreObject
{
    private readonly Store _store;
    private readonly Guid? _compId;
    public readonly Guid Id;
    public readonly string Type;
    public string Name;
    /// <summary>The object's params; Params() hands out views of this same dictionary, Update() stores it.</summary>
    public readonly Dictionary<string, object> Values;

    public CoreObject(Store store, Guid id, string type, string name, Dictionary<string, object> values, Guid? compId) : base(false)
    {
        _store = store;
        Id = id;
        Type = type;
        Name = name ?? "";
        Values = values;
        _compId = compId;
    }

    public CoreObjectMarshal MakeInterop() => ((ICoreObject)this).MakeInterop();

    /// <summary>A separate object over the same row: every marshal handed out needs its own.</summary>
    public CoreObject Copy() => new(_store, Id, Type, Name, new Dictionary<string, object>(Values), _compId);

    public ParamsMarshal Params(out Errc ec) => Run(out ec, () => new Params(Values).MakeInterop());
    public StringMarshal GetTypeI(out Errc ec) => Run(out ec, () => Type.MakeInteropString());
    public Guid GetId(out Errc ec) => Run(out ec, () => Id);
    public StringMarshal GetName(out Errc ec) => Run(out ec, () => Name.MakeInteropString());
    public void SetName(string name, out Errc ec) => Run(out ec, () => { Name = name ?? ""; });

    public void Update(out Errc ec) => Run(out ec, () =>
    {
        if (_store.Execute("update objects set name = $1, params = $2::jsonb where id = $3 and type = $4",
                Name, ParamsJson(), Id, Type) == 0)
            throw Store.Error(Errors.core_object_not_found);
    });

    private string ParamsJson() => ParamValues.ToJson(Values);

    public CoreObjectMarshal GetParent(out Errc ec) => Run(out ec, () =>
        (_store.Objects("join links l on l.linking_obj_id = o.id where l.parent = $1 and l.linked_obj_id = $2",
            Core.ParentLink, Id).FirstOrDefault() ?? throw Store.Error(Errors.core_parent_not_found)).MakeInterop());

    public ObjectCollectionMarshal GetChildObjectsNoType(out Errc ec) => Run(out ec, () => ObjectCollection.Make(_store.Objects(
        "join links l on l.linked_obj_id = o.id where l.parent = $1 and l.linking_obj_id = $2 order by o.name", Core.ParentLink, Id)));

    public ObjectCollectionMarshal GetSlaveObjects(string type, out Errc ec) => Run(out ec, () => ObjectCollection.Make(_store.Objects(
        "join links l on l.linked_obj_id = o.id where l.parent = $1 and l.linking_obj_id = $2 and o.type = $3 order by o.name",
        Core.SlaveLink, Id, type)));

    /// <summary>A new objects row with the params' values, and its slave link from this object.</summary>
    public CoreObjectMarshal CreateSlaveObjectWParams(string type, string name, Arg<ParamsMarshal> objParams, out Errc ec) => Run(out ec, () =>
    {
        var values = new Dictionary<string, object>(Unwrap<Params>((ParamsMarshal)objParams).Values);
        var slave = new CoreObject(_store, Guid.NewGuid(), type, name, values, _compId);
        using var connection = _store.Source.OpenConnection();
        using var transaction = connection.BeginTransaction();
        using (var insert = _store.Command(connection,
                   "insert into objects (id, type, name, params, comp_id) values ($1, $2, $3, $4::jsonb, $5)",
                   [slave.Id, type, slave.Name, slave.ParamsJson(), _compId]))
            insert.ExecuteNonQuery();
        using (var link = _store.Command(connection,
                   "insert into links (linking_obj_type, linking_obj_id, linked_obj_type, linked_obj_id, parent) values ($1, $2, $3, $4, $5)",
                   [Type, Id, type, slave.Id, Core.SlaveLink]))
            link.ExecuteNonQuery();
        transaction.Commit();
        return slave.MakeInterop();
    });
}

internal sealed class ObjectCollection(List<CoreObject> objects) : BaseInterfaceImpl(false), IObjectCollection
{
    public static ObjectCollectionMarshal Make(List<CoreObject> objects) => ((IObjectCollection)new ObjectCollection(objects)).MakeInterop();

    public ObjectCollectionEnumeratorMarshal CreateEnumerator(out Errc ec) =>
        Run(out ec, () => ((IObjectCollectionEnumerator)new Enumerator(objects)).MakeInterop());

    /// <summary>Each Current is a new reference the caller disposes.</summary>
    private sealed class Enumerator(List<CoreObject> items) : ListEnumerator<CoreObject>(items), IObjectCollectionEnumerator
    {
        public CoreObjectMarshal Current(out Errc ec) => Run(out ec, () => Item.Copy().MakeInterop());
    }
}

/// <summary>First/Next/Eof over a list; the position starts at the first item, as the callers enumerate without First.</summary>
internal abstract class ListEnumerator<T>(List<T> items) : BaseInterfaceImpl(false)
{
    private int _position;
    public bool _currentCalled { get; set; }
    protected T Item => _position < items.Count ? items[_position] : throw Store.Error(Errors.client_eof);
    public void First(out Errc ec) { ec = MakeError(Errors.success); _position = 0; }
    public void Next(out Errc ec) { ec = MakeError(Errors.success); _position++; }
    public bool Eof(out Errc ec) { ec = MakeError(Errors.success); return _position >= items.Count; }
}
