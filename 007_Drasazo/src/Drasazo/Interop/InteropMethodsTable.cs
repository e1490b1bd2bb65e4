/*
 * Exposes managed objects to native code as tables of C-callable function pointers, one table each
 * for a message-description enumerator, a message-parameter set, a parameter enumerator and a
 * string. Native code calls through a table slot and passes back an nint that is a GCHandle to the
 * managed object. The static method behind that slot turns the handle back into the object, casts
 * it to the matching interface and forwards the call. Each table starts with a shared base block
 * of Iid, AddReference and ReleaseReference, then adds its own entries. Each table is pinned once,
 * and its address is published as interopTablePtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
        /// <summary>
        /// Wraps an IMsgDescriptionCollectionEnumerator behind a native table with First, Next, Eof
        /// and Current slots. Each slot receives the object's GCHandle as an nint. Any failure is
        /// reported through the out Errc argument rather than by the return value.
        /// </summary>
        public static class MsgDescriptionCollectionEnumeratorMethodsTable
    {

        /// <summary>
        /// The returned MsgDescriptionMarshal passes through the custom marshaler named by the
        /// MarshalType string. That type is looked up by name at run time, so renaming or moving it
        /// breaks this delegate without a compile error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.MsgDescriptionMarshaler")]
        public delegate MsgDescriptionMarshal CurrentDelegate(nint interop, out Errc ec);

        /// <summary>
        /// UnmanagedType.I1 makes the bool cross the boundary as a single byte, not the default
        /// four-byte Win32 BOOL. The native side's declaration must use the same one-byte width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool EofDelegate(nint interop, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstDelegate(nint interop, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NextDelegate(nint interop, out Errc ec);

        /// <summary>
        /// The delegate is kept in a static field so it stays reachable for the life of the
        /// process. A function pointer from Marshal.GetFunctionPointerForDelegate is only valid
        /// while its delegate has not been collected. This field must also be declared above
        /// interopTable, because static initializers run in textual order.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = new(Iid);


        /// <summary>
        /// Takes no handle argument, because the interface id depends only on the interface type
        /// and not on an instance.
        /// </summary>
        public static GuidMarshal Iid()
        {
            return IMsgDescriptionCollectionEnumerator.Iid();
        }

        public static BaseMethods.ReferenceDelegate _addReference = new(AddReference);


        /// <summary>
        /// The nint is a GCHandle created for an object that implements
        /// IMsgDescriptionCollectionEnumerator. GCHandle.FromIntPtr throws on a zero handle, and
        /// the cast throws if the target is another type. The reference count that the object
        /// returns is passed straight back to the native caller.
        /// </summary>
        public static uint AddReference(nint i)
        {
            return ((IMsgDescriptionCollectionEnumerator)GCHandle.FromIntPtr(i).Target!).AddReference();
        }

        public static BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);


        public static uint ReleaseReference(nint i)
        {
            return ((IMsgDescriptionCollectionEnumerator)GCHandle.FromIntPtr(i).Target!).ReleaseReference();
        }

        public static FirstDelegate _first = new(First);


        /// <summary>
        /// Forwards to the object's First, which reports its outcome only through ec. There is no
        /// return value for the native side to check.
        /// </summary>
        public static void First(nint i, out Errc ec)
        {
            ((IMsgDescriptionCollectionEnumerator)GCHandle.FromIntPtr(i).Target!).First(out ec);
        }

        public static NextDelegate _next = new(Next);


        public static void Next(nint i, out Errc ec)
        {
            ((IMsgDescriptionCollectionEnumerator)GCHandle.FromIntPtr(i).Target!).Next(out ec);
        }

        public static EofDelegate _eof = new(Eof);


        public static bool Eof(nint i, out Errc ec)
        {
            return ((IMsgDescriptionCollectionEnumerator)GCHandle.FromIntPtr(i).Target!).Eof(out ec);
        }

        public static CurrentDelegate _current = new(Current);


        public static MsgDescriptionMarshal Current(nint i, out Errc ec)
        {
            return ((IMsgDescriptionCollectionEnumerator)GCHandle.FromIntPtr(i).Target!).Current(out ec);
        }



        /// <summary>
        /// Fills each slot with the function pointer of the matching static delegate. The slot
        /// layout comes from the declaration of MsgDescriptionCollectionEnumeratorVTable, not from
        /// the order written in this initializer. baseVTable sits first, so native code can treat
        /// any of these tables as a base table.
        /// </summary>
        public static MsgDescriptionCollectionEnumeratorVTable interopTable = new()
        {
            baseVTable = new BaseVTable()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            }, // base

            First = Marshal.GetFunctionPointerForDelegate(_first),
            Next = Marshal.GetFunctionPointerForDelegate(_next),
            Eof = Marshal.GetFunctionPointerForDelegate(_eof),
            Current = Marshal.GetFunctionPointerForDelegate(_current),

        };

        /// <summary>
        /// Pins the table so its address cannot move. The GCHandle is neither stored nor freed, so
        /// the pin and the returned address stay valid for the rest of the process.
        /// </summary>
        private static nint MakeTablePtr()
        {
            var handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            nint address = handle.AddrOfPinnedObject();
            return address;
        }

        /// <summary>
        /// Declared after interopTable, so the table is already filled when it is pinned. If this
        /// field moved above it, the table would be pinned in its default, unfilled state.
        /// </summary>
        public static nint interopTablePtr = MakeTablePtr();
    } // MsgDescriptionCollectionEnumeratorMethodsTable

    /// <summary>
    /// Wraps an IMsgParams, a set of typed values addressed by an int index, behind a native table.
    /// The table has typed getters and setters plus CreateEnumerator, GetParamType, GetParamSize,
    /// Exists and Clear. Every slot takes the object's GCHandle as its first argument and reports
    /// failure through out Errc.
    /// </summary>
    public static class MsgParamsMethodsTable
    {

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.MsgParamsEnumeratorMarshaler")]
        public delegate MsgParamsEnumeratorMarshal CreateEnumeratorDelegate(nint interop, out Errc ec);

        /// <summary>
        /// Returns the TypesT value the object reports for the parameter at index. The Errc output
        /// says whether that value can be used.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate TypesT GetParamTypeDelegate(nint interop, int index, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint GetParamSizeDelegate(nint interop, int index, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int GetInt32Delegate(nint interop, int index, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate long GetInt64Delegate(nint interop, int index, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate double GetFloat64Delegate(nint interop, int index, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
        public delegate StringMarshal GetStringDelegate(nint interop, int index, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetUuidDelegate(nint interop, int index, out Errc ec);

        /// <summary>
        /// value is a native pointer to memory that the caller supplies. The managed object writes
        /// the parameter's bytes there, so the delegate itself marshals no buffer contents.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GetBufferDelegate(nint interop, int index, [Out] nint value, out Errc ec);

        /// <summary>
        /// Date-times cross the boundary as a long. GetDateTime and SetDateTime below convert
        /// between this long and DateTime through UnixTimestamp.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate long GetDateTimeDelegate(nint interop, int index, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetInt32Delegate(nint interop, int index, int value, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetInt64Delegate(nint interop, int index, long value, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetFloat64Delegate(nint interop, int index, double value, out Errc ec);

        /// <summary>
        /// LPUTF8Str makes the marshaler read a native UTF-8 string and build a managed string
        /// before SetString runs. The native pointer is not kept after the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetStringDelegate(nint interop, int index, [MarshalAs(UnmanagedType.LPUTF8Str)] string value, out Errc ec);

        /// <summary>
        /// The Guid arrives as a plain GuidMarshal value with no custom marshaler.
        /// GetUuidDelegate's return, by contrast, goes through the marshaler named in its MarshalAs
        /// attribute.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetUuidDelegate(nint interop, int index, GuidMarshal value, out Errc ec);

        /// <summary>
        /// value points to size bytes of native memory that SetBuffer passes on to the object
        /// unchanged, together with the size.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetBufferDelegate(nint interop, int index, [Out] nint value, uint size, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetDateTimeDelegate(nint interop, int index, long value, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool ExistsDelegate(nint interop, int index, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ClearDelegate(nint interop, out Errc ec);

        public static BaseMethods.IidDelegate _iid = new(Iid);


        public static GuidMarshal Iid()
        {
            return IMsgParams.Iid();
        }

        public static BaseMethods.ReferenceDelegate _addReference = new(AddReference);


        public static uint AddReference(nint i)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).AddReference();
        }

        public static BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);


        public static uint ReleaseReference(nint i)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).ReleaseReference();
        }

        public static CreateEnumeratorDelegate _createEnumerator = new(CreateEnumerator);


        /// <summary>
        /// The object's CreateEnumerator result is handed to the native caller through the
        /// marshaler named on CreateEnumeratorDelegate.
        /// </summary>
        public static MsgParamsEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).CreateEnumerator(out ec);
        }

        public static GetParamTypeDelegate _getParamType = new(GetParamType);


        public static TypesT GetParamType(nint i, int index, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetParamType(index, out ec);
        }

        public static GetParamSizeDelegate _getParamSize = new(GetParamSize);


        public static uint GetParamSize(nint i, int index, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetParamSize(index, out ec);
        }

        public static GetInt32Delegate _getInt32 = new(GetInt32);


        public static int GetInt32(nint i, int index, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetInt32(index, out ec);
        }

        public static GetInt64Delegate _getInt64 = new(GetInt64);


        public static long GetInt64(nint i, int index, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetInt64(index, out ec);
        }

        public static GetFloat64Delegate _getFloat64 = new(GetFloat64);


        public static double GetFloat64(nint i, int index, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetFloat64(index, out ec);
        }

        public static GetStringDelegate _getString = new(GetString);


        public static StringMarshal GetString(nint i, int index, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetString(index, out ec);
        }

        public static GetUuidDelegate _getUuid = new(GetUuid);


        public static GuidMarshal GetUuid(nint i, int index, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetUuid(index, out ec);
        }

        public static GetBufferDelegate _getBuffer = new(GetBuffer);


        /// <summary>
        /// Passes the caller's native buffer pointer straight to the object. Any size check is up
        /// to the object's own GetBuffer.
        /// </summary>
        public static void GetBuffer(nint i, int index, nint value, out Errc ec)
        {
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetBuffer(index, value, out ec);
        }

        public static GetDateTimeDelegate _getDateTime = new(GetDateTime);


        public static long GetDateTime(nint i, int index, out Errc ec)
        {
            // The object returns a managed DateTime, while the native side expects a long.
            DateTime dateTime = ((IMsgParams)GCHandle.FromIntPtr(i).Target!).GetDateTime(index, out ec);
            // Converts the DateTime in two steps: first an explicit cast to UnixTimestamp, then a
            // cast to long. The result is the long the native side receives, and SetDateTime's
            // conversion runs the same two casts in reverse.
            return (long)(UnixTimestamp)dateTime;
        }

        public static SetInt32Delegate _setInt32 = new(SetInt32);


        public static void SetInt32(nint i, int index, int value, out Errc ec)
        {
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).SetInt32(index, value, out ec);
        }

        public static SetInt64Delegate _setInt64 = new(SetInt64);


        public static void SetInt64(nint i, int index, long value, out Errc ec)
        {
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).SetInt64(index, value, out ec);
        }

        public static SetFloat64Delegate _setFloat64 = new(SetFloat64);


        public static void SetFloat64(nint i, int index, double value, out Errc ec)
        {
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).SetFloat64(index, value, out ec);
        }

        public static SetStringDelegate _setString = new(SetString);


        public static void SetString(nint i, int index, string value, out Errc ec)
        {
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).SetString(index, value, out ec);
        }

        public static SetUuidDelegate _setUuid = new(SetUuid);


        public static void SetUuid(nint i, int index, GuidMarshal value, out Errc ec)
        {
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).SetUuid(index, value, out ec);
        }

        public static SetBufferDelegate _setBuffer = new(SetBuffer);


        public static void SetBuffer(nint i, int index, nint value, uint size, out Errc ec)
        {
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).SetBuffer(index, value, size, out ec);
        }

        public static SetDateTimeDelegate _setDateTime = new(SetDateTime);


        public static void SetDateTime(nint i, int index, long value, out Errc ec)
        {
            // Rebuilds a DateTime from the native long by casting to UnixTimestamp and then to
            // DateTime. This mirrors GetDateTime, so a value set here is read back through the
            // same conversion.
            DateTime dateTime = (DateTime)(UnixTimestamp)value;
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).SetDateTime(index, dateTime, out ec);
        }

        public static ExistsDelegate _exists = new(Exists);


        /// <summary>
        /// Tells the native caller whether the object reports a parameter at index, returned as a
        /// one-byte bool because of the I1 attribute on ExistsDelegate.
        /// </summary>
        public static bool Exists(nint i, int index, out Errc ec)
        {
            return ((IMsgParams)GCHandle.FromIntPtr(i).Target!).Exists(index, out ec);
        }

        public static ClearDelegate _clear = new(Clear);


        public static void Clear(nint i, out Errc ec)
        {
            ((IMsgParams)GCHandle.FromIntPtr(i).Target!).Clear(out ec);
        }



        /// <summary>
        /// Slot order is fixed by the MsgParamsVTable declaration, which must match the layout
        /// native code expects. Each pointer comes from a delegate field declared above, so none of
        /// them is null when this initializer runs.
        /// </summary>
        public static MsgParamsVTable interopTable = new()
        {
            baseVTable = new BaseVTable()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            }, // base

            CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
            GetParamType = Marshal.GetFunctionPointerForDelegate(_getParamType),
            GetParamSize = Marshal.GetFunctionPointerForDelegate(_getParamSize),
            GetInt32 = Marshal.GetFunctionPointerForDelegate(_getInt32),
            GetInt64 = Marshal.GetFunctionPointerForDelegate(_getInt64),
            GetFloat64 = Marshal.GetFunctionPointerForDelegate(_getFloat64),
            GetString = Marshal.GetFunctionPointerForDelegate(_getString),
            GetUuid = Marshal.GetFunctionPointerForDelegate(_getUuid),
            GetBuffer = Marshal.GetFunctionPointerForDelegate(_getBuffer),
            GetDateTime = Marshal.GetFunctionPointerForDelegate(_getDateTime),
            SetInt32 = Marshal.GetFunctionPointerForDelegate(_setInt32),
            SetInt64 = Marshal.GetFunctionPointerForDelegate(_setInt64),
            SetFloat64 = Marshal.GetFunctionPointerForDelegate(_setFloat64),
            SetString = Marshal.GetFunctionPointerForDelegate(_setString),
            SetUuid = Marshal.GetFunctionPointerForDelegate(_setUuid),
            SetBuffer = Marshal.GetFunctionPointerForDelegate(_setBuffer),
            SetDateTime = Marshal.GetFunctionPointerForDelegate(_setDateTime),
            Exists = Marshal.GetFunctionPointerForDelegate(_exists),
            Clear = Marshal.GetFunctionPointerForDelegate(_clear),

        };

        private static nint MakeTablePtr()
        {
            // Pins the filled MsgParamsVTable in place. The handle is never released, so
            // interopTablePtr keeps pointing at the same memory for the whole process.
            var handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            nint address = handle.AddrOfPinnedObject();
            return address;
        }

        /// <summary>
        /// Reading this field runs the class's static initializers first, in textual order:
        /// delegates, then the table, then this pin.
        /// </summary>
        public static nint interopTablePtr = MakeTablePtr();
    } // MsgParamsMethodsTable

    /// <summary>
    /// Wraps an IMsgParamsEnumerator behind a native table with First, Next, Eof and Current slots.
    /// Its layout is the same as the message-description enumerator table, but Current returns an
    /// int instead of a marshaled object.
    /// </summary>
    public static class MsgParamsEnumeratorMethodsTable
    {

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool EofDelegate(nint interop, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstDelegate(nint interop, out Errc ec);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NextDelegate(nint interop, out Errc ec);

        /// <summary>
        /// Current returns a plain int that needs no marshaling, with errors reported through ec.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int CurrentDelegate(nint interop, out Errc ec);

        public static BaseMethods.IidDelegate _iid = new(Iid);


        public static GuidMarshal Iid()
        {
            return IMsgParamsEnumerator.Iid();
        }

        public static BaseMethods.ReferenceDelegate _addReference = new(AddReference);


        public static uint AddReference(nint i)
        {
            return ((IMsgParamsEnumerator)GCHandle.FromIntPtr(i).Target!).AddReference();
        }

        public static BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);


        public static uint ReleaseReference(nint i)
        {
            return ((IMsgParamsEnumerator)GCHandle.FromIntPtr(i).Target!).ReleaseReference();
        }

        public static FirstDelegate _first = new(First);


        public static void First(nint i, out Errc ec)
        {
            ((IMsgParamsEnumerator)GCHandle.FromIntPtr(i).Target!).First(out ec);
        }

        public static NextDelegate _next = new(Next);


        public static void Next(nint i, out Errc ec)
        {
            ((IMsgParamsEnumerator)GCHandle.FromIntPtr(i).Target!).Next(out ec);
        }

        public static EofDelegate _eof = new(Eof);


        public static bool Eof(nint i, out Errc ec)
        {
            return ((IMsgParamsEnumerator)GCHandle.FromIntPtr(i).Target!).Eof(out ec);
        }

        public static CurrentDelegate _current = new(Current);


        /// <summary>
        /// Returns whatever int the object's Current yields. It is passed through unchanged.
        /// </summary>
        public static int Current(nint i, out Errc ec)
        {
            return ((IMsgParamsEnumerator)GCHandle.FromIntPtr(i).Target!).Current(out ec);
        }



        /// <summary>
        /// Builds the MsgParamsEnumeratorVTable from the delegate fields above, with the shared
        /// base block placed first.
        /// </summary>
        public static MsgParamsEnumeratorVTable interopTable = new()
        {
            baseVTable = new BaseVTable()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            }, // base

            First = Marshal.GetFunctionPointerForDelegate(_first),
            Next = Marshal.GetFunctionPointerForDelegate(_next),
            Eof = Marshal.GetFunctionPointerForDelegate(_eof),
            Current = Marshal.GetFunctionPointerForDelegate(_current),

        };

        /// <summary>
        /// Pins this class's table and discards the handle, so the pin is never released and the
        /// address stays fixed.
        /// </summary>
        private static nint MakeTablePtr()
        {
            var handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            nint address = handle.AddrOfPinnedObject();
            return address;
        }

        public static nint interopTablePtr = MakeTablePtr();
    } // MsgParamsEnumeratorMethodsTable

    /// <summary>
    /// Wraps an IString behind a native table with Data, Empty, Size, Compare and ICompare slots.
    /// Unlike the other tables, none of these slots take an out Errc argument. Errors cannot be
    /// reported through the signature.
    /// </summary>
    public static class StringMethodsTable
    {

        /// <summary>
        /// Returns a raw native pointer obtained from the object's Data. How long the memory behind
        /// it stays valid depends on the object.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate nint DataDelegate(nint interop);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool EmptyDelegate(nint interop);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint SizeDelegate(nint interop);

        /// <summary>
        /// The comparison string arrives as native UTF-8 and is converted to a managed string
        /// before the object's Compare runs. The int result is returned unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int CompareDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string str);

        /// <summary>
        /// Same shape as CompareDelegate, but its slot forwards to the object's ICompare instead.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ICompareDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string str);

        public static BaseMethods.IidDelegate _iid = new(Iid);


        public static GuidMarshal Iid()
        {
            return IString.Iid();
        }

        public static BaseMethods.ReferenceDelegate _addReference = new(AddReference);


        public static uint AddReference(nint i)
        {
            return ((IString)GCHandle.FromIntPtr(i).Target!).AddReference();
        }

        public static BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);


        public static uint ReleaseReference(nint i)
        {
            return ((IString)GCHandle.FromIntPtr(i).Target!).ReleaseReference();
        }

        public static DataDelegate _data = new(Data);


        public static nint Data(nint i)
        {
            return ((IString)GCHandle.FromIntPtr(i).Target!).Data();
        }

        public static EmptyDelegate _empty = new(Empty);


        public static bool Empty(nint i)
        {
            return ((IString)GCHandle.FromIntPtr(i).Target!).Empty();
        }

        public static SizeDelegate _size = new(Size);


        /// <summary>
        /// Returns the uint size the object reports, with no conversion.
        /// </summary>
        public static uint Size(nint i)
        {
            return ((IString)GCHandle.FromIntPtr(i).Target!).Size();
        }

        public static CompareDelegate _compare = new(Compare);


        public static int Compare(nint i, string str)
        {
            return ((IString)GCHandle.FromIntPtr(i).Target!).Compare(str);
        }

        public static ICompareDelegate _iCompare = new(ICompare);


        public static int ICompare(nint i, string str)
        {
            return ((IString)GCHandle.FromIntPtr(i).Target!).ICompare(str);
        }



        /// <summary>
        /// Fills the StringVTable. Its base block is built exactly as in the other three tables, so
        /// all four share the same first three slots.
        /// </summary>
        public static StringVTable interopTable = new()
        {
            baseVTable = new BaseVTable()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            }, // base

            Data = Marshal.GetFunctionPointerForDelegate(_data),
            Empty = Marshal.GetFunctionPointerForDelegate(_empty),
            Size = Marshal.GetFunctionPointerForDelegate(_size),
            Compare = Marshal.GetFunctionPointerForDelegate(_compare),
            ICompare = Marshal.GetFunctionPointerForDelegate(_iCompare),

        };

        /// <summary>
        /// Pins the string table permanently. The handle is not kept, so nothing can unpin it
        /// later.
        /// </summary>
        private static nint MakeTablePtr()
        {
            var handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            nint address = handle.AddrOfPinnedObject();
            return address;
        }

        /// <summary>
        /// Placed after interopTable so that pinning sees the filled table. This is the address to
        /// give native code as this class's table.
        /// </summary>
        public static nint interopTablePtr = MakeTablePtr();
    } // StringMethodsTable
}
