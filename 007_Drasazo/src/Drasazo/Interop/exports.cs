/*
 * Exposes managed implementations of four object-path interfaces to native code as tables of Cdecl
 * function pointers. In each static class, the forwarding methods turn the incoming IntPtr back
 * into a GCHandle, cast its target to the interface and call the matching member, writing the
 * error code into the caller's ec. Delegates for those methods live in static fields, and their
 * function pointers fill a vtable whose baseVTable holds the Iid, AddReference and
 * ReleaseReference slots. The vtable is then pinned and its address is published in
 * interopTablePtr. All of this runs in static field initializers, so the order in which the fields
 * are declared matters.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
    /// <summary>
    /// Native callers get interopTablePtr and call through its slots. The first argument they pass
    /// must be a GCHandle pointer whose target implements IObjPathEnumerator.
    /// </summary>
    public static class ObjPathEnumeratorMethodsTable
    {
        /// <summary>
        /// Takes no instance pointer, because the interface id belongs to the type and not to an
        /// object; it is converted to GuidMarshal for the native side.
        /// </summary>
        public static GuidMarshal Iid() => (GuidMarshal)IObjPathEnumerator.Iid();
        /// <summary>
        /// If the handle's target is not an IObjPathEnumerator, the as cast yields null and the
        /// call throws NullReferenceException. The count returned comes straight from the object's
        /// own AddReference.
        /// </summary>
        public static UInt32 AddReference(IntPtr i) => (((GCHandle)i).Target as IObjPathEnumerator)!.AddReference();
        public static UInt32 ReleaseReference(IntPtr i) => (((GCHandle)i).Target as IObjPathEnumerator)!.ReleaseReference();
        /// <summary>
        /// First and Next return nothing to native code; the resulting position is observed through
        /// Eof and Current.
        /// </summary>
        public static void First(IntPtr i, out Errc ec)
        {
            (((GCHandle)i).Target as IObjPathEnumerator)!.First(out ec);
        }
        public static void Next(IntPtr i, out Errc ec)
        {
            (((GCHandle)i).Target as IObjPathEnumerator)!.Next(out ec);
        }
        /// <summary>
        /// The bool crosses as a single byte because EofDelegate marks its return as I1.
        /// </summary>
        public static bool Eof(IntPtr i, out Errc ec)
        {
            return (((GCHandle)i).Target as IObjPathEnumerator)!.Eof(out ec);
        }

        /// <summary>
        /// The explicit conversion to ObjPathEntryMarshal lets the ObjPathEntryMarshaler named on
        /// CurrentDelegate build the native value.
        /// </summary>
        public static ObjPathEntryMarshal Current(IntPtr i, out Errc ec)
        {
            return (ObjPathEntryMarshal)(((GCHandle)i).Target as IObjPathEnumerator)!.Current(out ec);
        }
        /// <summary>
        /// Pins interopTable and returns its address. The handle is not stored anywhere, so nothing
        /// here can free it, and the table stays pinned for the life of the process.
        /// </summary>
        static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        /// <summary>
        /// These static fields keep the delegates reachable, because a pointer from
        /// GetFunctionPointerForDelegate is valid only while its delegate is alive. They sit above
        /// interopTable because static initializers run in textual order, and a null delegate would
        /// make GetFunctionPointerForDelegate throw.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = new(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);
        public static FirstDelegate _first = new(First);
        public static NextDelegate _next = new(Next);
        public static EofDelegate _eof = new(Eof);
        public static CurrentDelegate _current = new(Current);
        /// <summary>
        /// The base slots are filled the same way in all four tables; the slots after them follow
        /// this interface's own members.
        /// </summary>
        public static ObjPathEnumeratorVTable interopTable = new()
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

        /// <summary>
        /// Must stay below interopTable, otherwise MakeTablePtr would pin the table before its
        /// slots are filled.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();

        /// <summary>
        /// Cdecl must match how the native side calls these slots.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool EofDelegate(IntPtr interop, out Errc ec);

        /// <summary>
        /// The return value is converted by ObjPathEntryMarshaler instead of default marshalling.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjPathEntryMarshaler))]
        public delegate ObjPathEntryMarshal CurrentDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NextDelegate(IntPtr interop, out Errc ec);
    }

    /// <summary>
    /// Uses the same scheme as the enumerator table for IObjPathCollection, whose one extra slot
    /// creates an enumerator.
    /// </summary>
    public static class ObjPathCollectionMethodsTable
    {
        public static GuidMarshal Iid() => (GuidMarshal)IObjPathCollection.Iid();
        public static UInt32 AddReference(IntPtr i) => (((GCHandle)i).Target as IObjPathCollection)!.AddReference();
        public static UInt32 ReleaseReference(IntPtr i) => (((GCHandle)i).Target as IObjPathCollection)!.ReleaseReference();
        /// <summary>
        /// The enumerator returned by the collection is converted to
        /// ObjPathCollectionEnumeratorMarshal and then passed out by the custom marshaler on
        /// CreateEnumeratorDelegate.
        /// </summary>
        public static ObjPathCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec)
        {
            return (ObjPathCollectionEnumeratorMarshal)(((GCHandle)i).Target as IObjPathCollection)!.CreateEnumerator(out ec);
        }
        static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        public static BaseMethods.IidDelegate _iid = new(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);
        /// <summary>
        /// Declared above interopTable for the same initialization-order reason as the base
        /// delegates.
        /// </summary>
        public static CreateEnumeratorDelegate _createEnumerator = new(CreateEnumerator);
        public static ObjPathCollectionVTable interopTable = new()
        {
            baseVTable = new()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
            },
            CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator)
        };

        /// <summary>
        /// Kept below interopTable so that the filled table is what gets pinned.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjPathCollectionEnumeratorMarshaler))]
        public delegate ObjPathCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);
    }

    /// <summary>
    /// Mirrors ObjPathEnumeratorMethodsTable but targets IObjPathCollectionEnumerator, whose
    /// Current yields an ObjPathMarshal instead of an entry.
    /// </summary>
    public static class ObjPathCollectionEnumeratorMethodsTable
    {
        public static GuidMarshal Iid() => (GuidMarshal)IObjPathCollectionEnumerator.Iid();
        public static UInt32 AddReference(IntPtr i) => (((GCHandle)i).Target as IObjPathCollectionEnumerator)!.AddReference();
        public static UInt32 ReleaseReference(IntPtr i) => (((GCHandle)i).Target as IObjPathCollectionEnumerator)!.ReleaseReference();
        public static void First(IntPtr i, out Errc ec)
        {
            (((GCHandle)i).Target as IObjPathCollectionEnumerator)!.First(out ec);
        }
        public static void Next(IntPtr i, out Errc ec)
        {
            (((GCHandle)i).Target as IObjPathCollectionEnumerator)!.Next(out ec);
        }
        public static bool Eof(IntPtr i, out Errc ec)
        {
            return (((GCHandle)i).Target as IObjPathCollectionEnumerator)!.Eof(out ec);
        }

        /// <summary>
        /// The conversion to ObjPathMarshal feeds the ObjPathMarshaler named on this class's
        /// CurrentDelegate, which differs from the enumerator table's delegate of the same name.
        /// </summary>
        public static ObjPathMarshal Current(IntPtr i, out Errc ec)
        {
            return (ObjPathMarshal)(((GCHandle)i).Target as IObjPathCollectionEnumerator)!.Current(out ec);
        }
        static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        public static BaseMethods.IidDelegate _iid = new(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);
        public static FirstDelegate _first = new(First);
        public static NextDelegate _next = new(Next);
        public static EofDelegate _eof = new(Eof);
        public static CurrentDelegate _current = new(Current);

        /// <summary>
        /// Slot layout matches the entry enumerator's table, but each pointer leads to this class's
        /// own forwarding methods.
        /// </summary>
        public static ObjPathCollectionEnumeratorVTable interopTable = new()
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

        /// <summary>
        /// Must follow interopTable in declaration order for the same reason as in the other
        /// tables.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool EofDelegate(IntPtr interop, out Errc ec);

        /// <summary>
        /// Delegate types are nested per class, so this CurrentDelegate and its marshaler apply
        /// only to this table.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjPathMarshaler))]
        public delegate ObjPathMarshal CurrentDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NextDelegate(IntPtr interop, out Errc ec);
    }

    /// <summary>
    /// Accessor table for IObjPathEntry: after the three base slots come seven getters, each
    /// reading one property of the entry and reporting an error code.
    /// </summary>
    public static class ObjPathEntryMethodsTable
    {
        public static GuidMarshal Iid() => (GuidMarshal)IObjPathEntry.Iid();
        public static UInt32 AddReference(IntPtr i) => (((GCHandle)i).Target as IObjPathEntry)!.AddReference();
        public static UInt32 ReleaseReference(IntPtr i) => (((GCHandle)i).Target as IObjPathEntry)!.ReleaseReference();
        /// <summary>
        /// The trailing ! only silences the compiler's nullable warning and adds no runtime check.
        /// </summary>
        public static StringMarshal GetTypeI(IntPtr i, out Errc ec)
        {
            return (StringMarshal)(((GCHandle)i).Target as IObjPathEntry)!.GetTypeI(out ec)!;
        }
        /// <summary>
        /// The id is converted to GuidMarshal and passed out by UUIDMarshaler, while the type-level
        /// Iid goes through the base IidDelegate.
        /// </summary>
        public static GuidMarshal GetId(IntPtr i, out Errc ec)
        {
            return (GuidMarshal)(((GCHandle)i).Target as IObjPathEntry)!.GetId(out ec)!;
        }
        public static StringMarshal GetName(IntPtr i, out Errc ec)
        {
            return (StringMarshal)(((GCHandle)i).Target as IObjPathEntry)!.GetName(out ec)!;
        }
        /// <summary>
        /// GetNumberType, GetNumber and GetNumberInt64 return plain values with default
        /// marshalling, so they need no Marshal conversion or custom marshaler.
        /// </summary>
        public static TypesT GetNumberType(IntPtr i, out Errc ec)
        {
            return (((GCHandle)i).Target as IObjPathEntry)!.GetNumberType(out ec);
        }
        public static int GetNumber(IntPtr i, out Errc ec)
        {
            return (((GCHandle)i).Target as IObjPathEntry)!.GetNumber(out ec);
        }
        public static Int64 GetNumberInt64(IntPtr i, out Errc ec)
        {
            return (((GCHandle)i).Target as IObjPathEntry)!.GetNumberInt64(out ec);
        }
        /// <summary>
        /// Gives the number as text through the same StringMarshaler used for the name and type.
        /// </summary>
        public static StringMarshal GetNumberStr(IntPtr i, out Errc ec)
        {
            return (StringMarshal)(((GCHandle)i).Target as IObjPathEntry)!.GetNumberStr(out ec)!;
        }
        static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        public static BaseMethods.IidDelegate _iid = new(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new(ReleaseReference);
        /// <summary>
        /// Although the field is named _getType, it wraps GetTypeI and fills the GetTypeI slot.
        /// </summary>
        public static GetTypeIDelegate _getType = new(GetTypeI);
        public static GetIdDelegate _getId = new(GetId);
        public static GetNameDelegate _getName = new(GetName);
        public static GetNumberTypeDelegate _getNumberType = new(GetNumberType);
        public static GetNumberDelegate _getNumber = new(GetNumber);
        public static GetNumberInt64Delegate _getNumberInt64 = new(GetNumberInt64);
        public static GetNumberStrDelegate _getNumberStr = new(GetNumberStr);
        /// <summary>
        /// Each getter delegate goes into the slot of the same name, and all of them are declared
        /// above so their pointers exist when this initializer runs.
        /// </summary>
        public static ObjPathEntryVTable interopTable = new()
        {
            baseVTable = new()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
            },
            GetTypeI = Marshal.GetFunctionPointerForDelegate(_getType),
            GetId = Marshal.GetFunctionPointerForDelegate(_getId),
            GetName = Marshal.GetFunctionPointerForDelegate(_getName),
            GetNumberType = Marshal.GetFunctionPointerForDelegate(_getNumberType),
            GetNumber = Marshal.GetFunctionPointerForDelegate(_getNumber),
            GetNumberInt64 = Marshal.GetFunctionPointerForDelegate(_getNumberInt64),
            GetNumberStr = Marshal.GetFunctionPointerForDelegate(_getNumberStr)
        };

        /// <summary>
        /// Declared last among the fields, so the pinned table already holds every getter pointer.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
        public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
        public delegate GuidMarshal GetIdDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
        public delegate StringMarshal GetNameDelegate(IntPtr interop, out Errc ec);
        /// <summary>
        /// TypesT is returned by value with default marshalling, like the int and Int64 getters
        /// below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate TypesT GetNumberTypeDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int GetNumberDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int64 GetNumberInt64Delegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
        public delegate StringMarshal GetNumberStrDelegate(IntPtr interop, out Errc ec);
    }
}
