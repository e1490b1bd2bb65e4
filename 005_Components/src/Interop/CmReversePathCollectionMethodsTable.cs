/*
 * Builds the native function table for a managed ICmReversePathCollection in the same way as the
 * enumerator table: each entry turns its nint into a GCHandle, casts the target and forwards the
 * call, returning Errc through ec. CreateEnumerator hands native code an enumerator through the
 * custom marshaler named on its delegate. The tree id and tree name go out through the Drasazo
 * UUID and string marshalers.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop
{
public static class CmReversePathCollectionMethodsTable
{
  public static GuidMarshal Iid()
  {
    return (GuidMarshal)ICmReversePathCollection.Iid();
  }

  public static uint AddReference(nint i)
  {
    return (((GCHandle)i).Target as ICmReversePathCollection).AddReference();
  }

  public static uint ReleaseReference(nint i)
  {
    return (((GCHandle)i).Target as ICmReversePathCollection).ReleaseReference();
  }

  /// <summary>
  /// Unlike the Drasazo names, this marshaler name has no assembly part, so the runtime has to
  /// resolve Components.CmReversePathCollectionEnumeratorMarshaler by that bare name alone.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
    "Components.CmReversePathCollectionEnumeratorMarshaler")]
  public delegate CmReversePathCollectionEnumeratorMarshal CreateEnumeratorDelegate(nint interop, out Errc ec);

  public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
  public static CmReversePathCollectionEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmReversePathCollection).CreateEnumerator(out ec);
  }

  /// <summary>
  /// GUIDs go out through Drasazo.UUIDMarshaler, which is looked up by its assembly-qualified name
  /// in Drasazo. That name must resolve to a loadable type.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
    "Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
  public delegate GuidMarshal GetTreeIdDelegate(nint interop, out Errc ec);

  public static GetTreeIdDelegate _getTreeId = new GetTreeIdDelegate(GetTreeId);
  public static GuidMarshal GetTreeId(nint i, out Errc ec)
  {
    // The interface result is cast to GuidMarshal first, and then the custom marshaler declared on
    // GetTreeIdDelegate converts it for the native caller.
    return (GuidMarshal)(((GCHandle)i).Target as ICmReversePathCollection).GetTreeId(out ec);
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
    "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
  public delegate StringMarshal GetTreeNameDelegate(nint interop, out Errc ec);

  public static GetTreeNameDelegate _getTreeName = new GetTreeNameDelegate(GetTreeName);
  public static StringMarshal GetTreeName(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmReversePathCollection).GetTreeName(out ec);
  }

  public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
  public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
  public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
  public static CmReversePathCollectionVTable interopTable = new CmReversePathCollectionVTable {
    baseVTable = new BaseVTable {
      Iid = Marshal.GetFunctionPointerForDelegate(_iid),
      AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
      ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
    },
    CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
    GetTreeId = Marshal.GetFunctionPointerForDelegate(_getTreeId),
    GetTreeName = Marshal.GetFunctionPointerForDelegate(_getTreeName)
  };

  /// <summary>
  /// Pinning stops the garbage collector from moving the table, so the address handed to native
  /// code stays valid; the GCHandle itself is not kept, only its address.
  /// </summary>
  private static nint MakeTablePtr()
  {
    return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
  }

  /// <summary>
  /// Must stay after interopTable, because static fields initialize in textual order and moving
  /// this line up would pin the table before it is built.
  /// </summary>
  public static nint interopTablePtr = MakeTablePtr();
}
}
