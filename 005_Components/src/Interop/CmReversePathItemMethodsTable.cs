/*
 * Gives native code a function table for a managed ICmReversePathItem, whose two entries return
 * the item's type as a string and its id as a GUID through the Drasazo custom marshalers. As in
 * the other tables, native code passes a GCHandle as a nint, and each entry casts the handle's
 * target to the interface and forwards the call. The pinned table's address is published in
 * interopTablePtr.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop
{
public static class CmReversePathItemMethodsTable
{
  /// <summary>
  /// Takes no handle, because the IID comes from the interface's static Iid and so does not depend
  /// on any item instance.
  /// </summary>
  public static GuidMarshal Iid()
  {
    return (GuidMarshal)ICmReversePathItem.Iid();
  }

  public static uint AddReference(nint i)
  {
    return (((GCHandle)i).Target as ICmReversePathItem).AddReference();
  }

  public static uint ReleaseReference(nint i)
  {
    return (((GCHandle)i).Target as ICmReversePathItem).ReleaseReference();
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
    "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
  public delegate StringMarshal TypeDelegate(nint interop, out Errc ec);

  public static TypeDelegate _type = new TypeDelegate(Type);
  public static StringMarshal Type(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmReversePathItem).Type(out ec);
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
    "Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
  public delegate GuidMarshal IdDelegate(nint interop, out Errc ec);

  public static IdDelegate _id = new IdDelegate(Id);
  public static GuidMarshal Id(nint i, out Errc ec)
  {
    return (GuidMarshal)(((GCHandle)i).Target as ICmReversePathItem).Id(out ec);
  }

  public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
  public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
  public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
  /// <summary>
  /// Every delegate this initializer reads is declared above it; a delegate field moved below would
  /// still be null here, and GetFunctionPointerForDelegate would throw.
  /// </summary>
  public static CmReversePathItemVTable interopTable = new CmReversePathItemVTable {
    baseVTable = new BaseVTable {
      Iid = Marshal.GetFunctionPointerForDelegate(_iid),
      AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
      ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
    },
    Type = Marshal.GetFunctionPointerForDelegate(_type),
    Id = Marshal.GetFunctionPointerForDelegate(_id)
  };

  private static nint MakeTablePtr()
  {
    return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
  }

  public static nint interopTablePtr = MakeTablePtr();
}
}
