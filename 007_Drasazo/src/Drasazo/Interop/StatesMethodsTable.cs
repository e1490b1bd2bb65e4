/*
 * Gives native code read and write access to a managed IStates object through a pinned table of
 * Cdecl function pointers. Each entry resolves the GCHandle passed as its first argument and
 * forwards to the method of the same name, reporting status through the out Errc. States are read
 * and written one group at a time, and there is also a string form that GetData reads and SetData
 * writes.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class StatesMethodsTable
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetCountDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// stateGroup is a 32-bit group number and the state is a 16-bit value, the same widths that
    /// StatesGroupMethodsTable.GetNumber and StateInfoMethodsTable.GetNumber return.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate ushort GetStateDelegate(IntPtr interop, uint stateGroup, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetStateDelegate(IntPtr interop, uint stateGroup, ushort value, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = $"{nameof(Drasazo)}.{nameof(StringMarshaler)}")]
    public delegate StringMarshal GetDataDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// The incoming text is converted from a native UTF-8 string to a managed string before SetData
    /// forwards it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetDataDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    /// <summary>
    /// Static fields keep the delegates alive for as long as native code may call the table
    /// entries.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static GetCountDelegate _getCount = GetCount;
    public static GetStateDelegate _getState = GetState;
    public static SetStateDelegate _setState = SetState;
    public static GetDataDelegate _getData = GetData;
    public static SetDataDelegate _setData = SetData;

    /// <summary>
    /// Declared after the delegates it reads and before interopTablePtr, which pins it. Reordering
    /// these fields would break the static initialization.
    /// </summary>
    public static StatesVTable interopTable = new StatesVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        GetCount = Marshal.GetFunctionPointerForDelegate(_getCount),
        GetState = Marshal.GetFunctionPointerForDelegate(_getState),
        SetState = Marshal.GetFunctionPointerForDelegate(_setState),
        GetData = Marshal.GetFunctionPointerForDelegate(_getData),
        SetData = Marshal.GetFunctionPointerForDelegate(_setData)
    };

    public static IntPtr interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid() => (GuidMarshal)IStates.Iid();
    /// <summary>
    /// A handle whose target is not an IStates makes the as-cast yield null, and the call then
    /// throws NullReferenceException.
    /// </summary>
    public static uint AddReference(IntPtr i) => (((GCHandle)i).Target as IStates)!.AddReference();
    public static uint ReleaseReference(IntPtr i) => (((GCHandle)i).Target as IStates)!.ReleaseReference();
    public static uint GetCount(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStates)!.GetCount(out ec);
    public static ushort GetState(IntPtr i, uint stateGroup, out Errc ec) => (((GCHandle)i).Target as IStates)!.GetState(stateGroup, out ec);
    public static void SetState(IntPtr i, uint stateGroup, ushort value, out Errc ec) => (((GCHandle)i).Target as IStates)!.SetState(stateGroup, value, out ec);
    public static StringMarshal GetData(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStates)!.GetData(out ec);
    public static void SetData(IntPtr i, string data, out Errc ec) => (((GCHandle)i).Target as IStates)!.SetData(data, out ec);

    private static IntPtr MakeTablePtr()
    {
        // The handle is discarded, so the table remains pinned and its address stays fixed.
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    }
}
