using System.Runtime.InteropServices;

namespace Drasazo.Interop;

// Defines the methods for the LinkChainEnumerator interface.
public static class LinkChainEnumeratorMethodsTable
{
    // Define the function pointer delegates. These define the signature of the functions in the interop table.
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkChainElementMarshaler))]
    public delegate LinkChainElementMarshal CurrentDelegate(nint interop, out Errc ec);

    /// <summary>
    /// Eof comes back as a single byte, so the native table must declare it as a one-byte bool;
    /// default bool marshaling would use four bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate(nint interop, out Errc ec);

    // Define the static methods. These just make sure the correct info is passed to the actual implementation.
    public static GuidMarshal Iid()
    {
        return ILinkChainEnumerator.Iid(); 
    }

    /// <summary>
    /// i is the GCHandle passed as the interop argument. Its target must implement
    /// ILinkChainEnumerator, or the cast gives null and the call throws.
    /// </summary>
    public static uint AddReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinkChainEnumerator)!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinkChainEnumerator)!).ReleaseReference();
    } 

    public static void First(nint i, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ILinkChainEnumerator)!.First(out ec);
    }

    public static void Next(nint i, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ILinkChainEnumerator)!.Next(out ec);
    }

    public static bool Eof(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainEnumerator)!.Eof(out ec);
    }

    public static LinkChainElementMarshal Current(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainEnumerator)!.Current(out ec);
    }

	// Create the delegate instances. Necessary to avoid the garbage collector collecting them.
    public static BaseMethods.IidDelegate _iid = Iid;
    /// <summary>
    /// These fields must be declared before interopTable. Static initializers run in textual order,
    /// and a delegate that is still null there makes GetFunctionPointerForDelegate throw.
    /// </summary>
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
	public static FirstDelegate _first = First;
	public static NextDelegate _next = Next;
    public static EofDelegate _eof = Eof;
    public static CurrentDelegate _current = Current;

	// Create the interop table. This is what the client will be given when an instance of the interface is requested.
    public static LinkChainEnumeratorVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
		First = Marshal.GetFunctionPointerForDelegate(_first),
		Next = Marshal.GetFunctionPointerForDelegate(_next),
        Eof = Marshal.GetFunctionPointerForDelegate(_eof),
        Current = Marshal.GetFunctionPointerForDelegate(_current)
    };

    // Create the pointer to the interop table -- Necessary to keep the table from being garbage collected.
    private static nint MakeTablePtr() 
    {
        // The handle is never freed, so the table stays pinned at one address for the life of the
        // process. Pinning also requires the table type to be blittable.
        GCHandle handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        return handle.AddrOfPinnedObject();
    }
    public static nint interopTablePtr = MakeTablePtr();
}
