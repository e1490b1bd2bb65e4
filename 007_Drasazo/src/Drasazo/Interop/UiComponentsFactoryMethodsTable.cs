/*
 * Builds the native-callable function table for IUiComponentsFactory, through which native code
 * drives the managed UI. Native code can bracket layout, create, append and update components from
 * UTF-8 JSON, answer fetches, hand callables to Post and Dispatch, and query modality and font.
 * Each of the seventeen delegate fields keeps a thunk alive, and interopTable turns them into
 * cdecl pointers, base entries first. interopTablePtr then pins that table for native use. Every
 * thunk recovers the managed factory from the GCHandle passed as its first argument, forwards the
 * remaining arguments unchanged, and writes the outcome to Errc.
 */
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace Drasazo.Interop;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

public static class UiComponentsFactoryMethodsTable
{
    /// <summary>
    /// These are kept in static fields for the whole process, so the garbage collector can't
    /// reclaim a delegate whose function pointer native code still holds.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static BeginLayoutDelegate _beginLayout = BeginLayout;
    public static EndLayoutDelegate _endLayout = EndLayout;
    public static CreateDelegate _create = Create;
    public static AppendDelegate _append = Append;
    public static UpdateDelegate _update = Update;
    public static BufferUpdateDelegate _bufferUpdate = BufferUpdate;
    public static FetchResponseDelegate _fetchResponse = FetchResponse;
    public static ModalityDelegate _modality = Modality;
    public static SetFileStreamDelegate _setFileStream = SetFileStream;
    public static PostDelegate _post = Post;
    public static DispatchDelegate _dispatch = Dispatch;
    public static CreateActionDelegate _createAction = CreateAction;
    public static UpdateActionDelegate _updateAction = UpdateAction;
    public static FontDelegate _font = Font;

