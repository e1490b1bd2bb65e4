/*
 * Publishes the native function table for a managed ICmVisualActionsCollectionEnumerator. First,
 * Next, Eof and Current each turn the incoming nint into a GCHandle, cast its target to the
 * interface and forward the call, passing its Errc out. Current hands the element back through the
 * custom marshaler named Components.CmVisualActionMarshaler. Delegates are kept in static fields
 * and the table is pinned, so the function pointers and the table address stay valid for native
 * callers.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop
{
public static class CmVisualActionsCollectionEnumeratorMethodsTable
{
  public static GuidMarshal Iid()
  {
    return (GuidMarshal)ICmVisualActionsCollectionEnumerator.Iid();
  }

  public static uint AddReference(nint i)
  {
    return (((GCHandle)i).Target as ICmVisualActionsCollectionEnumerator).AddReference();
  }

  public static uint ReleaseReference(nint i)
  {
    return (((GCHandle)i).Target as ICmVisualActionsCollectionEnumerator).ReleaseReference();
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate void FirstDelegate(nint interop, out Errc ec);

  public static FirstDelegate _first = new FirstDelegate(First);
  /// <summary>
  /// First and Next return nothing of their own, so ec is the only report native code gets from
  /// them.
  /// </summary>
  public static void First(nint i, out Errc ec)
  {
    (((GCHandle)i).Target as ICmVisualActionsCollectionEnumerator).First(out ec);
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate void NextDelegate(nint interop, out Errc ec);

  public static NextDelegate _next = new NextDelegate(Next);
  public static void Next(nint i, out Errc ec)
  {
    (((GCHandle)i).Target as ICmVisualActionsCollectionEnumerator).Next(out ec);
  }

  /// <summary>
  /// With I1 the native side receives a one-byte bool, so native callers must read one byte and not
  /// a four-byte BOOL.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.I1)]
  public delegate bool EofDelegate(nint interop, out Errc ec);

  public static EofDelegate _eof = new EofDelegate(Eof);
  public static bool Eof(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmVisualActionsCollectionEnumerator).Eof(out ec);
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType =
    "Components.CmVisualActionMarshaler")]
  public delegate CmVisualActionMarshal CurrentDelegate(nint interop, out Errc ec);

  public static CurrentDelegate _current = new CurrentDelegate(Current);
  /// <summary>
  /// If Target is not an ICmVisualActionsCollectionEnumerator, the as cast yields null and the call
  /// throws before ec is assigned.
  /// </summary>
  public static CmVisualActionMarshal Current(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmVisualActionsCollectionEnumerator).Current(out ec);
  }

  public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
  public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
  public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
  public static CmVisualActionsCollectionEnumeratorVTable interopTable = new CmVisualActionsCollectionEnumeratorVTable {
    baseVTable = new BaseVTable {
      Iid = Marshal.GetFunctionPointerForDelegate(_iid),
      AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
      ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
    },
    First = Marshal.GetFunctionPointerForDelegate(_first),
    Next = Marshal.GetFunctionPointerForDelegate(_next),
    Eof = Marshal.GetFunctionPointerForDelegate(_eof),
    Current = Marshal.GetFunctionPointerForDelegate(_current)
  };

  private static nint MakeTablePtr()
  {
    return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
  }

  /// <summary>
  /// Computed once during static initialization, after interopTable, and holds the pinned address
  /// of that table.
  /// </summary>
  public static nint interopTablePtr = MakeTablePtr();
}
}
