/*
 * Builds the native function-pointer table for IManagedAssemblyTerminator: the base entries Iid,
 * AddReference and ReleaseReference, then Terminate. Each entry resolves its GCHandle argument to
 * the object, forwards the call and reports errors through ec.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class ManagedAssemblyTerminatorMethodsTable
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void TerminateDelegate(nint interop, out Errc ec);

    public static GuidMarshal Iid()
        => (GuidMarshal) IManagedAssemblyTerminator.Iid();

    public static uint AddReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyTerminator)!.AddReference();

    public static uint ReleaseReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyTerminator)!.ReleaseReference();

    public static void Terminate(nint i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyTerminator)!.Terminate(out ec);

    public static BaseMethods.IidDelegate _iid = Iid;

    public static BaseMethods.ReferenceDelegate _addReference = AddReference;

    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;

    public static TerminateDelegate _terminate = Terminate!;

    public static ManagedAssemblyTerminatorVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        Terminate = Marshal.GetFunctionPointerForDelegate(_terminate)
    };

    static nint MakeTablePtr()
        => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

    /// <summary>
    /// This is initialized last because MakeTablePtr reads interopTable, and interopTable needs
    /// every delegate above it already assigned.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}
