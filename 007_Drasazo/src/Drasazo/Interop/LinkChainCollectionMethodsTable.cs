using System.Runtime.InteropServices;

namespace Drasazo.Interop;

// Defines the methods for the LinkChainCollection interface.
public static class LinkChainCollectionMethodsTable
{
    // Define the function pointer delegates. These define the signature of the functions in the interop table.
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkChainCollectionEnumeratorMarshaler))]
    public delegate LinkChainCollectionEnumeratorMarshal CreateEnumeratorDelegate(nint interop, out Errc ec);

    // Define the static methods. These just make sure the correct info is passed to the actual implementation.
    public static GuidMarshal Iid()
    {
        // Iid takes no interop argument, so it reports the interface id without touching any
        // handle.
        return ILinkChainCollection.Iid(); 
    }

    public static uint AddReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinkChainCollection)!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinkChainCollection)!).ReleaseReference();
    }  

    /// <summary>
    /// LinkChainCollectionEnumeratorMarshaler converts the returned enumerator. Failures reach
    /// native code only through ec.
    /// </summary>
    public static LinkChainCollectionEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainCollection)!.CreateEnumerator(out ec);
    }

	// Create the delegate instances. Necessary to avoid the garbage collector collecting them.
    public static BaseMethods.IidDelegate _iid = Iid;
    /// <summary>
    /// Add and release share one signature: they take the handle and return the uint count from the
    /// implementation.
    /// </summary>
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
	public static CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;

	// Create the interop table. This is what the client will be given when an instance of the interface is requested.
    public static LinkChainCollectionVTable interopTable = new()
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
        GCHandle handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        return handle.AddrOfPinnedObject();
    }
    /// <summary>
    /// This must stay below interopTable, because the table has to be built before it is pinned.
    /// Reordering would pin it before its pointers are filled in.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}
