// Stand-in for the host's client library/core (called members only): params of objects and of
// CreateParams, and string collections.
using Drasazo.Interop;
using static Drasazo.StandIn.Calls;

namespace Drasazo.StandIn;

internal sealed partial class Params(Dictionary<string, object> values) : BaseInterfaceImpl(false), IParams
{
    public readonly Dictionary<string, object> Values = values;

    public ParamsMarshal MakeInterop() => ((IParams)this).MakeInterop();

    public ParamsEnumeratorMarshal CreateEnumerator(out Errc ec) =>
        Run(out ec, () => ((IParamsEnumerator)new Enumerator(Values.Keys.ToList())).MakeInterop());

    public int GetInt32(string name, out Errc ec) => Run(out ec, () => ParamValues.As<int>(ParamValues.Get(Values, name)));
    public StringMarshal GetString(string name, out Errc ec) => Run(out ec, () => ParamValues.As<string>(ParamValues.Get(Values, name)).MakeInteropString());
    public Guid GetUuid(string name, out Errc ec) => Run(out ec, () => ParamValues.As<Guid>(ParamValues.Get(Values, name)));
    public DateTime GetDateTime(string name, out Errc ec) => Run(out ec, () => ParamValues.As<DateTime>(ParamValues.Get(Values, name)));
    public void SetInt32(string name, int value, out Errc ec) => Run(out ec, () => { Values[name] = value; });
    public void SetString(string name, string value, out Errc ec) => Run(out ec, () => { Values[name] = value ?? ""; });
    public void SetUuid(string name, Guid value, out Errc ec) => Run(out ec, () => { Values[name] = value; });
    public void SetDateTime(string name, DateTime value, out Errc ec) => Run(out ec, () => { Values[name] = value; });

    private sealed class Enumerator(List<string> names) : ListEnumerator<string>(names), IParamsEnumerator
    {
        public StringMarshal Current(out Errc ec) => Run(out ec, () => Item.MakeInteropString());
    }
}

internal sealed partial class StringCollection(List<string> items) : BaseInterfaceImpl(false), IStringCollection
{
    public StringCollectionMarshal MakeInterop() => ((IStringCollection)this).MakeInterop();

    public StringCollectionEnumeratorMarshal CreateEnumerator(out Errc ec) =>
        Run(out ec, () => ((IStringCollectionEnumerator)new Enumerator(items)).MakeInterop());

    private sealed class Enumerator(List<string> items) : ListEnumerator<string>(items), IStringCollectionEnumerator
    {
        public StringMarshal Current(out Errc ec) => Run(out ec, () => Item.MakeInteropString());
    }
}
