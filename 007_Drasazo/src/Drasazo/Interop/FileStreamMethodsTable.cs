/*
 * Exposes a managed IFileStream to native code as a pinned table of Cdecl function pointers for
 * reference counting, Write and Read. Native callers pass a GCHandle as an nint. Each method
 * except Iid resolves that handle to its target and forwards the call, reporting errors through
 * Errc. interopTablePtr is the fixed address of the table.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{

public static class FileStreamMethodsTable
{
    public static GuidMarshal Iid()
    {
        return IFileStream.Iid();
    }

    public static uint AddReference( nint i )
    {
        return ( ( (GCHandle)i ).Target as IFileStream )!.AddReference();
    }

    public static uint ReleaseReference( nint i )
    {
        return ( ( (GCHandle)i ).Target as IFileStream )!.ReleaseReference();
    }

    /// <summary>
    /// buf and size are passed through unchanged, and IFileStream.Write's long result is returned
    /// as is. A zero handle or a target that is not an IFileStream throws.
    /// </summary>
    public static long Write( nint i, nint buf, long size, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IFileStream )!.Write( buf, size, out ec);
    }

    public static long Read( nint i, nint buf, long size, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IFileStream )!.Read( buf, size, out ec);
    }

    /// <summary>
    /// Keeping the delegates in static fields declared before interopTable keeps them alive and
    /// ensures they exist when the table is built.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate( Iid );
    public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate( AddReference );
    public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate( ReleaseReference );
    public static WriteDelegate _write = new WriteDelegate( Write );
    public static ReadDelegate _read = new ReadDelegate( Read );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate long WriteDelegate( nint interop, [Out] nint buf, long size, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate long ReadDelegate( nint interop, [Out] nint buf, long size, out Errc ec );

    public static FileStreamVTable interopTable  = new FileStreamVTable
    {
        baseVTable = new BaseVTable()
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>( _iid ),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>( _addReference ),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>( _releaseReference ),
        },
        Write = Marshal.GetFunctionPointerForDelegate<WriteDelegate>( _write ),
        Read = Marshal.GetFunctionPointerForDelegate<ReadDelegate>( _read )
    };

    private static nint MakeTablePtr()
    {
        nint    t = GCHandle.Alloc(interopTable,GCHandleType.Pinned).AddrOfPinnedObject();

        return t;
    }

    /// <summary>
    /// The pinning handle is not kept, so the table stays pinned for the rest of the process.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}

}
