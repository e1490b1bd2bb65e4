using System.Runtime.InteropServices;

namespace Drasazo.Interop;

// Defines the methods for the Links interface.
public static class LinksMethodsTable
{
    // Define the function pointer delegates. These define the signature of the functions in the interop table.
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksEnumeratorMarshaler))]
    public delegate LinksEnumeratorMarshal CreateEnumeratorDelegate(nint interop, out Errc ec);

    // Define the static methods. These just make sure the correct info is passed to the actual implementation.
    public static GuidMarshal Iid()
    {
        return ILinks.Iid(); 
    }

    public static uint AddReference(nint i)
    {
        // The interop argument must be a GCHandle to an ILinks implementation; a different target
        // turns the cast into null and the call throws.
        return ((GCHandle.FromIntPtr(i).Target as ILinks)!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinks)!).ReleaseReference();
    }  

    public static LinksEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinks)!.CreateEnumerator(out ec);
    }

	// Create the delegate instances. Necessary to avoid the garbage collector collecting them.
    public static BaseMethods.IidDelegate _iid = Iid;
    /// <summary>
    /// These delegates must be declared before interopTable, because static initializers run in
    /// order and a null delegate makes GetFunctionPointerForDelegate throw.
    /// </summary>
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
	public static CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;

	// Create the interop table. This is what the client will be given when an instance of the interface is requested.
    public static LinksVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
		CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator)
    };

    // Create the pointer to the interop table -- Necessary to keep the table from being garbage collected.
    private static nint MakeTablePtr() 
    {
        // The handle is never freed, so the pinned table keeps one address for the life of the
        // process. The table type must be blittable to pin.
        GCHandle handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        return handle.AddrOfPinnedObject();
    }
    public static nint interopTablePtr = MakeTablePtr();
}
