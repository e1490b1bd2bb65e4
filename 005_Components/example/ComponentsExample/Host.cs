/*
 * Implements the host-side objects that a plug-in call receives. HostConfigManager reports the
 * plug-in's name and accepts its other calls without doing anything. HostReversePath describes one
 * object's path up through a named tree, and builds interop marshals for its items each time it is
 * enumerated.
 */
using Components;
using Drasazo;
using Drasazo.Interop;
using Cm = Components.Interop.InteropExtensions;

namespace ComponentsExample;

/// <summary>
/// The host's side of a plug-in call: its config manager and the reverse path of the object the
/// call is about (from the object back to the tree root).
/// </summary>
public class HostConfigManager(string pluginName) : BaseInterfaceImpl, IConfigManager
{
    /// <summary>
    /// Returns a new interop string on each call; the receiver reads it and frees it.
    /// </summary>
    public StringMarshal GetPluginCurrentName(out Errc ec) { ec = default; return pluginName.MakeInteropString(); }
    public void SendMessageToPlugin(Arg<MsgMarshal> msg, out Errc ec) { ec = default; }
    public CmProgressDialogMarshal CreateProgressDialog(out Errc ec) { ec = default; return null; }
    public void SelectElement(string type, Guid id, string treeId, out Errc ec) { ec = default; }
}

/// <summary>
/// Items are given object first and root last; params lets callers list the tuples inline.
/// </summary>
public class HostReversePath(Guid treeId, string treeName, params (string type, Guid id)[] items) : BaseInterfaceImpl, ICmReversePathCollection
{
    public Guid GetTreeId(out Errc ec) { ec = default; return treeId; }
    public StringMarshal GetTreeName(out Errc ec) { ec = default; return treeName.MakeInteropString(); }

    public CmReversePathCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        ec = default;
        // New HostReversePathItem objects and marshals are made on every call. ToList fills the
        // list before the enumerator takes it.
        return Cm.MakeInterop(new HostReversePathEnumerator(items.Select(i => Cm.MakeInterop(new HostReversePathItem(i.type, i.id))).ToList()));
    }
}

public class HostReversePathItem(string type, Guid id) : BaseInterfaceImpl, ICmReversePathItem
{
    public StringMarshal Type(out Errc ec) { ec = default; return type.MakeInteropString(); }
    public Guid Id(out Errc ec) { ec = default; return id; }
}

public class HostReversePathEnumerator(List<CmReversePathItemMarshal> items) : ListEnumerator<CmReversePathItemMarshal>(items), ICmReversePathCollectionEnumerator;
