/*
 * Implements a component-manager plug-in whose only real behaviour is an extra context menu.
 * OnInitPlugin must run first, because it reads the plug-in's name from the host's config manager
 * into _name. GetAdditionalContextMenu then walks the reverse path it is given and builds one
 * ExampleAction per item. It wraps them in ExampleActions, which hands out an
 * ExampleActionsEnumerator over that same list. Every other callback reports success and gives a
 * permissive answer or null.
 */
using Components;
using Drasazo;
using Drasazo.Interop;
using Cm = Components.Interop.InteropExtensions;

namespace ComponentsExample;

/// <summary>
/// A component-manager plug-in: takes its name from the host's config manager and offers one
/// context-menu action per object on the reverse path it is given.
/// </summary>
public class ExamplePlugin : BaseInterfaceImpl, ICmPlugin
{
    /// <summary>
    /// Null until OnInitPlugin sets it, or if the host returns no name; interpolation then renders
    /// it as empty, giving labels like ": select camera".
    /// </summary>
    string _name;

    /// <summary>
    /// A new interop string is made on each call; the caller releases it, as Program does with
    /// GetAndFree.
    /// </summary>
    public StringMarshal GetTypeI(out Errc ec) { ec = default; return "example".MakeInteropString(); }

    public void OnInitPlugin(Arg<ConfigManagerMarshal> cm, Arg<CoreMarshal> systemCore, Guid currentUserId, out Errc ec)
    {
        // The host's error code is passed straight through in ec, and ?. leaves _name null when no
        // string comes back. GetAndFree reads the host's string and releases its reference.
        _name = cm.marshalObject.GetPluginCurrentName(out ec)?.GetAndFree();
    }

    public CmVisualActionsCollectionMarshal GetAdditionalContextMenu(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
    {
        var actions = new List<CmVisualActionMarshal>();
        // Items arrive in reverse-path order, from the object up to the root. Each item's type
        // string is read and released at once. The command number is actions.Count before the Add,
        // so commands run 0, 1, 2 in path order. For example, the path camera, computer, root with
        // name "Example plug-in" gives "Example plug-in: select camera" as command 0 and "Example
        // plug-in: select root" as command 2.
        foreach (var item in (ICmReversePathCollection)pathReverseColl.marshalObject)
            actions.Add(Cm.MakeInterop(new ExampleAction($"{_name}: select {item.Type().GetAndFree()}", actions.Count)));
        // An empty path is reported as cm_reverse_path_collection_bad instead of returning an
        // empty menu.
        ec = actions.Count == 0 ? ComponentsException.MakeError(ComponentsException.Errors.cm_reverse_path_collection_bad) : default;
        // The collection is made only on success; on error the caller gets null together with the
        // code.
        return ec.error == 0 ? Cm.MakeInterop(new ExampleActions(actions)) : null;
    }

    /// <summary>
    /// The remaining callbacks do nothing and report success. The query callbacks allow every
    /// create, delete, remove and parent change, and the visual, icon and name callbacks return
    /// null.
    /// </summary>
    public void OnPluginMessage(Arg<MsgMarshal> msg, out Errc ec) { ec = default; }
    public CmPluginVisualMarshal OnInitVisual(Guid id, VisualParams @params, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; return null; }
    public CmPluginVisualMarshal OnInitParamsVisual(out Errc ec) { ec = default; return null; }
    public void OnObjectCreated(Arg<CoreObjectMarshal> @object, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; }
    public bool OnQueryCreateChild(Guid id, string newChildType, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; return true; }
    public QueryUserDelete OnQueryDeleteObject(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; return QueryUserDelete.qud_possible_delete; }
    public bool OnQueryRemoveObject(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; return true; }
    public bool OnQueryChangeParentObject(Guid id, string parentType, Guid parentId, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; return true; }
    public void OnQueryImportChildren(Guid id, Arg<ImportObjectsCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; }
    public void OnPreParentChanged(Guid id, string parentType, Guid parentId, out Errc ec) { ec = default; }
    public void OnParentChanged(Guid id, string parentType, Guid parentId, out Errc ec) { ec = default; }
    /// <summary>
    /// Only has_additional_context_menu is claimed, which matches GetAdditionalContextMenu, the one
    /// callback with real behaviour.
    /// </summary>
    public bool IsSupportFeature(Guid id, SupportedFeatures feature, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; return feature == SupportedFeatures.has_additional_context_menu; }
    public void GetDefaultNewObjectParams(string parentType, Guid parentId, Arg<ParamsMarshal> @params, string name, out Errc ec) { ec = default; }
    public void OnCommand(Guid id, int command, out Errc ec) { ec = default; }
    public StringCollectionMarshal GetAdditionalIcons(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; return null; }
    public StringMarshal GetAdditionalName(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { ec = default; return null; }
    public StringMarshal OverrideMainIcon(Guid id, out Errc ec) { ec = default; return null; }
    public StringMarshal GetSortName(Guid id, out Errc ec) { ec = default; return null; }
}

/// <summary>
/// A fixed menu entry: its name and command come from the primary constructor, and it has no
/// hotkeys.
/// </summary>
public class ExampleAction(string name, int command) : BaseInterfaceImpl, ICmVisualAction
{
    public StringMarshal Name(out Errc ec) { ec = default; return name.MakeInteropString(); }
    public StringMarshal IconPath(out Errc ec) { ec = default; return "".MakeInteropString(); }
    public int Command(out Errc ec) { ec = default; return command; }
    public HotKeys Shortcuts(out Errc ec) { ec = default; return default; }
}

/// <summary>
/// Each CreateEnumerator call makes a new enumerator over the shared list, so two enumerations
/// never share a position.
/// </summary>
public class ExampleActions(List<CmVisualActionMarshal> actions) : BaseInterfaceImpl, ICmVisualActionsCollection
{
    public CmVisualActionsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec) { ec = default; return Cm.MakeInterop(new ExampleActionsEnumerator(actions)); }
}

/// <summary>
/// All enumeration behaviour comes from ListEnumerator; this class only adds the interface.
/// </summary>
public class ExampleActionsEnumerator(List<CmVisualActionMarshal> actions) : ListEnumerator<CmVisualActionMarshal>(actions), ICmVisualActionsCollectionEnumerator;
