/*
 * Exposes managed ICmwPlugin objects to native code through a fixed table of C-callable function
 * pointers. Native callers get interopTablePtr and call each entry with an IntPtr made from a
 * GCHandle to a plugin object as the first argument. Each static method turns that handle back
 * into the object and forwards the other arguments and the out error code to the matching
 * ICmwPlugin member. The delegate types fix the calling convention and marshaling, the static
 * delegate fields bind the methods to them, and interopTable gathers their pointers. Static
 * initializers run in textual order, so delegates exist before interopTable is built, and
 * interopTable before MakeTablePtr pins it.
 */
using Drasazo;
using System;
using System.Runtime.InteropServices;

namespace Components.Interop;

/// <summary>
/// Being static, it holds one table shared by every plugin instance; which object a call reaches
/// depends only on the handle that native code passes as the first argument.
/// </summary>
public static class CmwPluginMethodsTable
{
    #region Methods

    /// <summary>
    /// Unlike the other entries, it takes no instance handle, so it reports the interface id of
    /// ICmwPlugin itself and not of any particular object.
    /// </summary>
    public static GuidMarshal Iid() => (ICmwPlugin.Iid());

    /// <summary>
    /// The parameter i must be the IntPtr form of a live GCHandle whose target implements
    /// ICmwPlugin; if the target is another type, the as cast yields null and the call throws
    /// NullReferenceException despite the null-forgiving operator.
    /// </summary>
    public static uint AddReference(IntPtr i)
    {
        // The same resolve-then-forward pattern is used by every instance entry below, so the
        // object's own AddReference decides the returned count.
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.AddReference();
    }

    public static uint ReleaseReference(IntPtr i)
    {
        // Resolves the same handle as AddReference; this wrapper only forwards the call, and what
        // happens to the object or its handle when the count drops is left to the ICmwPlugin
        // implementation.
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.ReleaseReference();
    }

    /// <summary>
    /// The plain method carries no marshaling attributes; the string conversion on return comes
    /// from the StringMarshaler declared on GetTypeIDelegate, the type this method is bound to.
    /// </summary>
    public static StringMarshal GetTypeI(IntPtr i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.GetTypeI(out ec);
    }

    /// <summary>
    /// cm and systemCore arrive already converted by custom marshalers named on
    /// OnInitPluginDelegate, while currentUserId is passed as GuidMarshal with default marshaling.
    /// </summary>
    public static void OnInitPlugin(IntPtr i, ConfigManagerMarshal cm, CoreMarshal systemCore, GuidMarshal currentUserId, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnInitPlugin(cm, systemCore, currentUserId, out ec);
    }

    public static void OnPluginMessage(IntPtr i, MsgMarshal msg, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnPluginMessage(msg, out ec);
    }

    /// <summary>
    /// VisualParams and SpecPtr have no MarshalAs on the delegate, so they cross with the default
    /// marshaling of their own types; the returned visual goes through CmwPluginVisualMarshaler.
    /// </summary>
    public static CmwPluginVisualMarshal OnInitVisual(IntPtr i, GuidMarshal id, VisualParams @params, CmReversePathCollectionMarshal pathReverseColl, SpecPtr sp, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnInitVisual(id, @params, pathReverseColl, sp, out ec);
    }

    /// <summary>
    /// Takes only the SpecPtr, with no object id or path collection, and returns a visual marshaled
    /// the same way as OnInitVisual.
    /// </summary>
    public static CmwPluginVisualMarshal OnInitParamsVisual(IntPtr i, SpecPtr sp, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnInitParamsVisual(sp, out ec);
    }

    public static void OnObjectCreated(IntPtr i, CoreObjectMarshal @object, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnObjectCreated(@object, pathReverseColl, out ec);
    }

    /// <summary>
    /// newChildType was decoded from a null-terminated UTF-8 string by the delegate's LPUTF8Str
    /// attribute; the bool result goes back as a single byte.
    /// </summary>
    public static bool OnQueryCreateChild(IntPtr i, GuidMarshal id, string newChildType, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnQueryCreateChild(id, newChildType, pathReverseColl, out ec);
    }

