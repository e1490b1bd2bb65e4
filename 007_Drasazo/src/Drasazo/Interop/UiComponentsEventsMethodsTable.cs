/*
 * Gives native code the IUiComponentsEvents callbacks as a pinned table of cdecl function
 * pointers, through which native code delivers events and fetch requests as UTF-8 JSON strings.
 * Each entry is a thunk that resolves its first argument, a GCHandle, to the managed object and
 * forwards the call, reporting errors through Errc.
 */
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace Drasazo.Interop;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

public static class UiComponentsEventsMethodsTable
{
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static OnEventDelegate _onEvent = OnEvent;
    public static FetchDataDelegate _fetchData = FetchData;

    /// <summary>
    /// This table depends on the delegate fields above being set first, since static initializers
    /// run in declaration order. interopTablePtr pins it only after it is built.
    /// </summary>
    public static UiComponentsEventsVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        OnEvent = Marshal.GetFunctionPointerForDelegate(_onEvent),
        FetchData = Marshal.GetFunctionPointerForDelegate(_fetchData)
    }; // VTable interopTable
    
    public static nint interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid()
    {
        return (GuidMarshal)IUiComponentsEvents.Iid();
    }

    public static uint AddReference(nint i)
    {
        return ((IUiComponentsEvents)((GCHandle)i).Target!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((IUiComponentsEvents)((GCHandle)i).Target!).ReleaseReference();
    }

    /// <summary>
    /// evJson has already been converted from a native UTF-8 string by the LPUTF8Str attribute on
    /// OnEventDelegate. This thunk only forwards it.
    /// </summary>
    public static void OnEvent(nint i, string evJson, out Errc ec)
    {
        ((IUiComponentsEvents)((GCHandle)i).Target!).OnEvent(evJson, out ec);
    }

    public static void FetchData(nint i, string fetchJson, out Errc ec)
    {
        ((IUiComponentsEvents)((GCHandle)i).Target!).FetchData(fetchJson, out ec);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FetchDataDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string fetchJson, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnEventDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string evJson, out Errc ec);

    /// <summary>
    /// The pinning handle is never freed, so native code may keep the returned address
    /// indefinitely.
    /// </summary>
    static private nint MakeTablePtr()
    {
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    } // nint MakeTablePtr
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
