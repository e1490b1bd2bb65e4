// Stand-in for the host's client library/core (called members only): the managed core behind
// CoreMarshal. Every member the project calls works on the PostgreSQL tables of schema.sql.
using Drasazo.Interop;
using static Drasazo.PlatformException;
using static Drasazo.StandIn.Calls;

namespace Drasazo.StandIn;

public sealed partial class Core : BaseInterfaceImpl, ICore
{
    /// <summary>Link kinds of links.parent, as the report SQL reads them (1: parent of, 2: plain link).</summary>
    internal const int ParentLink = 1, PlainLink = 2, SlaveLink = 3, ReferenceLink = 4;

    private readonly Store _store;

    internal Core(Store store) : base(false) => _store = store;

    public CoreObjectMarshal GetObject(string type, Guid id, out Errc ec) =>
        Run(out ec, () => _store.Object(type, id).MakeInterop());

    public ObjectCollectionMarshal GetObjectsByType(string type, out Errc ec) =>
        Run(out ec, () => ObjectCollection.Make(_store.Objects("where o.type = $1 order by o.name", type)));

    public ObjectCollectionMarshal GetObjectsByPrototype(string prototype, out Errc ec) =>
        Run(out ec, () => ObjectCollection.Make(_store.Objects(
            "join prototypes p on p.type = o.type where p.prototype = $1 order by o.name", prototype)));

    public void DeleteObject(string type, Guid id, out Errc ec) => Run(out ec, () =>
    {
        if (_store.Execute("delete from objects where id = $1 and type = $2", id, type) == 0)
            throw Store.Error(Errors.core_object_not_found);
        _store.Execute("delete from links where linking_obj_id = $1 or linked_obj_id = $1", id);
    });

    public ParamsMarshal CreateParams(out Errc ec) => Run(out ec, () => new Params(new()).MakeInterop());

    public MsgMarshal CreateMsg(out Errc ec) => Run(out ec, () => ((IMsg)new Msg()).MakeInterop());

    /// <summary>The message becomes one events_protocol row; param -5 (actual time, µs) is filled if absent.</summary>
    public void SendMsg(Arg<MsgMarshal> msg, out Errc ec) => Run(out ec, () =>
    {
        var m = Unwrap<Msg>((MsgMarshal)msg);
        var now = DateTime.UtcNow;
        m.Values.TryAdd(-5, (now - DateTime.UnixEpoch).Ticks / 10);
        _store.Execute(
            "insert into events_protocol (event_id, dtime, type, action, id, user_type, user_id, params, msg_flags, comp_id) " +
            "values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)",
            m.MessageId, now, m.Type, m.Action, m.ObjectId, m.UserType, m.UserId, ParamValues.ToJson(m.Values), (int)m.Flags, _store.CompId);
    });

    public StringCollectionMarshal GetTypes(out Errc ec) => Run(out ec, () =>
        new StringCollection(_store.Rows("select type from types order by type").Select(r => (string)r[0]).ToList()).MakeInterop());

    public int GetSortPriorityByType(string type, out Errc ec) => Run(out ec, () => Convert.ToInt32(TypeColumn(type, "sort_priority") ?? 0));

    public StringMarshal GetImageByType(string type, out Errc ec) => Run(out ec, () => ((string)TypeColumn(type, "image") ?? "").MakeInteropString());

    private object TypeColumn(string type, string column) =>
        (_store.Rows($"select {column} from types where type = $1", type).FirstOrDefault() ?? throw Store.Error(Errors.core_type_not_found))[0];

    public ObjectCollectionMarshal GetReferencedObjects(string referrerType, Guid referrerId, out Errc ec) =>
        Run(out ec, () => ObjectCollection.Make(_store.Objects(
            "join links l on l.linked_obj_id = o.id where l.parent = $1 and l.linking_obj_type = $2 and l.linking_obj_id = $3 order by o.name",
            ReferenceLink, referrerType, referrerId)));

