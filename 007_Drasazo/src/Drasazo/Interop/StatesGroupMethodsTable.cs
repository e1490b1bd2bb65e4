/*
 * Publishes a managed IStatesGroup object to native code as a pinned table of Cdecl function
 * pointers. Each entry resolves the GCHandle passed as its first argument, calls the method of the
 * same name and returns its Errc through the out parameter. CreateEnumerator is the one entry that
 * hands back another interop object, and StatesGroupEnumeratorMarshaler converts that object.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class StatesGroupMethodsTable
{
    /// <summary>
    /// The enumerator return goes through the marshaler named
    /// "Drasazo.StatesGroupEnumeratorMarshaler". nameof keeps only the last identifier, so the
    /// marshaler must stay directly in the Drasazo namespace.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = $"{nameof(Drasazo)}.{nameof(StatesGroupEnumeratorMarshaler)}")]
    public delegate StatesGroupEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// Group numbers are 32-bit here, matching the uint stateGroup that StatesMethodsTable.GetState
    /// and SetState take, while the state numbers in those methods are 16-bit.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetNumberDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = $"{nameof(Drasazo)}.{nameof(StringMarshaler)}")]
    public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetPriorityDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = $"{nameof(Drasazo)}.{nameof(StringMarshaler)}")]
    public delegate StringMarshal GetNameDelegate(IntPtr interop, out Errc ec);


    /// <summary>
    /// Kept in static fields so the delegates behind the function pointers are not collected while
    /// these fields hold them.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;
    public static GetNumberDelegate _getNumber = GetNumber;
    public static GetTypeIDelegate _getType = GetTypeI;
    public static GetPriorityDelegate _getPriority = GetPriority;
    public static GetNameDelegate _getName = GetName;

    /// <summary>
    /// Static initializers run in textual order: this table needs the delegate fields above, and
    /// interopTablePtr below needs this table.
    /// </summary>
    public static StatesGroupVTable interopTable = new StatesGroupVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
        GetNumber = Marshal.GetFunctionPointerForDelegate(_getNumber),
        GetTypeI = Marshal.GetFunctionPointerForDelegate(_getType),
        GetPriority = Marshal.GetFunctionPointerForDelegate(_getPriority),
        GetName = Marshal.GetFunctionPointerForDelegate(_getName)
    };

    public static IntPtr interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid() => (GuidMarshal)IStatesGroup.Iid();
    /// <summary>
    /// A handle whose target is not an IStatesGroup makes the as-cast yield null, so the call
    /// throws NullReferenceException.
    /// </summary>
    public static uint AddReference(IntPtr i) => (((GCHandle)i).Target as IStatesGroup)!.AddReference();
    public static uint ReleaseReference(IntPtr i) => (((GCHandle)i).Target as IStatesGroup)!.ReleaseReference();
    /// <summary>
    /// The returned enumerator is converted by the marshaler named on CreateEnumeratorDelegate.
    /// </summary>
    public static StatesGroupEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStatesGroup)!.CreateEnumerator(out ec);
    public static uint GetNumber(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStatesGroup)!.GetNumber(out ec);
    public static StringMarshal GetTypeI(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStatesGroup)!.GetTypeI(out ec);
    public static int GetPriority(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStatesGroup)!.GetPriority(out ec);
    public static StringMarshal GetName(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStatesGroup)!.GetName(out ec);

    private static IntPtr MakeTablePtr()
    {
        // The returned address stays valid because the pinned handle is not stored and so is never
        // freed.
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    }
}