    /// <summary>
    /// The QueryUserDelete result has no MarshalAs on its delegate, so it is returned with the
    /// default marshaling of that type.
    /// </summary>
    public static QueryUserDelete OnQueryDeleteObject(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnQueryDeleteObject(id, pathReverseColl, out ec);
    }

    public static bool OnQueryRemoveObject(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnQueryRemoveObject(id, pathReverseColl, out ec);
    }

    /// <summary>
    /// The parent is identified by both its type string (UTF-8 on the native side) and its
    /// GuidMarshal id; the bool answer is returned as one byte.
    /// </summary>
    public static bool OnQueryChangeParentObject(IntPtr i, GuidMarshal id, string parentType, GuidMarshal parentId, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnQueryChangeParentObject(id, parentType, parentId, pathReverseColl, out ec);
    }

    /// <summary>
    /// Despite its name, pathReverseColl here is an ImportObjectsCollectionMarshal converted by
    /// ImportObjectsCollectionMarshaler, not a reverse path collection.
    /// </summary>
    public static void OnQueryImportChildren(IntPtr i, GuidMarshal id, ImportObjectsCollectionMarshal pathReverseColl, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnQueryImportChildren(id, pathReverseColl, out ec);
    }
    /// <summary>
    /// Same arguments as OnParentChanged; the two are distinct table entries, and this wrapper
    /// imposes no order between them.
    /// </summary>
    public static void OnPreParentChanged(IntPtr i, GuidMarshal id, string parentType, GuidMarshal parentId, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnPreParentChanged(id, parentType, parentId, out ec);
    }

    public static void OnParentChanged(IntPtr i, GuidMarshal id, string parentType, GuidMarshal parentId, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnParentChanged(id, parentType, parentId, out ec);
    }

    /// <summary>
    /// The feature argument is passed as SupportedFeatures with default marshaling; the bool reply
    /// is returned as one byte, like the other query entries.
    /// </summary>
    public static bool IsSupportFeature(IntPtr i, GuidMarshal id, SupportedFeatures feature, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.IsSupportFeature(id, feature, pathReverseColl, out ec);
    }

    public static void GetDefaultNewObjectParams(IntPtr i, string parentType, GuidMarshal parentId, ParamsMarshal @params, string name, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.GetDefaultNewObjectParams(parentType, parentId, @params, name, out ec);
    }

    /// <summary>
    /// command is a 32-bit integer passed through unchanged; the object id tells the plugin which
    /// object the command targets.
    /// </summary>
    public static void OnCommand(IntPtr i, GuidMarshal id, Int32 command, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OnCommand(id, command, out ec);
    }

    /// <summary>
    /// The returned StringCollectionMarshal is converted for native code by
    /// StringCollectionMarshaler, declared on GetAdditionalIconsDelegate.
    /// </summary>
    public static StringCollectionMarshal GetAdditionalIcons(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.GetAdditionalIcons(id, pathReverseColl, out ec);
    }

    public static StringMarshal GetAdditionalName(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.GetAdditionalName(id, pathReverseColl, out ec);
    }

    /// <summary>
    /// Takes only the object id, with no path collection, unlike GetAdditionalIcons and
    /// GetAdditionalName.
    /// </summary>
    public static StringMarshal OverrideMainIcon(IntPtr i, GuidMarshal id, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.OverrideMainIcon(id, out ec);
    }

    /// <summary>
    /// The returned actions collection is converted by CmVisualActionsCollectionMarshaler, named by
    /// string on the delegate.
    /// </summary>
    public static CmVisualActionsCollectionMarshal GetAdditionalContextMenu(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.GetAdditionalContextMenu(id, pathReverseColl, out ec);
    }

