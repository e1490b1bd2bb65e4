/*
 * Exposes a managed IDbRecordsetEnumerator to native code through a table of Cdecl function
 * pointers. Native callers pass a GCHandle as an nint. Each entry except Iid turns that handle
 * back into its target and forwards the call, reporting errors through the Errc out parameter.
 * Static initialization builds the table once and pins it, so interopTablePtr stays a fixed
 * address.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{

public static class DbRecordsetEnumeratorMethodsTable
{
    /// <summary>
    /// Takes no handle and reports the identifier from IDbRecordsetEnumerator itself.
    /// </summary>
    public static GuidMarshal Iid()
    {
        return IDbRecordsetEnumerator.Iid();
    }

    /// <summary>
    /// Converting a zero nint to GCHandle throws InvalidOperationException. If the target does not
    /// implement IDbRecordsetEnumerator, the as-cast yields null and the call throws
    /// NullReferenceException.
    /// </summary>
    public static uint AddReference( nint i )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordsetEnumerator )!.AddReference();
    }

    public static uint ReleaseReference( nint i )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordsetEnumerator )!.ReleaseReference();
    }

    public static void First( nint i, out Errc ec )
    {
        ( ( (GCHandle)i ).Target as IDbRecordsetEnumerator )!.First(out ec);
    }

    public static void Next( nint i, out Errc ec )
    {
        ( ( (GCHandle)i ).Target as IDbRecordsetEnumerator )!.Next(out ec);
    }

    public static bool Eof( nint i, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordsetEnumerator )!.Eof(out ec);
    }

    /// <summary>
    /// These static fields keep the delegates reachable while native code holds pointers made from
    /// them.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate( Iid );
    public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate( AddReference );
    public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate( ReleaseReference );
    public static FirstDelegate _first = new FirstDelegate( First );
    public static NextDelegate _next = new NextDelegate( Next );
    public static EofDelegate _eof = new EofDelegate( Eof );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate( nint interop, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate( nint interop, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate( nint interop, out Errc ec );

    public static DbRecordsetEnumeratorVTable interopTable  = new DbRecordsetEnumeratorVTable
    {
        baseVTable = new BaseVTable()
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>( _iid ),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>( _addReference ),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>( _releaseReference ),
        },
        First = Marshal.GetFunctionPointerForDelegate<FirstDelegate>( _first ),
        Next = Marshal.GetFunctionPointerForDelegate<NextDelegate>( _next ),
        Eof = Marshal.GetFunctionPointerForDelegate<EofDelegate>( _eof )
    };

    private static nint MakeTablePtr()
    {
        nint    t = GCHandle.Alloc(interopTable,GCHandleType.Pinned).AddrOfPinnedObject();

        return t;
    }

    /// <summary>
    /// This runs after interopTable's initializer, because static initializers run in textual
    /// order. The pinning handle is not stored, so the table stays pinned for the rest of the
    /// process.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}

}
