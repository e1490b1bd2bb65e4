/*
 * Builds, for five interfaces, a fixed table of native-callable function pointers so unmanaged
 * code can call methods on managed objects. Each static class wraps one interface: its static
 * methods take an nint holding a GCHandle value, recover the handle's target, cast it to that
 * interface and forward the call, with any error code coming back through ec from the
 * implementation. Every method is held in a static delegate field, and its function pointer goes
 * into a vtable structure that starts with the shared base table (Iid, AddReference,
 * ReleaseReference). That structure is pinned once to yield interopTablePtr. The static
 * initializers depend on their written order: delegates, then table, then pointer.
 */
using System;
using System.Dynamic;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
    /// <summary>
    /// Entry points for IIncidentType. Every method except Iid expects its first argument to be the
    /// value of a GCHandle whose Target implements IIncidentType.
    /// </summary>
    public static class IncidentTypeMethodsTable {
    /// <summary>
    /// Needs no instance: it returns the identifier from the static IIncidentType.Iid(), cast to
    /// GuidMarshal, so every call gives the same value whatever object the caller holds.
    /// </summary>
    public static GuidMarshal Iid(){
        return (GuidMarshal)IIncidentType.Iid();;
    }
    /// <summary>
    /// The nint is converted back to a GCHandle and its Target read. If that target is not an
    /// IIncidentType, `as` yields null and the forwarded call throws NullReferenceException, which
    /// nothing here catches. The returned count is whatever the implementation reports.
    /// </summary>
    public static uint AddReference(nint i)
    {
        return (((GCHandle)i).Target as IIncidentType).AddReference();
    }
    /// <summary>
    /// Only forwards the release to the implementation. The GCHandle passed in is not freed here,
    /// so freeing it, if it happens at all, rests with the implementation or its caller.
    /// </summary>
    public static uint ReleaseReference(nint i)
    {
        return (((GCHandle)i).Target as IIncidentType).ReleaseReference();
    }
    /// <summary>
    /// Native callers must use the cdecl convention. The returned StringMarshal is converted by the
    /// custom marshaler named in the string, which is resolved by type name when the call is
    /// marshaled. Renaming or moving that marshaler therefore fails at call time, not at compile
    /// time.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetTypeIDelegate(nint interop, out Errc ec);
    /// <summary>
    /// Returns the implementation's result unchanged and leaves ec as the implementation set it.
    /// The native side sees the value only after StringMarshaler has converted it.
    /// </summary>
    public static StringMarshal GetTypeI(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as IIncidentType).GetTypeI(out ec);
    }
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetNameDelegate(nint interop, out Errc ec);
    public static StringMarshal GetName(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as IIncidentType).GetName(out ec);
    }
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetDescriptionDelegate(nint interop, out Errc ec);
    public static StringMarshal GetDescription(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as IIncidentType).GetDescription(out ec);
    }
    /// <summary>
    /// No custom marshaler is involved here: the int travels to native code as a plain 32-bit
    /// value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetNumberDelegate(nint interop, out Errc ec);
    public static int GetNumber(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as IIncidentType).GetNumber(out ec);
    }
    /// <summary>
    /// Pins interopTable and returns the address of the pinned data. The GCHandle is not stored, so
    /// nothing here can free it, and the table keeps that fixed address for the rest of the
    /// process. It runs once, from the interopTablePtr initializer.
    /// </summary>
    private static nint MakeTablePtr() {
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    }
    /// <summary>
    /// Marshal.GetFunctionPointerForDelegate does not keep a delegate alive, so these static fields
    /// are what keep each delegate reachable while native code holds its pointer. They must be
    /// declared above interopTable because static initializers run in textual order. Moved below
    /// it, they would still be null when the table is built, and GetFunctionPointerForDelegate
    /// would throw ArgumentNullException.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(IncidentTypeMethodsTable.Iid);
    public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(IncidentTypeMethodsTable.AddReference);
    public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(IncidentTypeMethodsTable.ReleaseReference);
    public static IncidentTypeMethodsTable.GetTypeIDelegate _getType = new IncidentTypeMethodsTable.GetTypeIDelegate(IncidentTypeMethodsTable.GetTypeI);
    public static IncidentTypeMethodsTable.GetNameDelegate _getName = new IncidentTypeMethodsTable.GetNameDelegate(IncidentTypeMethodsTable.GetName);
    public static IncidentTypeMethodsTable.GetDescriptionDelegate _getDescription = new IncidentTypeMethodsTable.GetDescriptionDelegate(IncidentTypeMethodsTable.GetDescription);
    public static IncidentTypeMethodsTable.GetNumberDelegate _getNumber = new IncidentTypeMethodsTable.GetNumberDelegate(IncidentTypeMethodsTable.GetNumber);
    /// <summary>
    /// The entries hold the pointers taken from the delegate fields at initialization. Reassigning
    /// a field later does not change an entry, which keeps calling the original delegate. The
    /// native layout follows the field order declared in IncidentTypeVTable and BaseVTable, not the
    /// order of this initializer.
    /// </summary>
    public static IncidentTypeVTable interopTable = new IncidentTypeVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(IncidentTypeMethodsTable._iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(IncidentTypeMethodsTable._addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(IncidentTypeMethodsTable._releaseReference)
        },
        GetTypeI = Marshal.GetFunctionPointerForDelegate<IncidentTypeMethodsTable.GetTypeIDelegate>(IncidentTypeMethodsTable._getType),
        GetName = Marshal.GetFunctionPointerForDelegate<IncidentTypeMethodsTable.GetNameDelegate>(IncidentTypeMethodsTable._getName),
        GetDescription = Marshal.GetFunctionPointerForDelegate<IncidentTypeMethodsTable.GetDescriptionDelegate>(IncidentTypeMethodsTable._getDescription),
        GetNumber = Marshal.GetFunctionPointerForDelegate<IncidentTypeMethodsTable.GetNumberDelegate>(IncidentTypeMethodsTable._getNumber)
    };
    /// <summary>
    /// Must stay after interopTable. Declared earlier, MakeTablePtr would pin a table whose
    /// initializer had not yet run. The pointer is computed once, when the class is first
    /// initialized.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}
    /// <summary>
    /// Entry points for IIncidentTypeCollection, built the same way as the other tables. Besides
    /// the base three, its only entry creates an enumerator.
    /// </summary>
    public static class IncidentTypeCollectionMethodsTable
    {
        /// <summary>
        /// Instance-free, like the other Iid methods: the value comes from the static
        /// IIncidentTypeCollection.Iid().
        /// </summary>
        public static GuidMarshal Iid()
        {
            return (GuidMarshal)IIncidentTypeCollection.Iid(); ;
        }
        /// <summary>
        /// Same handle-to-interface recovery as elsewhere. A target that is not an
        /// IIncidentTypeCollection makes `as` return null, and the call then throws.
        /// </summary>
        public static uint AddReference(nint i)
        {
            return (((GCHandle)i).Target as IIncidentTypeCollection).AddReference();
        }
        public static uint ReleaseReference(nint i)
        {
            return (((GCHandle)i).Target as IIncidentTypeCollection).ReleaseReference();
        }
        /// <summary>
        /// The enumerator result is handed back through IncidentTypeCollectionEnumeratorMarshaler,
        /// looked up by that name at marshaling time. Only ec reports a failure from the
        /// implementation.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.IncidentTypeCollectionEnumeratorMarshaler")]
        public delegate IncidentTypeCollectionEnumeratorMarshal CreateEnumeratorDelegate(nint interop, out Errc ec);
        /// <summary>
        /// Forwards straight to the collection. What the enumerator covers and how it starts is
        /// decided by the implementation.
        /// </summary>
        public static IncidentTypeCollectionEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
        {
            return (((GCHandle)i).Target as IIncidentTypeCollection).CreateEnumerator(out ec);
        }
        /// <summary>
        /// Same one-time pinning as the other tables. The handle is discarded, so the collection
        /// table stays pinned for the process lifetime.
        /// </summary>
        private static nint MakeTablePtr()
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }
        /// <summary>
        /// Kept in static fields so the delegates behind the table's function pointers are not
        /// collected. They are declared before interopTable so they are non-null when it is built.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(IncidentTypeCollectionMethodsTable.Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(IncidentTypeCollectionMethodsTable.AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(IncidentTypeCollectionMethodsTable.ReleaseReference);
        public static IncidentTypeCollectionMethodsTable.CreateEnumeratorDelegate _createEnumerator = new IncidentTypeCollectionMethodsTable.CreateEnumeratorDelegate(IncidentTypeCollectionMethodsTable.CreateEnumerator);
        /// <summary>
        /// Holds the base entries plus a single CreateEnumerator entry. The layout comes from
        /// IncidentTypeCollectionVTable's own field order.
        /// </summary>
        public static IncidentTypeCollectionVTable interopTable = new IncidentTypeCollectionVTable
        {
            baseVTable = new BaseVTable
            {
                Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(IncidentTypeCollectionMethodsTable._iid),
                AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(IncidentTypeCollectionMethodsTable._addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(IncidentTypeCollectionMethodsTable._releaseReference)
            },
            CreateEnumerator = Marshal.GetFunctionPointerForDelegate<IncidentTypeCollectionMethodsTable.CreateEnumeratorDelegate>(IncidentTypeCollectionMethodsTable._createEnumerator)
        };
        /// <summary>
        /// Initialized last, so it pins the fully built table.
        /// </summary>
        public static nint interopTablePtr = MakeTablePtr();

    }

    /// <summary>
    /// Entry points for IIncidentTypeCollectionEnumerator. The cursor state lives in the
    /// implementation behind the handle, not in this static class, so several enumerators can share
    /// these pointers.
    /// </summary>
    public static class IncidentTypeCollectionEnumeratorMethodsTable {
    public static GuidMarshal Iid(){
        return (GuidMarshal)IIncidentTypeCollectionEnumerator.Iid();;
    }
    /// <summary>
    /// Recovers the enumerator from the handle value before forwarding. A wrong target type leads
    /// to a null from `as` and a NullReferenceException on the call.
    /// </summary>
    public static uint AddReference(nint i)
    {
        return (((GCHandle)i).Target as IIncidentTypeCollectionEnumerator).AddReference();
    }
    public static uint ReleaseReference(nint i)
    {
        return (((GCHandle)i).Target as IIncidentTypeCollectionEnumerator).ReleaseReference();
    }
    /// <summary>
    /// Returns nothing but ec, so a native caller learns of failure only through the error code.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate(nint interop, out Errc ec);
    /// <summary>
    /// Forwards to the implementation. Its only output is ec.
    /// </summary>
    public static void First(nint i, out Errc ec)
    {
        (((GCHandle)i).Target as IIncidentTypeCollectionEnumerator).First(out ec);
    }
    /// <summary>
    /// Same shape as First: cdecl, no return value, status only through ec.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate(nint interop, out Errc ec);
    public static void Next(nint i, out Errc ec)
    {
        (((GCHandle)i).Target as IIncidentTypeCollectionEnumerator).Next(out ec);
    }
    /// <summary>
    /// MarshalAs(UnmanagedType.I1) makes the bool a single byte on the native side, with true as 1
    /// and false as 0. Without it, delegate marshaling would use the 4-byte Win32 BOOL, and a
    /// native caller reading one byte could misread the result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.I1)]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate bool EofDelegate(nint interop, out Errc ec);
    /// <summary>
    /// Returns the implementation's answer directly. When the call fails, the caller should look at
    /// ec before trusting the bool.
    /// </summary>
    public static bool Eof(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as IIncidentTypeCollectionEnumerator).Eof(out ec);
    }
    /// <summary>
    /// The current item crosses to native code through IncidentTypeMarshaler, resolved by name when
    /// the call is marshaled.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.IncidentTypeMarshaler")]
    public delegate IncidentTypeMarshal CurrentDelegate(nint interop, out Errc ec);
    /// <summary>
    /// Returns whatever the implementation considers current. Calling it in an invalid state is
    /// handled, if at all, by the implementation through ec.
    /// </summary>
    public static IncidentTypeMarshal Current(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as IIncidentTypeCollectionEnumerator).Current(out ec);
    }
    /// <summary>
    /// Pins the enumerator table once. The handle is never stored, so the pin lasts for the process
    /// lifetime.
    /// </summary>
    private static nint MakeTablePtr() {
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    }
    /// <summary>
    /// The seven delegates backing the table, declared in initialization order ahead of
    /// interopTable. Removing or reassigning one would leave its pointer without a live delegate
    /// behind it.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(IncidentTypeCollectionEnumeratorMethodsTable.Iid);
    public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(IncidentTypeCollectionEnumeratorMethodsTable.AddReference);
    public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(IncidentTypeCollectionEnumeratorMethodsTable.ReleaseReference);
    public static IncidentTypeCollectionEnumeratorMethodsTable.FirstDelegate _first = new IncidentTypeCollectionEnumeratorMethodsTable.FirstDelegate(IncidentTypeCollectionEnumeratorMethodsTable.First);
    public static IncidentTypeCollectionEnumeratorMethodsTable.NextDelegate _next = new IncidentTypeCollectionEnumeratorMethodsTable.NextDelegate(IncidentTypeCollectionEnumeratorMethodsTable.Next);
    public static IncidentTypeCollectionEnumeratorMethodsTable.EofDelegate _eof = new IncidentTypeCollectionEnumeratorMethodsTable.EofDelegate(IncidentTypeCollectionEnumeratorMethodsTable.Eof);
    public static IncidentTypeCollectionEnumeratorMethodsTable.CurrentDelegate _current = new IncidentTypeCollectionEnumeratorMethodsTable.CurrentDelegate(IncidentTypeCollectionEnumeratorMethodsTable.Current);
    /// <summary>
    /// Base entries first, then First, Next, Eof and Current. The native offsets come from
    /// IncidentTypeCollectionEnumeratorVTable.
    /// </summary>
    public static IncidentTypeCollectionEnumeratorVTable interopTable = new IncidentTypeCollectionEnumeratorVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(IncidentTypeCollectionEnumeratorMethodsTable._iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(IncidentTypeCollectionEnumeratorMethodsTable._addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(IncidentTypeCollectionEnumeratorMethodsTable._releaseReference)
        },
        First = Marshal.GetFunctionPointerForDelegate<IncidentTypeCollectionEnumeratorMethodsTable.FirstDelegate>(IncidentTypeCollectionEnumeratorMethodsTable._first),
        Next = Marshal.GetFunctionPointerForDelegate<IncidentTypeCollectionEnumeratorMethodsTable.NextDelegate>(IncidentTypeCollectionEnumeratorMethodsTable._next),
        Eof = Marshal.GetFunctionPointerForDelegate<IncidentTypeCollectionEnumeratorMethodsTable.EofDelegate>(IncidentTypeCollectionEnumeratorMethodsTable._eof),
        Current = Marshal.GetFunctionPointerForDelegate<IncidentTypeCollectionEnumeratorMethodsTable.CurrentDelegate>(IncidentTypeCollectionEnumeratorMethodsTable._current)
    };
    /// <summary>
    /// Computed after interopTable, so it addresses the completed enumerator table.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}
    /// <summary>
    /// Entry points for ILink, made up entirely of getters after the base three. Four of them
    /// return GUIDs through UUIDMarshaler and three return strings through StringMarshaler.
    /// </summary>
    public static class LinkMethodsTable
    {
        /// <summary>
        /// The static ILink.Iid() value cast to GuidMarshal. It needs no handle argument.
        /// </summary>
        public static GuidMarshal Iid()
        {
            return (GuidMarshal)ILink.Iid();
        }
        /// <summary>
        /// Converts the nint back into a GCHandle and calls the ILink target. If the target is not
        /// an ILink, the call throws.
        /// </summary>
        public static uint AddReference(nint i)
        {
            return (((GCHandle)i).Target as ILink).AddReference();
        }
        public static uint ReleaseReference(nint i)
        {
            return (((GCHandle)i).Target as ILink).ReleaseReference();
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
        public delegate StringMarshal GetLinkingTypeDelegate(nint interop, out Errc ec);
        public static StringMarshal GetLinkingType(nint i, out Errc ec)
        {
            return (((GCHandle)i).Target as ILink).GetLinkingType(out ec);
        }
        /// <summary>
        /// GUID results use UUIDMarshaler instead of being passed by value. The conversion to
        /// native form is therefore whatever that marshaler does with a GuidMarshal.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetLinkingIdDelegate(nint interop, out Errc ec);
        /// <summary>
        /// The interface result is explicitly cast to GuidMarshal before it reaches the marshaler,
        /// the same way Iid converts its value. Every GUID getter in this class follows this
        /// pattern.
        /// </summary>
        public static GuidMarshal GetLinkingId(nint i, out Errc ec)
        {
            return (GuidMarshal)(((GCHandle)i).Target as ILink).GetLinkingId(out ec);
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
        public delegate StringMarshal GetLinkedTypeDelegate(nint interop, out Errc ec);
        /// <summary>
        /// A string getter like GetLinkingType: the result goes out through StringMarshaler and the
        /// status through ec.
        /// </summary>
        public static StringMarshal GetLinkedType(nint i, out Errc ec)
        {
            return (((GCHandle)i).Target as ILink).GetLinkedType(out ec);
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetLinkedIdDelegate(nint interop, out Errc ec);
        public static GuidMarshal GetLinkedId(nint i, out Errc ec)
        {
            return (GuidMarshal)(((GCHandle)i).Target as ILink).GetLinkedId(out ec);
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
        public delegate StringMarshal GetLinkDataDelegate(nint interop, out Errc ec);
        /// <summary>
        /// Forwards the link's data string. Any formatting or emptiness of that string is up to the
        /// implementation.
        /// </summary>
        public static StringMarshal GetLinkData(nint i, out Errc ec)
        {
            return (((GCHandle)i).Target as ILink).GetLinkData(out ec);
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetLinkingCompIdDelegate(nint interop, out Errc ec);
        /// <summary>
        /// Same GUID path as GetLinkingId: cast to GuidMarshal, then UUIDMarshaler.
        /// </summary>
        public static GuidMarshal GetLinkingCompId(nint i, out Errc ec)
        {
            return (GuidMarshal)(((GCHandle)i).Target as ILink).GetLinkingCompId(out ec);
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetLinkedCompIdDelegate(nint interop, out Errc ec);
        public static GuidMarshal GetLinkedCompId(nint i, out Errc ec)
        {
            return (GuidMarshal)(((GCHandle)i).Target as ILink).GetLinkedCompId(out ec);
        }
        /// <summary>
        /// Pins the link table once and keeps no handle to it.
        /// </summary>
        private static nint MakeTablePtr()
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }
        /// <summary>
        /// Ten delegates: the base three plus the seven getters. All must stay above interopTable
        /// so they exist when their pointers are taken.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(LinkMethodsTable.Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(LinkMethodsTable.AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(LinkMethodsTable.ReleaseReference);
        public static LinkMethodsTable.GetLinkingTypeDelegate _getLinkingType = new LinkMethodsTable.GetLinkingTypeDelegate(LinkMethodsTable.GetLinkingType);
        public static LinkMethodsTable.GetLinkingIdDelegate _getLinkingId = new LinkMethodsTable.GetLinkingIdDelegate(LinkMethodsTable.GetLinkingId);
        public static LinkMethodsTable.GetLinkedTypeDelegate _getLinkedType = new LinkMethodsTable.GetLinkedTypeDelegate(LinkMethodsTable.GetLinkedType);
        public static LinkMethodsTable.GetLinkedIdDelegate _getLinkedId = new LinkMethodsTable.GetLinkedIdDelegate(LinkMethodsTable.GetLinkedId);
        public static LinkMethodsTable.GetLinkDataDelegate _getLinkData = new LinkMethodsTable.GetLinkDataDelegate(LinkMethodsTable.GetLinkData);
        public static LinkMethodsTable.GetLinkingCompIdDelegate _getLinkingCompId = new LinkMethodsTable.GetLinkingCompIdDelegate(LinkMethodsTable.GetLinkingCompId);
        public static LinkMethodsTable.GetLinkedCompIdDelegate _getLinkedCompId = new LinkMethodsTable.GetLinkedCompIdDelegate(LinkMethodsTable.GetLinkedCompId);
        /// <summary>
        /// Entry names match the ILink getters. The positions native code sees come from
        /// LinkVTable's field order.
        /// </summary>
        public static LinkVTable interopTable = new LinkVTable
        {
            baseVTable = new BaseVTable
            {
                Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(LinkMethodsTable._iid),
                AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(LinkMethodsTable._addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(LinkMethodsTable._releaseReference)
            },
            GetLinkingType = Marshal.GetFunctionPointerForDelegate<LinkMethodsTable.GetLinkingTypeDelegate>(LinkMethodsTable._getLinkingType),
            GetLinkingId = Marshal.GetFunctionPointerForDelegate<LinkMethodsTable.GetLinkingIdDelegate>(LinkMethodsTable._getLinkingId),
            GetLinkedType = Marshal.GetFunctionPointerForDelegate<LinkMethodsTable.GetLinkedTypeDelegate>(LinkMethodsTable._getLinkedType),
            GetLinkedId = Marshal.GetFunctionPointerForDelegate<LinkMethodsTable.GetLinkedIdDelegate>(LinkMethodsTable._getLinkedId),
            GetLinkData = Marshal.GetFunctionPointerForDelegate<LinkMethodsTable.GetLinkDataDelegate>(LinkMethodsTable._getLinkData),
            GetLinkingCompId = Marshal.GetFunctionPointerForDelegate<LinkMethodsTable.GetLinkingCompIdDelegate>(LinkMethodsTable._getLinkingCompId),
            GetLinkedCompId = Marshal.GetFunctionPointerForDelegate<LinkMethodsTable.GetLinkedCompIdDelegate>(LinkMethodsTable._getLinkedCompId)
        };
        /// <summary>
        /// Set after interopTable and never recomputed.
        /// </summary>
        public static nint interopTablePtr = MakeTablePtr();
    }

    /// <summary>
    /// Entry points for ILinkChain, the only table here that also takes input from native code:
    /// objects, UTF-8 strings and GUIDs.
    /// </summary>
    public static class LinkChainMethodsTable {
    public static GuidMarshal Iid(){
        return (GuidMarshal)ILinkChain.Iid();;
    }
    /// <summary>
    /// Recovers the ILinkChain target from the handle value. A target of another type makes the
    /// call throw.
    /// </summary>
    public static uint AddReference(nint i)
    {
        return (((GCHandle)i).Target as ILinkChain).AddReference();
    }
    public static uint ReleaseReference(nint i)
    {
        return (((GCHandle)i).Target as ILinkChain).ReleaseReference();
    }
    /// <summary>
    /// The returned enumerator passes through LinkChainEnumeratorMarshaler, named by string and
    /// resolved at marshaling time.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.LinkChainEnumeratorMarshaler")]
    public delegate LinkChainEnumeratorMarshal CreateEnumeratorDelegate(nint interop, out Errc ec);
    public static LinkChainEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as ILinkChain).CreateEnumerator(out ec);
    }
    /// <summary>
    /// The incoming object is converted by CoreObjectMarshaler before AddObj runs, so the
    /// implementation receives the managed CoreObjectMarshal rather than the raw native value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AddObjDelegate(nint interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")] CoreObjectMarshal obj, out Errc ec);
    public static void AddObj(nint i, CoreObjectMarshal obj, out Errc ec)
    {
        (((GCHandle)i).Target as ILinkChain).AddObj(obj, out ec);
    }
    /// <summary>
    /// type arrives as a null-terminated UTF-8 string and is converted to a managed string before
    /// the call; a null pointer arrives as null. id has no custom marshaler, so GuidMarshal is
    /// passed with default by-value marshaling and its layout must match what the native caller
    /// passes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AddDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, GuidMarshal id, out Errc ec);
    /// <summary>
    /// Forwards type and id unchanged. Checking them, including a null type, is left to the
    /// implementation.
    /// </summary>
    public static void Add(nint i, string type, GuidMarshal id, out Errc ec)
    {
        (((GCHandle)i).Target as ILinkChain).Add(type, id, out ec);
    }
    /// <summary>
    /// Read side of the data value, returned through StringMarshaler. SetData is the write side.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetDataDelegate(nint interop, out Errc ec);
    public static StringMarshal GetData(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as ILinkChain).GetData(out ec);
    }
    /// <summary>
    /// data is converted from UTF-8 to a managed string before SetData runs. The native buffer is
    /// not referenced after the call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetDataDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);
    public static void SetData(nint i, string data, out Errc ec)
    {
        (((GCHandle)i).Target as ILinkChain).SetData(data, out ec);
    }
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetTypeIDelegate(nint interop, out Errc ec);
    /// <summary>
    /// Same string-return path as GetData. It is exposed in the table as GetTypeI and held in the
    /// _getType field.
    /// </summary>
    public static StringMarshal GetTypeI(nint i, out Errc ec)
    {
        return (((GCHandle)i).Target as ILinkChain).GetTypeI(out ec);
    }
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
    public delegate GuidMarshal GetIdDelegate(nint interop, out Errc ec);
    /// <summary>
    /// The chain's identifier, cast to GuidMarshal and marshaled by UUIDMarshaler like the ILink
    /// GUID getters.
    /// </summary>
    public static GuidMarshal GetId(nint i, out Errc ec)
    {
        return (GuidMarshal)(((GCHandle)i).Target as ILinkChain).GetId(out ec);
    }
    /// <summary>
    /// Has no inputs or outputs besides ec. Whatever the update does happens inside the
    /// implementation.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UpdateDelegate(nint interop, out Errc ec);
    public static void Update(nint i, out Errc ec)
    {
        (((GCHandle)i).Target as ILinkChain).Update(out ec);
    }
    /// <summary>
    /// Takes a UTF-8 type name and returns the matching element through LinkChainElementMarshaler.
    /// What happens when nothing matches is decided by the implementation and reported through ec.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.LinkChainElementMarshaler")]
    public delegate LinkChainElementMarshal GetElementByTypeDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);
    public static LinkChainElementMarshal GetElementByType(nint i, string type, out Errc ec)
    {
        return (((GCHandle)i).Target as ILinkChain).GetElementByType(type, out ec);
    }
    /// <summary>
    /// Pins the chain table once and discards the handle, so the address stays valid for the
    /// process lifetime.
    /// </summary>
    private static nint MakeTablePtr() {
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    }
    /// <summary>
    /// Twelve delegates: the base three plus nine chain entries. They are declared before
    /// interopTable so each is non-null when its function pointer is taken.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(LinkChainMethodsTable.Iid);
    public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(LinkChainMethodsTable.AddReference);
    public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(LinkChainMethodsTable.ReleaseReference);
    public static LinkChainMethodsTable.CreateEnumeratorDelegate _createEnumerator = new LinkChainMethodsTable.CreateEnumeratorDelegate(LinkChainMethodsTable.CreateEnumerator);
    public static LinkChainMethodsTable.AddObjDelegate _addObj = new LinkChainMethodsTable.AddObjDelegate(LinkChainMethodsTable.AddObj);
    public static LinkChainMethodsTable.AddDelegate _add = new LinkChainMethodsTable.AddDelegate(LinkChainMethodsTable.Add);
    public static LinkChainMethodsTable.GetDataDelegate _getData = new LinkChainMethodsTable.GetDataDelegate(LinkChainMethodsTable.GetData);
    public static LinkChainMethodsTable.SetDataDelegate _setData = new LinkChainMethodsTable.SetDataDelegate(LinkChainMethodsTable.SetData);
    public static LinkChainMethodsTable.GetTypeIDelegate _getType = new LinkChainMethodsTable.GetTypeIDelegate(LinkChainMethodsTable.GetTypeI);
    public static LinkChainMethodsTable.GetIdDelegate _getId = new LinkChainMethodsTable.GetIdDelegate(LinkChainMethodsTable.GetId);
    public static LinkChainMethodsTable.UpdateDelegate _update = new LinkChainMethodsTable.UpdateDelegate(LinkChainMethodsTable.Update);
    public static LinkChainMethodsTable.GetElementByTypeDelegate _getElementByType = new LinkChainMethodsTable.GetElementByTypeDelegate(LinkChainMethodsTable.GetElementByType);
    /// <summary>
    /// Nine entries after the base table. Their native positions follow LinkChainVTable's field
    /// order, not the order written here.
    /// </summary>
    public static LinkChainVTable interopTable = new LinkChainVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(LinkChainMethodsTable._iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(LinkChainMethodsTable._addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(LinkChainMethodsTable._releaseReference)
        },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.CreateEnumeratorDelegate>(LinkChainMethodsTable._createEnumerator),
        AddObj = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.AddObjDelegate>(LinkChainMethodsTable._addObj),
        Add = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.AddDelegate>(LinkChainMethodsTable._add),
        GetData = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.GetDataDelegate>(LinkChainMethodsTable._getData),
        SetData = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.SetDataDelegate>(LinkChainMethodsTable._setData),
        GetTypeI = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.GetTypeIDelegate>(LinkChainMethodsTable._getType),
        GetId = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.GetIdDelegate>(LinkChainMethodsTable._getId),
        Update = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.UpdateDelegate>(LinkChainMethodsTable._update),
        GetElementByType = Marshal.GetFunctionPointerForDelegate<LinkChainMethodsTable.GetElementByTypeDelegate>(LinkChainMethodsTable._getElementByType)
    };
    /// <summary>
    /// Initialized last so it pins the finished chain table. Native code uses this address as the
    /// table for every ILinkChain handle.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}
}
