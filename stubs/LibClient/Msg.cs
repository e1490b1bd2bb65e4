// Stand-in for the host's client library/core (called members only): messages made by CreateMsg
// and stored by SendMsg as events_protocol rows.
using Drasazo.Interop;
using static Drasazo.StandIn.Calls;

namespace Drasazo.StandIn;

internal sealed partial class Msg() : BaseInterfaceImpl(false), IMsg
{
    public readonly Guid MessageId = Guid.NewGuid();
    public Guid ObjectId;
    public string Type = "";
    public int Action;
    public string UserType = "";
    public Guid UserId;
    public byte Flags;
    /// <summary>Params by index (e.g. -2: additional info), stored as the row's JSON params.</summary>
    public readonly Dictionary<int, object> Values = new();

    public MsgParamsMarshal Params(out Errc ec) => Run(out ec, () => ((IMsgParams)new MsgParams(Values)).MakeInterop());
    public void SetType(string type, out Errc ec) => Run(out ec, () => { Type = type ?? ""; });
    public void SetAction(int action, out Errc ec) => Run(out ec, () => { Action = action; });
    public void SetUserType(string type, out Errc ec) => Run(out ec, () => { UserType = type ?? ""; });
    public void SetUserId(Guid userId, out Errc ec) => Run(out ec, () => { UserId = userId; });
}

internal sealed partial class MsgParams(Dictionary<int, object> values) : BaseInterfaceImpl(false), IMsgParams
{
    public void SetString(int index, string value, out Errc ec) => Run(out ec, () => { values[index] = value ?? ""; });
}
