using System.Runtime.InteropServices;

namespace Drasazo.Interop;

/// <summary>
/// Static field initializers run in textual order, so each delegate must stay above interopTable
/// and interopTable above interopTablePtr. Otherwise a null delegate or an unfilled table is read.
/// The static fields also keep the delegates alive, which the native pointers need.
/// </summary>
public static class AdditionalDataMethodsTable
{
    // *- INTERNAL FUNCTION -*
    // This function returns the interface identifier of a represented instance.
    public static GuidMarshal Iid()
    {
        var uuid = IAdditionalData.Iid();

        return (GuidMarshal)uuid;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been added.
    public static uint AddReference(nint i)
    {
        // i must be an address made from a GCHandle. A zero address throws
        // InvalidOperationException, and a target not implementing IAdditionalData throws
        // InvalidCastException.
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalData)target!;
        var count = instance.AddReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been removed.
    public static uint ReleaseReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalData)target!;
        var count = instance.ReleaseReference();

        return count;
    }

    // *- HELPER -*
    // This method creates a pointer to a global method table.
    // This ensures memory stability of the virtual method tables.
    private static nint MakeTablePtr()
    {
        // A pinned handle needs a blittable object, so the vtable type may hold only fields like
        // nint. The handle is never freed, so the address stays valid for the whole process.
        var pin = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        var ptr = pin.AddrOfPinnedObject();

        return ptr;
    }

    // This delegate conveys the method "Iid" across COM boundaries.
    public static BaseMethods.IidDelegate _iid = Iid;

    // This delegate conveys the method "AddReference" across COM boundaries.
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;

    // This delegate conveys the method "ReleaseReference" across COM boundaries.
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;

    // This vtable references all of the methods for the implemented interface.
    public static AdditionalDataVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
        }
    };

    // This pointer references the full vtable for the implemented interface.
    public static nint interopTablePtr = MakeTablePtr();
}
