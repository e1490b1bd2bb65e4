/*
 * Exposes a managed reverse-path enumerator to native code as a table of Cdecl function pointers.
 * Native code passes a GCHandle, as a nint, to each entry. The entry recovers the handle's target,
 * casts it to ICmReversePathCollectionEnumerator and forwards the call, passing back its result
 * and its Errc. The delegate fields, the table built from them and the pinned table address are
 * all static and are initialized in declaration order, so each field must stay below the fields it
 * reads.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop
{
public static class CmReversePathCollectionEnumeratorMethodsTable
{
  public static GuidMarshal Iid()
  {
    return (GuidMarshal)ICmReversePathCollectionEnumerator.Iid();
  }

  /// <summary>
  /// This and every other forwarding entry here need i to be a GCHandle whose target implements
  /// ICmReversePathCollectionEnumerator; otherwise the as cast yields null and the call throws
  /// NullReferenceException.
  /// </summary>
  public static uint AddReference(nint i)
  {
    return (((GCHandle)i).Target as ICmReversePathCollectionEnumerator).AddReference();
  }

  public static uint ReleaseReference(nint i)
  {
    return (((GCHandle)i).Target as ICmReversePathCollectionEnumerator).ReleaseReference();
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate void FirstDelegate(nint interop, out Errc ec);

  /// <summary>
  /// Held in a static field so the delegate stays reachable while native code holds the function
  /// pointer made from it; a collected delegate would leave that pointer dangling.
  /// </summary>
  public static FirstDelegate _first = new FirstDelegate(First);
  public static void First(nint i, out Errc ec)
  {
    (((GCHandle)i).Target as ICmReversePathCollectionEnumerator).First(out ec);
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate void NextDelegate(nint interop, out Errc ec);

  public static NextDelegate _next = new NextDelegate(Next);
  public static void Next(nint i, out Errc ec)
  {
    (((GCHandle)i).Target as ICmReversePathCollectionEnumerator).Next(out ec);
  }

  /// <summary>
  /// The bool return is marshaled as a single byte (I1) instead of the default four-byte Win32
  /// BOOL.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.I1)]
  public delegate bool EofDelegate(nint interop, out Errc ec);

  public static EofDelegate _eof = new EofDelegate(Eof);
  public static bool Eof(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmReversePathCollectionEnumerator).Eof(out ec);
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType =
    "Components.CmReversePathItemMarshaler")]
  public delegate CmReversePathItemMarshal CurrentDelegate(nint interop, out Errc ec);

  public static CurrentDelegate _current = new CurrentDelegate(Current);
  public static CmReversePathItemMarshal Current(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmReversePathCollectionEnumerator).Current(out ec);
  }

  public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
  public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
  public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
  public static CmReversePathCollectionEnumeratorVTable interopTable = new CmReversePathCollectionEnumeratorVTable {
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

  public static nint interopTablePtr = MakeTablePtr();
}
}
