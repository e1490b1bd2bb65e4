using System.Runtime.InteropServices;

namespace Drasazo.Interop;

// Defines the methods for the LinkChainElement interface.
public static class LinkChainElementMethodsTable
{
    // Define the function pointer delegates. These define the signature of the functions in the interop table.
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetTypeIDelegate(nint interop, out Errc ec);

    /// <summary>
    /// GetId and GetCompId both return their id through UUIDMarshaler, so the two entries share the
    /// same native return form.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
    public delegate GuidMarshal GetIdDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
    public delegate GuidMarshal GetCompIdDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreObjectMarshaler))]
    public delegate CoreObjectMarshal GetObjDelegate(nint interop, out Errc ec);

    /// <summary>
    /// IsRemote is returned as one byte (I1); the native declaration must use a one-byte bool to
    /// match.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool IsRemoteDelegate(nint interop, out Errc ec);

    // Define the static methods. These just make sure the correct info is passed to the actual implementation.
    public static GuidMarshal Iid()
    {
       return ILinkChainElement.Iid(); 
    }

    public static uint AddReference(nint i)
    {
        // i must be a GCHandle whose target implements ILinkChainElement. Otherwise the cast
        // yields null and the call throws before ec is set.
        return ((GCHandle.FromIntPtr(i).Target as ILinkChainElement)!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinkChainElement)!).ReleaseReference();
    } 

    public static StringMarshal GetTypeI(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainElement)!.GetTypeI(out ec);
    }
	
    public static GuidMarshal GetId(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainElement)!.GetId(out ec);
    }

    public static GuidMarshal GetCompId(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainElement)!.GetCompId(out ec);
    }

    public static CoreObjectMarshal GetObj(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainElement)!.GetObj(out ec);
    }

    public static bool IsRemote(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainElement)!.IsRemote(out ec);
    }

    // Create the delegate instances. Necessary to avoid the garbage collector collecting them.
    public static BaseMethods.IidDelegate _iid = Iid;
    /// <summary>
    /// All of these must be declared before interopTable. Static initializers run in textual order,
    /// and a null delegate there makes GetFunctionPointerForDelegate throw.
    /// </summary>
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    /// <summary>
    /// The field is named _getType but holds GetTypeI and fills the GetTypeI slot. Only the slot
    /// position matters to native code.
    /// </summary>
    public static GetTypeIDelegate _getType = GetTypeI;
    public static GetIdDelegate _getId = GetId;
    public static GetCompIdDelegate _getCompId = GetCompId;
    public static GetObjDelegate _getObj = GetObj;
    public static IsRemoteDelegate _isRemote = IsRemote;

    // Create the interop table. This is what the client will be given when an instance of the interface is requested.
    public static LinkChainElementVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
	    GetTypeI = Marshal.GetFunctionPointerForDelegate(_getType),
	    GetId = Marshal.GetFunctionPointerForDelegate(_getId),
	    GetCompId = Marshal.GetFunctionPointerForDelegate(_getCompId),
	    GetObj = Marshal.GetFunctionPointerForDelegate(_getObj),
        IsRemote = Marshal.GetFunctionPointerForDelegate(_isRemote)
    };

    // Create the pointer to the interop table -- Necessary to keep the table from being garbage collected.
    private static nint MakeTablePtr() 
    {
        // The handle is discarded without being freed, so the table stays pinned for the process
        // lifetime. Pinning only succeeds for a blittable table type.
        GCHandle handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        return handle.AddrOfPinnedObject();
    }
    public static nint interopTablePtr = MakeTablePtr();
}
