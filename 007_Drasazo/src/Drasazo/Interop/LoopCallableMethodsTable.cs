using System.Runtime.InteropServices;

namespace Drasazo.Interop;

// Defines the methods for the LoopCallable interface.
public static class LoopCallableMethodsTable
{
    // Define the function pointer delegates. These define the signature of the functions in the interop table.
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void InvokeCallableDelegate(nint interop, out Errc ec);

    // Define the static methods. These just make sure the correct info is passed to the actual implementation.
    public static GuidMarshal Iid()
    {
        return ILoopCallable.Iid(); 
    }
    
    public static uint AddReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILoopCallable)!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((GCHandle.FromIntPtr(i).Target as ILoopCallable)!).ReleaseReference();
    } 

    /// <summary>
    /// Nothing is returned, so ec is the only way native code learns whether the call failed.
    /// </summary>
    public static void InvokeCallable(nint i, out Errc ec)
    {
        (GCHandle.FromIntPtr(i).Target as ILoopCallable)!.InvokeCallable(out ec);
    }

    // Create the delegate instances. Necessary to avoid the garbage collector collecting them.
    public static BaseMethods.IidDelegate _iid = Iid;
    /// <summary>
    /// These must come before interopTable, because static initializers run in order and a null
    /// delegate makes GetFunctionPointerForDelegate throw.
    /// </summary>
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static InvokeCallableDelegate _invokeCallable = InvokeCallable;

    // Create the interop table. This is what the client will be given when an instance of the interface is requested.
    public static LoopCallableVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        InvokeCallable = Marshal.GetFunctionPointerForDelegate(_invokeCallable)
    };
    
    // Create the pointer to the interop table -- Necessary to keep the table from being garbage collected.
    private static nint MakeTablePtr() 
    {
        // The handle is never freed, so the table keeps one pinned address for the life of the
        // process. Pinning requires the table type to be blittable.
        GCHandle handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        return handle.AddrOfPinnedObject();
    }
    public static nint interopTablePtr = MakeTablePtr();
}
