// Stand-in for the host's client library/core (called members only): rights, plain links
// (links.parent = 2) and their data.
using Drasazo.Interop;
using static Drasazo.StandIn.Calls;

namespace Drasazo.StandIn;

/// <summary>A row of rights: its id and its permissions (ArcUserPermissions JSON).</summary>
internal sealed partial class CoreRights(Guid id, string permissions) : BaseInterfaceImpl(false), ICoreRights
{
    public Guid GetId(out Errc ec) => Run(out ec, () => id);
    public StringMarshal GetPermissions(out Errc ec) => Run(out ec, () => permissions.MakeInteropString());
}

/// <summary>Rows of (linking type, linking id, linked type, linked id, data).</summary>
internal sealed class Links(List<object[]> rows) : BaseInterfaceImpl(false), ILinks
{
    public LinksEnumeratorMarshal CreateEnumerator(out Errc ec) =>
        Run(out ec, () => ((ILinksEnumerator)new Enumerator(rows)).MakeInterop());

    private sealed class Enumerator(List<object[]> rows) : ListEnumerator<object[]>(rows), ILinksEnumerator
    {
        public LinkMarshal Current(out Errc ec) => Run(out ec, () => ((ILink)new Link(Item)).MakeInterop());
    }
}

internal sealed partial class Link(object[] row) : BaseInterfaceImpl(false), ILink
{
    public Guid GetLinkedId(out Errc ec) => Run(out ec, () => (Guid)row[3]);
    public StringMarshal GetLinkData(out Errc ec) => Run(out ec, () => ((string)row[4]).MakeInteropString());
}
