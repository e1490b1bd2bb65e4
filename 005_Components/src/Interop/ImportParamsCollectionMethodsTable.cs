/*
 * Exposes a managed IImportParamsCollection to native code as a table of cdecl function pointers.
 * Each entry receives an IntPtr made from a GCHandle, recovers that handle's target and forwards
 * the call to it. Errors come back through the Errc out parameter. Static initializers run in
 * textual order: first the delegates, then the table of their pointers, then a pinned copy whose
 * address native code receives as interopTablePtr.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop {
public static class ImportParamsCollectionMethodsTable {

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.ImportParamsCollectionEnumeratorMarshaler")]
 public delegate ImportParamsCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);

public static GuidMarshal Iid(){
	return (GuidMarshal)IImportParamsCollection.Iid();
}

public static uint AddReference(IntPtr i){
	// The handle's target must implement IImportParamsCollection; otherwise the as-cast yields
	// null and the call throws.
	IImportParamsCollection obj = GCHandle.FromIntPtr(i).Target as IImportParamsCollection;
	return obj.AddReference();
}

public static uint ReleaseReference(IntPtr i){
	IImportParamsCollection obj = GCHandle.FromIntPtr(i).Target as IImportParamsCollection;
	return obj.ReleaseReference();
}

public static ImportParamsCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec){
	IImportParamsCollection obj = GCHandle.FromIntPtr(i).Target as IImportParamsCollection;
	return obj.CreateEnumerator(out ec);
}

/// <summary>
/// Delegates sit in static fields so they stay reachable, because a pointer from
/// GetFunctionPointerForDelegate is valid only while its delegate is alive.
/// </summary>
public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);

public static ImportParamsCollectionVTable interopTable = new ImportParamsCollectionVTable{ baseVTable = new BaseVTable{  Iid = Marshal.GetFunctionPointerForDelegate(_iid), AddReference = Marshal.GetFunctionPointerForDelegate(_addReference), ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference) }, CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator)};

static IntPtr MakeTablePtr(){
	return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
}
public static IntPtr interopTablePtr = MakeTablePtr();
}


}
