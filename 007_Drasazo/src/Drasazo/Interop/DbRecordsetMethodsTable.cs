/*
 * Exposes a managed IDbRecordset to native code as a table of Cdecl function pointers. The table
 * covers reference counting, field metadata, typed value reads by name or by index, Update and
 * Close. Native code passes a GCHandle as an nint, and each method except Iid resolves that
 * handle's target and forwards to the interface method of the same name. Failures come back
 * through the Errc out parameter rather than as return values. Static initialization creates the
 * delegates, stores their pointers in interopTable and pins it, and interopTablePtr is the address
 * handed to native callers.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{

public static class DbRecordsetMethodsTable
{
    /// <summary>
    /// Takes no handle and reports the interface identifier from IDbRecordset itself.
    /// </summary>
    public static GuidMarshal Iid()
    {
        return IDbRecordset.Iid();
    }

    /// <summary>
    /// Casting the nint back to GCHandle throws InvalidOperationException on a zero handle. If the
    /// target is not an IDbRecordset, the as-cast yields null and the call throws
    /// NullReferenceException. Every forwarder below follows this same pattern.
    /// </summary>
    public static uint AddReference( nint i )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.AddReference();
    }

    public static uint ReleaseReference( nint i )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.ReleaseReference();
    }

    /// <summary>
    /// The returned DbRecordsetEnumeratorMarshal reaches native code through the custom marshaler
    /// named on CreateEnumeratorDelegate's return attribute.
    /// </summary>
    public static DbRecordsetEnumeratorMarshal CreateEnumerator( nint i, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.CreateEnumerator(out ec);
    }

    /// <summary>
    /// Callers can read the count here and then walk fields with the index-based entries below.
    /// </summary>
    public static uint FieldsCount( nint i, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.FieldsCount(out ec);
    }

    /// <summary>
    /// The name goes back through StringMarshaler, as declared on FieldNameByIndexDelegate.
    /// </summary>
    public static StringMarshal FieldNameByIndex( nint i, uint index, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.FieldNameByIndex( index, out ec);
    }

    /// <summary>
    /// Interop converts the name from a UTF-8 C string before this method runs. The bool result
    /// goes back as a single byte.
    /// </summary>
    public static bool IsFieldExist( nint i, string name, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.IsFieldExist( name, out ec);
    }

    /// <summary>
    /// TypesT is returned as is. The name-based and index-based lookups are separate table slots
    /// mapped to separate interface methods.
    /// </summary>
    public static TypesT GetFieldTypeByName( nint i, string name, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetFieldTypeByName( name, out ec);
    }

    public static TypesT GetFieldTypeByIndex( nint i, uint index, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetFieldTypeByIndex( index, out ec);
    }

    /// <summary>
    /// This has no ByName suffix, but it is the name-based counterpart of GetFieldSizeByIndex.
    /// </summary>
    public static uint GetFieldSize( nint i, string name, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetFieldSize( name, out ec);
    }

    public static uint GetFieldSizeByIndex( nint i, uint index, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetFieldSizeByIndex( index, out ec);
    }

    /// <summary>
    /// The typed getters by name report failure only through ec; the returned value is whatever the
    /// implementation produced.
    /// </summary>
    public static int GetInt32( nint i, string name, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetInt32( name, out ec);
    }

    public static double GetFloat64( nint i, string name, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetFloat64( name, out ec);
    }

    /// <summary>
    /// The result is converted for native code by StringMarshaler, per GetStringDelegate.
    /// </summary>
    public static StringMarshal GetString( nint i, string name, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetString( name, out ec);
    }

    /// <summary>
    /// The Uuid result goes back through UUIDMarshaler, as named on GetUuidDelegate.
    /// </summary>
    public static GuidMarshal GetUuid( nint i, string name, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetUuid( name, out ec);
    }

    /// <summary>
    /// binary is a native pointer passed through unchanged to IDbRecordset.GetBinary. This layer
    /// neither allocates nor checks it.
    /// </summary>
    public static void GetBinary( nint i, string name, nint binary, out Errc ec )
    {
        ( ( (GCHandle)i ).Target as IDbRecordset )!.GetBinary( name, binary, out ec);
    }

    public static float GetFloat32( nint i, string name, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetFloat32( name, out ec);
    }

    /// <summary>
    /// The interface result is converted to UnixTimestamp and then to long, so native code receives
    /// the 64-bit integer that GetDateTimeDelegate declares.
    /// </summary>
    public static long GetDateTime( nint i, string name, out Errc ec )
    {
        return (long)(UnixTimestamp) ( ( (GCHandle)i ).Target as IDbRecordset )!.GetDateTime( name, out ec);
    }

    /// <summary>
    /// The index-based getters mirror the name-based ones. The index is passed straight through,
    /// with no range check at this layer.
    /// </summary>
    public static int GetInt32ByIndex( nint i, uint index, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetInt32ByIndex( index, out ec);
    }

    public static StringMarshal GetStringByIndex( nint i, uint index, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetStringByIndex( index, out ec);
    }

    public static double GetFloat64ByIndex( nint i, uint index, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetFloat64ByIndex( index, out ec);
    }

    public static GuidMarshal GetUuidByIndex( nint i, uint index, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetUuidByIndex( index, out ec);
    }

    /// <summary>
    /// This is the same pass-through as GetBinary, keyed by index instead of name.
    /// </summary>
    public static void GetBinaryByIndex( nint i, uint index, nint binary, out Errc ec )
    {
        ( ( (GCHandle)i ).Target as IDbRecordset )!.GetBinaryByIndex( index, binary, out ec);
    }

    public static float GetFloat32ByIndex( nint i, uint index, out Errc ec )
    {
        return ( ( (GCHandle)i ).Target as IDbRecordset )!.GetFloat32ByIndex( index, out ec);
    }

    /// <summary>
    /// This uses the same UnixTimestamp-to-long conversion as GetDateTime.
    /// </summary>
    public static long GetDateTimeByIndex( nint i, uint index, out Errc ec )
    {
        return (long)(UnixTimestamp) ( ( (GCHandle)i ).Target as IDbRecordset )!.GetDateTimeByIndex( index, out ec);
    }

    /// <summary>
    /// Update and Close return nothing, so ec is their only result.
    /// </summary>
    public static void Update( nint i, out Errc ec )
    {
        ( ( (GCHandle)i ).Target as IDbRecordset )!.Update(out ec);
    }

    public static void Close( nint i, out Errc ec )
    {
        ( ( (GCHandle)i ).Target as IDbRecordset )!.Close(out ec);
    }

    /// <summary>
    /// Each delegate lives in a static field so it is not collected while native code still holds
    /// the function pointer built from it. These fields must stay above interopTable, because
    /// static initializers run in textual order; otherwise the table would be built from null
    /// delegates.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate( Iid );
    public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate( AddReference );
    public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate( ReleaseReference );
    public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate( CreateEnumerator );
    public static FieldsCountDelegate _fieldsCount = new FieldsCountDelegate( FieldsCount );
    public static FieldNameByIndexDelegate _fieldNameByIndex = new FieldNameByIndexDelegate( FieldNameByIndex );
    public static IsFieldExistDelegate _isFieldExist = new IsFieldExistDelegate( IsFieldExist );
    public static GetFieldTypeByNameDelegate _getFieldTypeByName = new GetFieldTypeByNameDelegate( GetFieldTypeByName );
    public static GetFieldTypeByIndexDelegate _getFieldTypeByIndex = new GetFieldTypeByIndexDelegate( GetFieldTypeByIndex );
    public static GetFieldSizeDelegate _getFieldSize = new GetFieldSizeDelegate( GetFieldSize );
    public static GetFieldSizeByIndexDelegate _getFieldSizeByIndex = new GetFieldSizeByIndexDelegate( GetFieldSizeByIndex );
    public static GetInt32Delegate _getInt32 = new GetInt32Delegate( GetInt32 );
    public static GetFloat64Delegate _getFloat64 = new GetFloat64Delegate( GetFloat64 );
    public static GetStringDelegate _getString = new GetStringDelegate( GetString );
    public static GetUuidDelegate _getUuid = new GetUuidDelegate( GetUuid );
    public static GetBinaryDelegate _getBinary = new GetBinaryDelegate( GetBinary );
    public static GetFloat32Delegate _getFloat32 = new GetFloat32Delegate( GetFloat32 );
    public static GetDateTimeDelegate _getDateTime = new GetDateTimeDelegate( GetDateTime );
    public static GetInt32ByIndexDelegate _getInt32ByIndex = new GetInt32ByIndexDelegate( GetInt32ByIndex );
    public static GetStringByIndexDelegate _getStringByIndex = new GetStringByIndexDelegate( GetStringByIndex );
    public static GetFloat64ByIndexDelegate _getFloat64ByIndex = new GetFloat64ByIndexDelegate( GetFloat64ByIndex );
    public static GetUuidByIndexDelegate _getUuidByIndex = new GetUuidByIndexDelegate( GetUuidByIndex );
    public static GetBinaryByIndexDelegate _getBinaryByIndex = new GetBinaryByIndexDelegate( GetBinaryByIndex );
    public static GetFloat32ByIndexDelegate _getFloat32ByIndex = new GetFloat32ByIndexDelegate( GetFloat32ByIndex );
    public static GetDateTimeByIndexDelegate _getDateTimeByIndex = new GetDateTimeByIndexDelegate( GetDateTimeByIndex );
    public static UpdateDelegate _update = new UpdateDelegate( Update );
    public static CloseDelegate _close = new CloseDelegate( Close );

    /// <summary>
    /// Every delegate here uses Cdecl. Its calling convention and parameter marshaling must match
    /// the native declaration of the corresponding table slot, or arguments and return values are
    /// misread.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler,MarshalType="Drasazo.DbRecordsetEnumeratorMarshaler")]
    public delegate DbRecordsetEnumeratorMarshal CreateEnumeratorDelegate( nint interop, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint FieldsCountDelegate( nint interop, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler,MarshalType="Drasazo.StringMarshaler")]
    public delegate StringMarshal FieldNameByIndexDelegate( nint interop, uint index, out Errc ec );

    /// <summary>
    /// I1 makes the bool a single byte instead of the default four-byte Win32 BOOL.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool IsFieldExistDelegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    /// <summary>
    /// Field names from native code are read as null-terminated UTF-8 strings.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate TypesT GetFieldTypeByNameDelegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate TypesT GetFieldTypeByIndexDelegate( nint interop, uint index, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetFieldSizeDelegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetFieldSizeByIndexDelegate( nint interop, uint index, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetInt32Delegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate double GetFloat64Delegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler,MarshalType="Drasazo.StringMarshaler")]
    public delegate StringMarshal GetStringDelegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler,MarshalType="Drasazo.UUIDMarshaler")]
    public delegate GuidMarshal GetUuidDelegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    /// <summary>
    /// binary is a raw pointer, so only the address crosses the boundary and no data is copied by
    /// interop.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void GetBinaryDelegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, [Out] nint binary, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate float GetFloat32Delegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    /// <summary>
    /// Date-time values cross the boundary as a 64-bit integer rather than a managed DateTime.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate long GetDateTimeDelegate( nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetInt32ByIndexDelegate( nint interop, uint index, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler,MarshalType="Drasazo.StringMarshaler")]
    public delegate StringMarshal GetStringByIndexDelegate( nint interop, uint index, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate double GetFloat64ByIndexDelegate( nint interop, uint index, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler,MarshalType="Drasazo.UUIDMarshaler")]
    public delegate GuidMarshal GetUuidByIndexDelegate( nint interop, uint index, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void GetBinaryByIndexDelegate( nint interop, uint index, [Out] nint binary, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate float GetFloat32ByIndexDelegate( nint interop, uint index, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate long GetDateTimeByIndexDelegate( nint interop, uint index, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UpdateDelegate( nint interop, out Errc ec );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CloseDelegate( nint interop, out Errc ec );

    /// <summary>
    /// The three base entries sit inside baseVTable, followed by the record-set entries. Each slot
    /// takes the pointer for the delegate of the same name, so pairing a slot with the wrong
    /// delegate would make native code call a mismatched signature.
    /// </summary>
    public static DbRecordsetVTable interopTable  = new DbRecordsetVTable
    {
        baseVTable = new BaseVTable()
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>( _iid ),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>( _addReference ),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>( _releaseReference ),
        },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate<CreateEnumeratorDelegate>( _createEnumerator ),
        FieldsCount = Marshal.GetFunctionPointerForDelegate<FieldsCountDelegate>( _fieldsCount ),
        FieldNameByIndex = Marshal.GetFunctionPointerForDelegate<FieldNameByIndexDelegate>( _fieldNameByIndex ),
        IsFieldExist = Marshal.GetFunctionPointerForDelegate<IsFieldExistDelegate>( _isFieldExist ),
        GetFieldTypeByName = Marshal.GetFunctionPointerForDelegate<GetFieldTypeByNameDelegate>( _getFieldTypeByName ),
        GetFieldTypeByIndex = Marshal.GetFunctionPointerForDelegate<GetFieldTypeByIndexDelegate>( _getFieldTypeByIndex ),
        GetFieldSize = Marshal.GetFunctionPointerForDelegate<GetFieldSizeDelegate>( _getFieldSize ),
        GetFieldSizeByIndex = Marshal.GetFunctionPointerForDelegate<GetFieldSizeByIndexDelegate>( _getFieldSizeByIndex ),
        GetInt32 = Marshal.GetFunctionPointerForDelegate<GetInt32Delegate>( _getInt32 ),
        GetFloat64 = Marshal.GetFunctionPointerForDelegate<GetFloat64Delegate>( _getFloat64 ),
        GetString = Marshal.GetFunctionPointerForDelegate<GetStringDelegate>( _getString ),
        GetUuid = Marshal.GetFunctionPointerForDelegate<GetUuidDelegate>( _getUuid ),
        GetBinary = Marshal.GetFunctionPointerForDelegate<GetBinaryDelegate>( _getBinary ),
        GetFloat32 = Marshal.GetFunctionPointerForDelegate<GetFloat32Delegate>( _getFloat32 ),
        GetDateTime = Marshal.GetFunctionPointerForDelegate<GetDateTimeDelegate>( _getDateTime ),
        GetInt32ByIndex = Marshal.GetFunctionPointerForDelegate<GetInt32ByIndexDelegate>( _getInt32ByIndex ),
        GetStringByIndex = Marshal.GetFunctionPointerForDelegate<GetStringByIndexDelegate>( _getStringByIndex ),
        GetFloat64ByIndex = Marshal.GetFunctionPointerForDelegate<GetFloat64ByIndexDelegate>( _getFloat64ByIndex ),
        GetUuidByIndex = Marshal.GetFunctionPointerForDelegate<GetUuidByIndexDelegate>( _getUuidByIndex ),
        GetBinaryByIndex = Marshal.GetFunctionPointerForDelegate<GetBinaryByIndexDelegate>( _getBinaryByIndex ),
        GetFloat32ByIndex = Marshal.GetFunctionPointerForDelegate<GetFloat32ByIndexDelegate>( _getFloat32ByIndex ),
        GetDateTimeByIndex = Marshal.GetFunctionPointerForDelegate<GetDateTimeByIndexDelegate>( _getDateTimeByIndex ),
        Update = Marshal.GetFunctionPointerForDelegate<UpdateDelegate>( _update ),
        Close = Marshal.GetFunctionPointerForDelegate<CloseDelegate>( _close )
    };

    private static nint MakeTablePtr()
    {
        // The pinned handle is neither stored nor freed, so the table keeps a fixed address for
        // the rest of the process and native code may hold on to the pointer.
        nint    t = GCHandle.Alloc(interopTable,GCHandleType.Pinned).AddrOfPinnedObject();

        return t;
    }

    /// <summary>
    /// Declared after interopTable so that, in textual initialization order, the table is filled
    /// before it is pinned. Moving this line up would pin the table before it is built.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}

}
