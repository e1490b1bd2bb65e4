/*
 * Builds the pinned native function table through which native code drives a managed
 * IParamsCollection. The table holds the three shared base entries, Iid, AddReference and
 * ReleaseReference, plus CreateEnumerator, CreateParams and Clear. Each entry is a cdecl pointer
 * to a static thunk. The thunk recovers the object from the GCHandle pointer passed as the first
 * argument and calls the matching interface method. Objects returned to native code pass through
 * custom marshalers named by string, and those marshalers decide the native form.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class ParamsCollectionMethodsTable
{
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ClearDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// The returned ParamsCollectionEnumeratorMarshal is converted by the marshaler named in
    /// MarshalType. The native side therefore receives whatever that marshaler produces, and the
    /// table in ParamsCollectionEnumeratorMethodsTable serves the enumerator.
    /// </summary>
    public static ParamsCollectionMethodsTable.CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsCollectionEnumeratorMarshaler")]
    public delegate ParamsCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);
    public static ParamsCollectionMethodsTable.CreateParamsDelegate _createParams = CreateParams;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")]
    public delegate ParamsMarshal CreateParamsDelegate(IntPtr interop, out Errc ec);
    public static ParamsCollectionMethodsTable.ClearDelegate _clear = Clear;
    /// <summary>
    /// Every delegate field above must already be assigned when this initializer runs. If this
    /// field were moved above them, GetFunctionPointerForDelegate would receive null and throw
    /// ArgumentNullException during type initialization.
    /// </summary>
    public static ParamsCollectionVTable interopTable = new ParamsCollectionVTable
    {
        baseVTable = new BaseVTable { Iid = Marshal.GetFunctionPointerForDelegate(_iid), AddReference = Marshal.GetFunctionPointerForDelegate(_addReference), ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference) },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
        CreateParams = Marshal.GetFunctionPointerForDelegate(_createParams),
        Clear = Marshal.GetFunctionPointerForDelegate(_clear)
    };
    public static IntPtr interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid() => (GuidMarshal)IParamsCollection.Iid();
    public static uint AddReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as IParamsCollection)!.AddReference();
    public static uint ReleaseReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as IParamsCollection)!.ReleaseReference();
    /// <summary>
    /// If the handle's target is not an IParamsCollection, "as" yields null and the call throws a
    /// NullReferenceException. The "!" only silences the compiler's nullability warning.
    /// </summary>
    public static ParamsCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsCollection)!.CreateEnumerator(out ec)!;
    public static ParamsMarshal CreateParams(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsCollection)!.CreateParams(out ec)!;
    public static void Clear(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsCollection)!.Clear(out ec);
    /// <summary>
    /// The pin is never released, which keeps interopTablePtr valid for the life of the process.
    /// </summary>
    private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
}
