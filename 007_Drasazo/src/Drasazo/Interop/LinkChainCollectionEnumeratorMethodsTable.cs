using System.Runtime.InteropServices;

namespace Drasazo.Interop;

// Defines the methods for the LinkChainCollectionEnumerator interface.
public static class LinkChainCollectionEnumeratorMethodsTable
{
    // Define the function pointer delegates. These define the signature of the functions in the interop table.
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkChainMarshaler))]
    public delegate LinkChainMarshal CurrentDelegate(nint interop, out Errc ec);

    /// <summary>
    /// Eof is marshaled as one byte (I1), so native code must read a single-byte bool rather than a
    /// four-byte one.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate(nint interop, out Errc ec);

    /// <summary>
    /// First and Next return nothing, so ec is the only way they report a result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate(nint interop, out Errc ec);

    // Define the static methods. These just make sure the correct info is passed to the actual implementation.
    public static GuidMarshal Iid()
    {
        return ILinkChainCollectionEnumerator.Iid(); 
    }

    public static uint AddReference(nint i)
    {
        // The interop argument must be a GCHandle whose target implements
        // ILinkChainCollectionEnumerator. Any other target makes the cast null and the call throw.
        return ((GCHandle.FromIntPtr(i).Target as ILinkChainCollectionEnumerator)!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinkChainCollectionEnumerator)!).ReleaseReference();
    } 

    public static void First(nint i, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ILinkChainCollectionEnumerator)!.First(out ec);
    }

    public static void Next(nint i, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ILinkChainCollectionEnumerator)!.Next(out ec);
    }

    public static bool Eof(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainCollectionEnumerator)!.Eof(out ec);
    }

    public static LinkChainMarshal Current(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinkChainCollectionEnumerator)!.Current(out ec);
    }

	// Create the delegate instances. Necessary to avoid the garbage collector collecting them.
    public static BaseMethods.IidDelegate _iid = Iid;
    /// <summary>
    /// These fields must come before interopTable, since static initializers run top to bottom. A
    /// delegate that is still null there would make GetFunctionPointerForDelegate throw.
    /// </summary>
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
	public static FirstDelegate _first = First;
	public static NextDelegate _next = Next;
    public static EofDelegate _eof = Eof;
    public static CurrentDelegate _current = Current;

	// Create the interop table. This is what the client will be given when an instance of the interface is requested.
    public static LinkChainCollectionEnumeratorVTable interopTable = new()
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
        // Nothing ever frees this handle, so the table keeps a fixed address for the life of the
        // process. The table type must be blittable for a pinned handle.
        GCHandle handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        return handle.AddrOfPinnedObject();
    }
    public static nint interopTablePtr = MakeTablePtr();
}
