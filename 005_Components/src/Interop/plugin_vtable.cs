/*
 * Exposes three managed interfaces to native callers as tables of Cdecl function pointers. Native
 * code holds a GCHandle, turned into an IntPtr, for a managed object. Each table entry recovers
 * the object from that handle, casts it to the matching interface and forwards the call. Results
 * go back through return values, custom marshalers and an out error code. Each class builds its
 * delegates, then its table, then a pinned pointer to that table, all in static field initializers
 * that run in textual order. The pointers stay valid only while the delegate fields keep their
 * delegates reachable.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Drasazo.Interop;
using Drasazo;

namespace Components.Interop
{
    /// <summary>
    /// Entry points and table for ICmPluginsCollection; native code reads interopTablePtr and calls
    /// through it with the object's handle as the first argument.
    /// </summary>
    public static class CmPluginsCollectionMethodsTable
    {
        /// <summary>
        /// Takes no instance argument, so the identifier comes from the interface itself and is the
        /// same for every object behind this table.
        /// </summary>
        public static GuidMarshal Iid()
        {
            return ICmPluginsCollection.Iid();
        }

        /// <summary>
        /// The IntPtr must come from GCHandle.ToIntPtr. A zero value makes FromIntPtr throw
        /// InvalidOperationException. A target that is not an ICmPluginsCollection makes the as
        /// cast yield null, so the call throws NullReferenceException. The same holds for every
        /// forwarding method below.
        /// </summary>
        public static uint AddReference(IntPtr i)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginsCollection).AddReference();
        }

        public static uint ReleaseReference(IntPtr i)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginsCollection).ReleaseReference();
        }

        /// <summary>
        /// The return value goes through CmPluginsCollectionEnumeratorMarshaler before native code
        /// sees it, while ec is written back through the out pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CmPluginsCollectionEnumeratorMarshaler))]
        public delegate CmPluginsCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);

        /// <summary>
        /// Its signature mirrors CreateEnumeratorDelegate so the method group converts to it; the
        /// interface implementation fills ec.
        /// </summary>
        public static CmPluginsCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginsCollection).CreateEnumerator(out ec);
        }

        /// <summary>
        /// The plugin argument arrives from native code and is converted by CmPluginMarshaler
        /// before AddCmPlugin runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AddCmPluginDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CmPluginMarshaler))] CmPluginMarshal plugin, out Errc ec);

        public static void AddCmPlugin(IntPtr i, CmPluginMarshal plugin, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICmPluginsCollection).AddCmPlugin(plugin, out ec);
        }

        /// <summary>
        /// These fields keep each delegate reachable for the life of the process, since a pointer
        /// from GetFunctionPointerForDelegate is only valid while its delegate is not collected.
        /// They must stay above interopTable: static initializers run top to bottom, and a
        /// still-null delegate would make GetFunctionPointerForDelegate throw
        /// ArgumentNullException.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = Iid;
        public static BaseMethods.ReferenceDelegate _addReference = AddReference;
        public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
        public static CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;
        public static AddCmPluginDelegate _addCmPlugin = AddCmPlugin;

        /// <summary>
        /// Fills the three base entries shared by all tables in this file, then the
        /// interface-specific entries, each from the delegate fields above.
        /// </summary>
        public static CmPluginsCollectionVTable interopTable = new()
        {
            baseVTable = new BaseVTable
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            },
            CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
            AddCmPlugin = Marshal.GetFunctionPointerForDelegate(_addCmPlugin),
        };

        /// <summary>
        /// Pins the table so the garbage collector cannot move it, and returns its address. The
        /// handle is neither stored nor freed, so this code never releases the pin and the address
        /// stays fixed for the rest of the process.
        /// </summary>
        private static IntPtr MakeTablePtr()
        {
            GCHandle h = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            return h.AddrOfPinnedObject();
        }

        /// <summary>
        /// Declared after interopTable so the table is already built when it is pinned; moving this
        /// field above it would pin the table before its initializer has run.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
    }

    /// <summary>
    /// Same pattern for ICmPluginsCollectionEnumerator: the three base entries, followed by First,
    /// Next, Eof and Current.
    /// </summary>
    public static class CmPluginsCollectionEnumeratorMethodsTable
    {
        public static GuidMarshal Iid()
        {
            return ICmPluginsCollectionEnumerator.Iid();
        }

        public static uint AddReference(IntPtr i)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginsCollectionEnumerator).AddReference();
        }

        public static uint ReleaseReference(IntPtr i)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginsCollectionEnumerator).ReleaseReference();
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstDelegate(IntPtr interop, out Errc ec);

        public static void First(IntPtr i, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICmPluginsCollectionEnumerator).First(out ec);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NextDelegate(IntPtr interop, out Errc ec);

        public static void Next(IntPtr i, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICmPluginsCollectionEnumerator).Next(out ec);
        }

        /// <summary>
        /// I1 marshals the bool as a single byte instead of the four-byte BOOL used by default, so
        /// the native side must read a one-byte boolean.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool EofDelegate(IntPtr interop, out Errc ec);

        public static bool Eof(IntPtr i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginsCollectionEnumerator).Eof(out ec);
        }

        /// <summary>
        /// The result of Current is converted by CmPluginMarshaler on the way out, the same
        /// marshaler AddCmPluginDelegate uses on the way in.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CmPluginMarshaler))]
        public delegate CmPluginMarshal CurrentDelegate(IntPtr interop, out Errc ec);

        public static CmPluginMarshal Current(IntPtr i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginsCollectionEnumerator).Current(out ec);
        }

        /// <summary>
        /// Same rooting and ordering rule as the collection table: these must be assigned before
        /// interopTable below reads them.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = Iid;
        public static BaseMethods.ReferenceDelegate _addReference = AddReference;
        public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
        public static FirstDelegate _first = First;
        public static NextDelegate _next = Next;
        public static EofDelegate _eof = Eof;
        public static CurrentDelegate _current = Current;

        public static CmPluginsCollectionEnumeratorVTable interopTable = new()
        {
            baseVTable = new BaseVTable
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            },
            First = Marshal.GetFunctionPointerForDelegate(_first),
            Next = Marshal.GetFunctionPointerForDelegate(_next),
            Eof = Marshal.GetFunctionPointerForDelegate(_eof),
            Current = Marshal.GetFunctionPointerForDelegate(_current),
        };

        private static IntPtr MakeTablePtr()
        {
            // Each class pins its own table, so three separate pinned blocks exist once all three
            // classes are initialized.
            GCHandle h = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            return h.AddrOfPinnedObject();
        }

        /// <summary>
        /// Reading this field runs the class's static initialization, at the latest, if it has not
        /// run yet, which builds and pins the table.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
    }

    /// <summary>
    /// Table for ICmPluginVisual, the largest here: the three base entries plus eleven interface
    /// methods.
    /// </summary>
    public static class CmPluginVisualMethodsTable
    {
        public static GuidMarshal Iid()
        {
            return ICmPluginVisual.Iid();
        }

        public static uint AddReference(IntPtr i)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).AddReference();
        }

        public static uint ReleaseReference(IntPtr i)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).ReleaseReference();
        }

        /// <summary>
        /// Returns a plain uint, so the result needs no MarshalAs attribute.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint GetRevisionDelegate(IntPtr interop, out Errc ec);

        public static uint GetRevision(IntPtr i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).GetRevision(out ec);
        }

        /// <summary>
        /// The string result passes through StringMarshaler, so native code receives what that
        /// marshaler produces rather than a managed string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
        public delegate StringMarshal GetVersionDelegate(IntPtr interop, out Errc ec);

        public static StringMarshal GetVersion(IntPtr i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).GetVersion(out ec);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnExitVisualDelegate(IntPtr interop, out Errc ec);

        public static void OnExitVisual(IntPtr i, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).OnExitVisual(out ec);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnApplyDelegate(IntPtr interop, out Errc ec);

        public static void OnApply(IntPtr i, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).OnApply(out ec);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnDiscardDelegate(IntPtr interop, out Errc ec);

        public static void OnDiscard(IntPtr i, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).OnDiscard(out ec);
        }

        /// <summary>
        /// msg is converted by MsgMarshaler before OnMsg sees it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnMsgDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgMarshaler))] MsgMarshal msg, out Errc ec);

        public static void OnMsg(IntPtr i, MsgMarshal msg, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).OnMsg(msg, out ec);
        }

        /// <summary>
        /// Uses the same one-byte bool convention as Eof; OnVerificationDelegate does too.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OnQueryDataChangedDelegate(IntPtr interop, out Errc ec);

        public static bool OnQueryDataChanged(IntPtr i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).OnQueryDataChanged(out ec);
        }

        /// <summary>
        /// WidgetPtr carries no MarshalAs attribute, so it crosses with the default marshaling for
        /// its type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate WidgetPtr GetWidgetDelegate(IntPtr interop, out Errc ec);

        public static WidgetPtr GetWidget(IntPtr i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).GetWidget(out ec);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OnVerificationDelegate(IntPtr interop, out Errc ec);

        public static bool OnVerification(IntPtr i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).OnVerification(out ec);
        }

        /// <summary>
        /// The id crosses as a GuidMarshal with default marshaling, while the result goes through
        /// CmSerializationMarshaler. OnDeserializeDelegate takes the same two types in the other
        /// direction.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CmSerializationMarshaler))]
        public delegate CmSerializationMarshal OnSerializeDelegate(IntPtr interop, GuidMarshal id, out Errc ec);

        public static CmSerializationMarshal OnSerialize(IntPtr i, GuidMarshal id, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).OnSerialize(id, out ec);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnDeserializeDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CmSerializationMarshaler))] CmSerializationMarshal serialization, out Errc ec);

        public static void OnDeserialize(IntPtr i, GuidMarshal id, CmSerializationMarshal serialization, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICmPluginVisual).OnDeserialize(id, serialization, out ec);
        }

        /// <summary>
        /// Fourteen delegates, one per table entry (three base plus eleven). Each must stay rooted
        /// here and be assigned before interopTable.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = Iid;
        public static BaseMethods.ReferenceDelegate _addReference = AddReference;
        public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
        public static GetRevisionDelegate _getRevision = GetRevision;
        public static GetVersionDelegate _getVersion = GetVersion;
        public static OnExitVisualDelegate _onExitVisual = OnExitVisual;
        public static OnApplyDelegate _onApply = OnApply;
        public static OnDiscardDelegate _onDiscard = OnDiscard;
        public static OnMsgDelegate _onMsg = OnMsg;
        public static OnQueryDataChangedDelegate _onQueryDataChanged = OnQueryDataChanged;
        public static GetWidgetDelegate _getWidget = GetWidget;
        public static OnVerificationDelegate _onVerification = OnVerification;
        public static OnSerializeDelegate _onSerialize = OnSerialize;
        public static OnDeserializeDelegate _onDeserialize = OnDeserialize;

        /// <summary>
        /// An entry left out of this initializer keeps its default value. Adding an interface
        /// method therefore takes four things: a delegate type, a forwarding method, a rooted field
        /// and an assignment here.
        /// </summary>
        public static CmPluginVisualVTable interopTable = new()
        {
            baseVTable = new BaseVTable
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            },
            GetRevision = Marshal.GetFunctionPointerForDelegate(_getRevision),
            GetVersion = Marshal.GetFunctionPointerForDelegate(_getVersion),
            OnExitVisual = Marshal.GetFunctionPointerForDelegate(_onExitVisual),
            OnApply = Marshal.GetFunctionPointerForDelegate(_onApply),
            OnDiscard = Marshal.GetFunctionPointerForDelegate(_onDiscard),
            OnMsg = Marshal.GetFunctionPointerForDelegate(_onMsg),
            OnQueryDataChanged = Marshal.GetFunctionPointerForDelegate(_onQueryDataChanged),
            GetWidget = Marshal.GetFunctionPointerForDelegate(_getWidget),
            OnVerification = Marshal.GetFunctionPointerForDelegate(_onVerification),
            OnSerialize = Marshal.GetFunctionPointerForDelegate(_onSerialize),
            OnDeserialize = Marshal.GetFunctionPointerForDelegate(_onDeserialize),
        };

        private static IntPtr MakeTablePtr()
        {
            // Same pinning as the other two tables; the handle is dropped once its address has
            // been read.
            GCHandle h = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            return h.AddrOfPinnedObject();
        }

        public static IntPtr interopTablePtr = MakeTablePtr();
    }
}
