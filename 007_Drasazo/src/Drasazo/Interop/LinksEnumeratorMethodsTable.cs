using System.Runtime.InteropServices;

namespace Drasazo.Interop;

// Defines the methods for the LinksEnumerator interface.
public static class LinksEnumeratorMethodsTable
{
    // Define the function pointer delegates. These define the signature of the functions in the interop table.
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkMarshaler))]
    public delegate LinkMarshal CurrentDelegate(nint interop, out Errc ec);

    /// <summary>
    /// Eof crosses as a single byte (I1); a native four-byte bool would read the wrong value.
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
        return ILinksEnumerator.Iid(); 
    }

    /// <summary>
    /// i must be a GCHandle whose target implements ILinksEnumerator. Any other target gives null
    /// from the cast and the call throws.
    /// </summary>
    public static uint AddReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinksEnumerator)!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILinksEnumerator)!).ReleaseReference();
    } 

    public static void First(nint i, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ILinksEnumerator)!.First(out ec);
    }

    public static void Next(nint i, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ILinksEnumerator)!.Next(out ec);
    }

    public static bool Eof(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinksEnumerator)!.Eof(out ec);
    }

    /// <summary>
    /// LinkMarshaler converts the current link on return. Errors reach native code only through ec.
    /// </summary>
    public static LinkMarshal Current(nint i, out Errc ec)
    {
        return (GCHandle.FromIntPtr(i).Target as ILinksEnumerator)!.Current(out ec);
    }

	// Create the delegate instances. Necessary to avoid the garbage collector collecting them.
    public static BaseMethods.IidDelegate _iid = Iid;
    /// <summary>
    /// These fields must be declared before interopTable, since static initializers run top to
    /// bottom. A delegate still null there makes GetFunctionPointerForDelegate throw.
    /// </summary>
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
	public static FirstDelegate _first = First;
	public static NextDelegate _next = Next;
    public static EofDelegate _eof = Eof;
    public static CurrentDelegate _current = Current;

	// Create the interop table. This is what the client will be given when an instance of the interface is requested.
    public static LinksEnumeratorVTable interopTable = new()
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
        // The handle is dropped without being freed, so the table stays pinned at a fixed address
        // for the process lifetime. It must be a blittable type.
        GCHandle handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        return handle.AddrOfPinnedObject();
    }
    public static nint interopTablePtr = MakeTablePtr();
}