    /// <summary>
    /// The object-initializer names pick each slot, so the order here doesn't affect the layout,
    /// which comes from UiComponentsFactoryVTable. The delegate fields above must already be set,
    /// because static initializers run in declaration order.
    /// </summary>
    public static UiComponentsFactoryVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        BeginLayout = Marshal.GetFunctionPointerForDelegate(_beginLayout),
        EndLayout = Marshal.GetFunctionPointerForDelegate(_endLayout),
        Create = Marshal.GetFunctionPointerForDelegate(_create),
        Append = Marshal.GetFunctionPointerForDelegate(_append),
        Update = Marshal.GetFunctionPointerForDelegate(_update),
        BufferUpdate = Marshal.GetFunctionPointerForDelegate(_bufferUpdate),
        FetchResponse = Marshal.GetFunctionPointerForDelegate(_fetchResponse),
        Modality = Marshal.GetFunctionPointerForDelegate(_modality),
        SetFileStream = Marshal.GetFunctionPointerForDelegate(_setFileStream),
        Post = Marshal.GetFunctionPointerForDelegate(_post),
        Dispatch = Marshal.GetFunctionPointerForDelegate(_dispatch),
        CreateAction = Marshal.GetFunctionPointerForDelegate(_createAction),
        UpdateAction = Marshal.GetFunctionPointerForDelegate(_updateAction),
        Font = Marshal.GetFunctionPointerForDelegate(_font)
    }; // VTable interopTable
    
    public static nint interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid()
    {
        return (GuidMarshal)IUiComponentsFactory.Iid();
    }

    /// <summary>
    /// The returned count comes straight from the object's own AddReference. This thunk keeps no
    /// count of its own.
    /// </summary>
    public static uint AddReference(nint i)
    {
        return ((IUiComponentsFactory)((GCHandle)i).Target!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((IUiComponentsFactory)((GCHandle)i).Target!).ReleaseReference();
    }

    /// <summary>
    /// BeginLayout and EndLayout take only the handle. Any pairing between them is enforced by the
    /// implementation, not by this thunk.
    /// </summary>
    public static void BeginLayout(nint i, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).BeginLayout(out ec);
    }

    public static void EndLayout(nint i, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).EndLayout(out ec);
    }

    /// <summary>
    /// type is passed through as a plain int with no conversion. id and meta arrive as UTF-8
    /// strings, as declared on CreateDelegate.
    /// </summary>
    public static void Create(nint i, string id, int type, string meta, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).Create(id, type, meta, out ec);
    }

    public static void Append(nint i, string appendJson, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).Append(appendJson, out ec);
    }

    public static void Update(nint i, string updJson, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).Update(updJson, out ec);
    }

    /// <summary>
    /// buff and size are forwarded untouched as a raw address and a 64-bit length. This thunk
    /// neither reads nor copies the buffer.
    /// </summary>
    public static void BufferUpdate(nint i, string updJson, nint buff, ulong size, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).BufferUpdate(updJson, buff, size, out ec);
    }

    public static void FetchResponse(nint i, string responseJson, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).FetchResponse(responseJson, out ec);
    }

    /// <summary>
    /// The bool result is marshaled as a single byte because the return of ModalityDelegate is
    /// marked I1. That matches a one-byte native bool rather than the four-byte default.
    /// </summary>
    public static bool Modality(nint i, string id, out Errc ec)
    {
        return ((IUiComponentsFactory)((GCHandle)i).Target!).Modality(id, out ec);
    }

    public static void SetFileStream(nint i, string id, FileStreamMarshal stream, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).SetFileStream(id, stream, out ec);
    }

    /// <summary>
    /// func arrives already converted by the custom LoopCallableMarshaler named on PostDelegate.
    /// Dispatch receives its callable the same way.
    /// </summary>
    public static void Post(nint i, LoopCallableMarshal func, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).Post(func, out ec);
    }

    public static void Dispatch(nint i, LoopCallableMarshal func, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).Dispatch(func, out ec);
    }

    public static void CreateAction(nint i, string id, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).CreateAction(id, out ec);
    }

    public static void UpdateAction(nint i, string updJson, out Errc ec)
    {
        ((IUiComponentsFactory)((GCHandle)i).Target!).UpdateAction(updJson, out ec);
    }

    /// <summary>
    /// The returned StringMarshal is converted for native code by the StringMarshaler named on the
    /// return attribute of FontDelegate.
    /// </summary>
    public static StringMarshal Font(nint i, out Errc ec)
    {
        return ((IUiComponentsFactory)((GCHandle)i).Target!).Font(out ec);
    }

    /// <summary>
    /// Every delegate uses cdecl and takes the GCHandle-as-nint first. Parameters marked LPUTF8Str
    /// are read from null-terminated UTF-8 native strings.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AppendDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string appendJson, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void BeginLayoutDelegate(nint interop, out Errc ec);

    /// <summary>
    /// [Out] sits on a by-value nint, so only the address crosses the boundary. The bytes behind it
    /// are not marshaled in either direction.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void BufferUpdateDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string updJson, [Out] nint buff, ulong size, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CreateActionDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string id, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CreateDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string id, int type, [MarshalAs(UnmanagedType.LPUTF8Str)] string meta, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DispatchDelegate(nint interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.LoopCallableMarshaler")] LoopCallableMarshal func, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void EndLayoutDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FetchResponseDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseJson, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal FontDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool ModalityDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string id, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PostDelegate(nint interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.LoopCallableMarshaler")] LoopCallableMarshal func, out Errc ec);

    /// <summary>
    /// The file stream is unpacked by FileStreamMarshaler before SetFileStream sees it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetFileStreamDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.FileStreamMarshaler")] FileStreamMarshal stream, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UpdateActionDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string updJson, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UpdateDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string updJson, out Errc ec);

    /// <summary>
    /// Pins interopTable and returns its address. The GCHandle is dropped, so the pin is never
    /// released and the pointer stays valid for the whole process.
    /// </summary>
    static private nint MakeTablePtr()
    {
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    } // nint MakeTablePtr
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
