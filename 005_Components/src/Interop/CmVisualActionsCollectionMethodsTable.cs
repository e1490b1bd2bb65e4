/*
 * Gives native code the function table for a managed ICmVisualActionsCollection. Besides the base
 * Iid, AddReference and ReleaseReference slots, its one entry, CreateEnumerator, forwards to the
 * collection and returns the enumerator it gets back through
 * Components.CmVisualActionsCollectionEnumeratorMarshaler. Each entry recovers the object from a
 * GCHandle passed as a nint.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop
{
public static class CmVisualActionsCollectionMethodsTable
{
  public static GuidMarshal Iid()
  {
    return (GuidMarshal)ICmVisualActionsCollection.Iid();
  }

  public static uint AddReference(nint i)
  {
    return (((GCHandle)i).Target as ICmVisualActionsCollection).AddReference();
  }

  public static uint ReleaseReference(nint i)
  {
    return (((GCHandle)i).Target as ICmVisualActionsCollection).ReleaseReference();
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
    "Components.CmVisualActionsCollectionEnumeratorMarshaler")]
  public delegate CmVisualActionsCollectionEnumeratorMarshal CreateEnumeratorDelegate(nint interop, out Errc ec);

  public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
  public static CmVisualActionsCollectionEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmVisualActionsCollection).CreateEnumerator(out ec);
  }

  public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
  public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
  public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
  /// <summary>
  /// The table holds only function pointers, so building it calls nothing on any collection;
  /// forwarding happens only when native code calls through a slot.
  /// </summary>
  public static CmVisualActionsCollectionVTable interopTable = new CmVisualActionsCollectionVTable {
    baseVTable = new BaseVTable {
      Iid = Marshal.GetFunctionPointerForDelegate(_iid),
      AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
      ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
    },
    CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator)
  };

  private static nint MakeTablePtr()
  {
    return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
  }

  /// <summary>
  /// Static initializers run in textual order, so this must stay below interopTable, or it would
  /// pin a table that is not yet built.
  /// </summary>
  public static nint interopTablePtr = MakeTablePtr();
}
}
