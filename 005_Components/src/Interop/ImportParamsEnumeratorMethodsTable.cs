/*
 * Exposes a managed IImportParamsEnumerator to native code as a pinned table of cdecl function
 * pointers, built the same way as the collection table. Each entry turns its IntPtr back into a
 * GCHandle, takes the target, and forwards First, Next, Eof or Current with an Errc out parameter.
 * Native callers get the table's address from interopTablePtr. That address is computed only after
 * the delegates and the table, because static initializers run in textual order.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop {
public static class ImportParamsEnumeratorMethodsTable {

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void FirstDelegate(IntPtr interop, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void NextDelegate(IntPtr interop, out Errc ec);

/// <summary>
/// Eof's bool is marshaled as one byte, true as 1 and false as 0, rather than the default four-byte
/// Win32 BOOL, so the native side must read a single byte.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
[return: MarshalAs(UnmanagedType.I1)]
 public delegate bool EofDelegate(IntPtr interop, out Errc ec);

/// <summary>
/// Current's StringMarshal result is converted for the native caller by Drasazo.StringMarshaler,
/// which is named here by its assembly-qualified type.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
 public delegate StringMarshal CurrentDelegate(IntPtr interop, out Errc ec);

public static GuidMarshal Iid(){
	return (GuidMarshal)IImportParamsEnumerator.Iid();
}

public static uint AddReference(IntPtr i){
	// A target that does not implement IImportParamsEnumerator makes obj null, so the forwarded
	// call throws.
	IImportParamsEnumerator obj = GCHandle.FromIntPtr(i).Target as IImportParamsEnumerator;
	return obj.AddReference();
}

public static uint ReleaseReference(IntPtr i){
	IImportParamsEnumerator obj = GCHandle.FromIntPtr(i).Target as IImportParamsEnumerator;
	return obj.ReleaseReference();
}

public static void First(IntPtr i, out Errc ec){
	IImportParamsEnumerator obj = GCHandle.FromIntPtr(i).Target as IImportParamsEnumerator;
	obj.First(out ec);
}

public static void Next(IntPtr i, out Errc ec){
	IImportParamsEnumerator obj = GCHandle.FromIntPtr(i).Target as IImportParamsEnumerator;
	obj.Next(out ec);
}

public static bool Eof(IntPtr i, out Errc ec){
	IImportParamsEnumerator obj = GCHandle.FromIntPtr(i).Target as IImportParamsEnumerator;
	return obj.Eof(out ec);
}

public static StringMarshal Current(IntPtr i, out Errc ec){
	IImportParamsEnumerator obj = GCHandle.FromIntPtr(i).Target as IImportParamsEnumerator;
	return obj.Current(out ec);
}

public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
public static FirstDelegate _first = new FirstDelegate(First);
public static NextDelegate _next = new NextDelegate(Next);
public static EofDelegate _eof = new EofDelegate(Eof);
public static CurrentDelegate _current = new CurrentDelegate(Current);

public static ImportParamsEnumeratorVTable interopTable = new ImportParamsEnumeratorVTable{ baseVTable = new BaseVTable{  Iid = Marshal.GetFunctionPointerForDelegate(_iid), AddReference = Marshal.GetFunctionPointerForDelegate(_addReference), ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference) }, First = Marshal.GetFunctionPointerForDelegate(_first), Next = Marshal.GetFunctionPointerForDelegate(_next), Eof = Marshal.GetFunctionPointerForDelegate(_eof), Current = Marshal.GetFunctionPointerForDelegate(_current)};

/// <summary>
/// The pinned GCHandle is not stored anywhere, so nothing can free it and the table address stays
/// fixed for the life of the process.
/// </summary>
static IntPtr MakeTablePtr(){
	return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
}
public static IntPtr interopTablePtr = MakeTablePtr();
}


}