    public static StringMarshal GetSortName(IntPtr i, GuidMarshal id, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ICmwPlugin)!.GetSortName(id, out ec);
    }
    #endregion

    #region Interop
    // This is where we create the actual table to be used from native code

    /// <summary>
    /// Delegate for the GetType method.
    /// </summary>
    /// <returns>The type string.</returns>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAsAttribute(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// MarshalType given as a string is looked up by type name at run time, so renaming or moving
    /// Components.ConfigManagerMarshaler breaks this with no compile error; MarshalTypeRef, as for
    /// CoreMarshaler, is checked by the compiler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnInitPluginDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ConfigManagerMarshaler")] ConfigManagerMarshal cm, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreMarshaler))] CoreMarshal systemCore, GuidMarshal currentUserId, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnPluginMessageDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgMarshaler))] MsgMarshal msg, out Errc ec);

    /// <summary>
    /// Each delegate here must match the native slot's signature exactly, including Cdecl, since
    /// native code calls the raw pointer with no further checks.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmwPluginVisualMarshaler")]
    public delegate CmwPluginVisualMarshal OnInitVisualDelegate(IntPtr interop, GuidMarshal id, VisualParams @params, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, SpecPtr sp, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmwPluginVisualMarshaler")]
    public delegate CmwPluginVisualMarshal OnInitParamsVisualDelegate(IntPtr interop, SpecPtr sp, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnObjectCreatedDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreObjectMarshaler))] CoreObjectMarshal @object, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    /// <summary>
    /// UnmanagedType.I1 makes the bool a one-byte value; without it the return would default to a
    /// four-byte Win32 BOOL and the native side would read a different width.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool OnQueryCreateChildDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string newChildType, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate QueryUserDelete OnQueryDeleteObjectDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool OnQueryRemoveObjectDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool OnQueryChangeParentObjectDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnQueryImportChildrenDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ImportObjectsCollectionMarshaler")] ImportObjectsCollectionMarshal pathReverseColl, out Errc ec);

    /// <summary>
    /// parentType crosses as a null-terminated UTF-8 string, the same as in OnParentChangedDelegate
    /// and OnQueryChangeParentObjectDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnPreParentChangedDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnParentChangedDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool IsSupportFeatureDelegate(IntPtr interop, GuidMarshal id, SupportedFeatures feature, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void GetDefaultNewObjectParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsMarshaler))] ParamsMarshal @params, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

    /// <summary>
    /// nint is the same type as IntPtr, so this signature still matches OnCommand, which declares
    /// IntPtr.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnCommandDelegate(nint interop, GuidMarshal id, Int32 command, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetAdditionalIconsDelegate(nint interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetAdditionalNameDelegate(nint interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal OverrideMainIconDelegate(nint interop, GuidMarshal id, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmVisualActionsCollectionMarshaler")]
    public delegate CmVisualActionsCollectionMarshal GetAdditionalContextMenuDelegate(nint interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetSortNameDelegate(nint interop, GuidMarshal id, out Errc ec);


    /// <summary>
    /// Pins interopTable so the garbage collector cannot move it and returns its address for native
    /// code to use as the table pointer.
    /// </summary>
    private static IntPtr MakeTablePtr()
    {
        // The GCHandle is neither stored nor freed, so the pin lasts for the life of the process
        // and the address stays fixed for native code that keeps it.
        GCHandle gch = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        return gch.AddrOfPinnedObject();
    }

    // Keep references to delegates to prevent garbage collection.
    public static Drasazo.Interop.BaseMethods.IidDelegate _iid = new(Iid);
    /// <summary>
    /// AddReference and ReleaseReference share the ReferenceDelegate type from Drasazo, since both
    /// take a handle and return a uint.
    /// </summary>
    public static Drasazo.Interop.BaseMethods.ReferenceDelegate _addReference = new(AddReference);
    public static Drasazo.Interop.BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);

    /// <summary>
    /// Bound to GetTypeI, filling the table's GetTypeI slot.
    /// </summary>
    public static GetTypeIDelegate _getType = new(GetTypeI);
    public static OnInitPluginDelegate _onInitPlugin = new(OnInitPlugin);
    public static OnPluginMessageDelegate _onPluginMessage = new(OnPluginMessage);
    public static OnInitVisualDelegate _onInitVisual = new(OnInitVisual);
    public static OnInitParamsVisualDelegate _onInitParamsVisual = new(OnInitParamsVisual);
    public static OnObjectCreatedDelegate _onObjectCreated = new(OnObjectCreated);
    public static OnQueryCreateChildDelegate _onQueryCreateChild = new(OnQueryCreateChild);
    public static OnQueryDeleteObjectDelegate _onQueryDeleteObject = new(OnQueryDeleteObject);
    public static OnQueryRemoveObjectDelegate _onQueryRemoveObject = new(OnQueryRemoveObject);
    public static OnQueryChangeParentObjectDelegate _onQueryChangeParentObject = new(OnQueryChangeParentObject);
    public static OnQueryImportChildrenDelegate _onQueryImportChildren = new(OnQueryImportChildren);
    public static OnPreParentChangedDelegate _onPreParentChanged = new(OnPreParentChanged);
    public static OnParentChangedDelegate _onParentChanged = new(OnParentChanged);
    public static IsSupportFeatureDelegate _isSupportFeature = new(IsSupportFeature);
    public static GetDefaultNewObjectParamsDelegate _getDefaultNewObjectParams = new(GetDefaultNewObjectParams);
    public static OnCommandDelegate _onCommand = new(OnCommand);
    public static GetAdditionalIconsDelegate _getAdditionalIcons = new(GetAdditionalIcons);
    public static GetAdditionalNameDelegate _getAdditionalName = new(GetAdditionalName);
    public static OverrideMainIconDelegate _overrideMainIcon = new(OverrideMainIcon);
    public static GetAdditionalContextMenuDelegate _getAdditionalContextMenu = new(GetAdditionalContextMenu);
    /// <summary>
    /// These fields must not be reassigned: the table holds pointers taken once at initialization,
    /// so a new delegate would not reach native code and the old one, whose pointer is still in the
    /// table, could be collected.
    /// </summary>
    public static GetSortNameDelegate _getSortName = new(GetSortName);

    /// <summary>
    /// Built from the fields above, which must be declared earlier so their initializers have
    /// already run; a pointer taken from a null field would fail during type initialization.
    /// </summary>
    public static CmwPluginVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        GetTypeI = Marshal.GetFunctionPointerForDelegate(_getType),
        OnInitPlugin = Marshal.GetFunctionPointerForDelegate(_onInitPlugin),
        OnPluginMessage = Marshal.GetFunctionPointerForDelegate(_onPluginMessage),
        OnInitVisual = Marshal.GetFunctionPointerForDelegate(_onInitVisual),
        OnInitParamsVisual = Marshal.GetFunctionPointerForDelegate(_onInitParamsVisual),
        OnObjectCreated = Marshal.GetFunctionPointerForDelegate(_onObjectCreated),
        OnQueryCreateChild = Marshal.GetFunctionPointerForDelegate(_onQueryCreateChild),
        OnQueryDeleteObject = Marshal.GetFunctionPointerForDelegate(_onQueryDeleteObject),
        OnQueryRemoveObject = Marshal.GetFunctionPointerForDelegate(_onQueryRemoveObject),
        OnQueryChangeParentObject = Marshal.GetFunctionPointerForDelegate(_onQueryChangeParentObject),
        OnQueryImportChildren = Marshal.GetFunctionPointerForDelegate(_onQueryImportChildren),
        OnPreParentChanged = Marshal.GetFunctionPointerForDelegate(_onPreParentChanged),
        OnParentChanged = Marshal.GetFunctionPointerForDelegate(_onParentChanged),
        IsSupportFeature = Marshal.GetFunctionPointerForDelegate(_isSupportFeature),
        GetDefaultNewObjectParams = Marshal.GetFunctionPointerForDelegate(_getDefaultNewObjectParams),
        OnCommand = Marshal.GetFunctionPointerForDelegate(_onCommand),
        GetAdditionalIcons = Marshal.GetFunctionPointerForDelegate(_getAdditionalIcons),
        GetAdditionalName = Marshal.GetFunctionPointerForDelegate(_getAdditionalName),
        OverrideMainIcon = Marshal.GetFunctionPointerForDelegate(_overrideMainIcon),
        GetAdditionalContextMenu = Marshal.GetFunctionPointerForDelegate(_getAdditionalContextMenu),
        GetSortName = Marshal.GetFunctionPointerForDelegate(_getSortName),
    };

    /// <summary>
    /// Must stay after interopTable, because MakeTablePtr reads interopTable while static fields
    /// are initialized in declaration order; placed earlier, it would pin an unfilled table.
    /// </summary>
    public static IntPtr interopTablePtr = MakeTablePtr();
    #endregion
}