    public LinksMarshal GetLinksByLinkingObject(string linkingType, Guid linkingId, out Errc ec) => Run(out ec, () =>
        ((ILinks)new Links(_store.Rows(
            "select linking_obj_type, linking_obj_id, linked_obj_type, linked_obj_id, coalesce(data, '') from links " +
            "where parent = $1 and linking_obj_type = $2 and linking_obj_id = $3", PlainLink, linkingType, linkingId))).MakeInterop());

    public Guid GetLocalCompId(out Errc ec) => Run(out ec, () =>
        _store.CompId != Guid.Empty ? _store.CompId : throw Store.Error(Errors.server_db_nil_local_comp_id));

    /// <summary>Users of that computer, and global users (comp_id null).</summary>
    public ObjectCollectionMarshal GetUsersByCompId(Guid compId, out Errc ec) =>
        Run(out ec, () => ObjectCollection.Make(_store.Objects(
            "where o.type = 'user' and (o.comp_id = $1 or o.comp_id is null) order by o.name", compId)));

    public CoreObjectMarshal GetCurrentUser(out Errc ec) => Run(out ec, () =>
    {
        var user = _store.CurrentUser ?? throw Store.Error(Errors.core_not_logined);
        return _store.Object(user.Type, user.Id).MakeInterop();
    });

    public void Login(string userType, Guid userId, string passwordHash, out Errc ec) => Run(out ec, () =>
    {
        if (!PasswordMatches(userType, userId, passwordHash))
            throw Store.Error(Errors.core_login_incorrect_password);
        _store.CurrentUser = (userType, userId);
    });

    public bool CheckUserPassword(string userType, Guid userId, string passwordHash, out Errc ec) =>
        Run(out ec, () => PasswordMatches(userType, userId, passwordHash));

    /// <summary>The password is kept as the hash the callers pass (objects.password); hex case is not significant.</summary>
    private bool PasswordMatches(string userType, Guid userId, string passwordHash)
    {
        var row = _store.Rows("select password from objects where id = $1 and type = $2", userId, userType).FirstOrDefault()
            ?? throw Store.Error(Errors.core_user_not_found);
        return row[0] is string stored && string.Equals(stored, passwordHash, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The user's param "rights" (a uuid); a user without it has no rights (core_rights_not_found).</summary>
    public Guid GetUserRightsId(string userType, Guid userId, out Errc ec) => Run(out ec, () =>
    {
        var user = _store.Object(userType, userId);
        return user.Values.TryGetValue("rights", out var rights) && ParamValues.As<Guid>(rights) is var id && id != Guid.Empty
            ? id : throw Store.Error(Errors.core_rights_not_found);
    });

    public CoreRightsMarshal GetRights(Guid id, out Errc ec) => Run(out ec, () =>
    {
        var row = _store.Rows("select permissions from rights where id = $1", id).FirstOrDefault()
            ?? throw Store.Error(Errors.core_rights_not_found);
        return ((ICoreRights)new CoreRights(id, (string)row[0] ?? "")).MakeInterop();
    });

    public DbRecordsetMarshal UnsafeSqlQuery(string query, out Errc ec) =>
        Run(out ec, () => ((IDbRecordset)DbRecordset.Query(_store, query, [])).MakeInterop());

    public SqlParamsMarshal UnsafeSqlCreateParams(out Errc ec) => Run(out ec, () => ((ISqlParams)new SqlParams()).MakeInterop());

    /// <summary>The values go to the query's $1, $2, ... in the order they were set; their names are not used.</summary>
    public DbRecordsetMarshal UnsafeSqlQueryParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec) =>
        Run(out ec, () => ((IDbRecordset)DbRecordset.Query(_store, query,
            Unwrap<SqlParams>((SqlParamsMarshal)@params).Values.Select(v => v.Value).ToArray())).MakeInterop());

    /// <summary>The licence check: this stand-in holds no key, so it always answers false.</summary>
    public bool IsKey(out Errc ec)
    {
        ec = MakeError(Errors.success);
        return false;
    }
}
