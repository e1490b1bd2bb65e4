/*
 * Builds the Cdecl method table that lets native code drive a managed ICmwPluginVisual. The table
 * covers revision and version queries, the exit, apply and discard notifications, message
 * delivery, change and verification queries, and serialization keyed by a GuidMarshal id. Native
 * code passes a GCHandle, as an IntPtr, as the first argument. Each instance thunk recovers the
 * handle's target and forwards the call, passing the Errc out parameter through unchanged. Custom
 * marshalers convert strings, messages and serialization data at the boundary. The static fields
 * must initialise in this order: delegates, then the pointer table, then the pinned table address.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace Components.Interop
{
    public static class CmwPluginVisualMethodsTable 
    {
        /// <summary>
        /// A plain uint return needs no marshaling attribute; errors travel in ec and not in the
        /// return value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint GetRevisionDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The Drasazo marshalers are named together with their assembly, so they resolve from
        /// Drasazo. Renaming that assembly or the marshaler type breaks this marshaling.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public delegate Drasazo.StringMarshal GetVersionDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The void notifications here and in the next two delegates report their outcome only
        /// through ec.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnExitVisualDelegate(IntPtr interop, out Drasazo.Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnApplyDelegate(IntPtr interop, out Drasazo.Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnDiscardDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The message is converted by MsgMarshaler from Drasazo before OnMsg sees it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnMsgDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.MsgMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")] Drasazo.MsgMarshal msg, out Drasazo.Errc ec);
        /// <summary>
        /// The result is marshalled as a one-byte value (I1) instead of the default four-byte Win32
        /// BOOL, so the native side must declare a one-byte boolean return.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OnQueryDataChangedDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// This delegate uses the same one-byte bool return convention as OnQueryDataChanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OnVerificationDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The id is passed by value as a GuidMarshal, and the returned serialization is converted
        /// for native code by CmSerializationMarshaler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmSerializationMarshaler")]
        public delegate CmSerializationMarshal OnSerializeDelegate(IntPtr interop, Drasazo.GuidMarshal id, out Drasazo.Errc ec);
        /// <summary>
        /// This is the counterpart of OnSerialize: the same CmSerializationMarshaler turns the
        /// native serialization data back into a CmSerializationMarshal before the object receives
        /// it together with the id.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnDeserializeDelegate(IntPtr interop, Drasazo.GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmSerializationMarshaler")] CmSerializationMarshal serialization, out Drasazo.Errc ec);

        /// <summary>
        /// This thunk takes no interop handle because the id is a property of the interface rather
        /// than of an instance.
        /// </summary>
        public static Drasazo.GuidMarshal Iid()
        {
            return (Drasazo.GuidMarshal) Components.ICmwPluginVisual.Iid();
        }
        /// <summary>
        /// The managed object keeps its own reference count; the thunk only recovers the object
        /// from the handle and returns the count it reports.
        /// </summary>
        public static uint AddReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).AddReference();
        }
        public static uint ReleaseReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).ReleaseReference();
        }
        /// <summary>
        /// Like every instance thunk in this class, this one requires i to come from a live
        /// GCHandle whose target implements ICmwPluginVisual; otherwise the as-cast gives null and
        /// the call throws NullReferenceException.
        /// </summary>
        public static uint GetRevision(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).GetRevision(out ec);
        }
        /// <summary>
        /// StringMarshaler converts the returned StringMarshal to its native form after this method
        /// returns.
        /// </summary>
        public static Drasazo.StringMarshal GetVersion(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).GetVersion(out ec);
        }
        public static void OnExitVisual(IntPtr i, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).OnExitVisual(out ec);
        }
        public static void OnApply(IntPtr i, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).OnApply(out ec);
        }
        public static void OnDiscard(IntPtr i, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).OnDiscard(out ec);
        }
        /// <summary>
        /// msg is forwarded exactly as received; the thunk neither inspects nor keeps it.
        /// </summary>
        public static void OnMsg(IntPtr i, Drasazo.MsgMarshal msg, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).OnMsg(msg, out ec);
        }
        public static bool OnQueryDataChanged(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).OnQueryDataChanged(out ec);
        }
        public static bool OnVerification(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).OnVerification(out ec);
        }
        /// <summary>
        /// The id goes straight to the object, which decides what the returned serialization
        /// contains.
        /// </summary>
        public static CmSerializationMarshal OnSerialize(IntPtr i, Drasazo.GuidMarshal id, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).OnSerialize(id, out ec);
        }
        public static void OnDeserialize(IntPtr i, Drasazo.GuidMarshal id, CmSerializationMarshal serialization, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginVisual)!).OnDeserialize(id, serialization, out ec);
        }

        /// <summary>
        /// Holding every delegate in a static field keeps it alive, because a native pointer from
        /// GetFunctionPointerForDelegate stops being valid once its delegate is collected.
        /// </summary>
        public static Drasazo.Interop.BaseMethods.IidDelegate _iid = new Drasazo.Interop.BaseMethods.IidDelegate(Iid);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _addReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(AddReference);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _releaseReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(ReleaseReference);
        public static GetRevisionDelegate _getRevision = new GetRevisionDelegate(GetRevision);
        public static GetVersionDelegate _getVersion = new GetVersionDelegate(GetVersion);
        public static OnExitVisualDelegate _onExitVisual = new OnExitVisualDelegate(OnExitVisual);
        public static OnApplyDelegate _onApply = new OnApplyDelegate(OnApply);
        public static OnDiscardDelegate _onDiscard = new OnDiscardDelegate(OnDiscard);
        public static OnMsgDelegate _onMsg = new OnMsgDelegate(OnMsg);
        public static OnQueryDataChangedDelegate _onQueryDataChanged = new OnQueryDataChangedDelegate(OnQueryDataChanged);
        public static OnVerificationDelegate _onVerification = new OnVerificationDelegate(OnVerification);
        public static OnSerializeDelegate _onSerialize = new OnSerializeDelegate(OnSerialize);
        public static OnDeserializeDelegate _onDeserialize = new OnDeserializeDelegate(OnDeserialize);

        /// <summary>
        /// This depends on the delegate fields above being assigned first, since static
        /// initialisers run in declaration order; each member must receive the pointer of its
        /// matching thunk, or native calls reach the wrong method.
        /// </summary>
        public static CmwPluginVisualVTable interopTable = new CmwPluginVisualVTable() 
        {
            baseVTable = new Drasazo.Interop.BaseVTable()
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
            OnVerification = Marshal.GetFunctionPointerForDelegate(_onVerification),
            OnSerialize = Marshal.GetFunctionPointerForDelegate(_onSerialize),
            OnDeserialize = Marshal.GetFunctionPointerForDelegate(_onDeserialize),
        };

        /// <summary>
        /// Pins the table and returns its address; the GCHandle itself is discarded, so the pin
        /// holds for the rest of the process.
        /// </summary>
        private static IntPtr MakeTablePtr()
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }

        /// <summary>
        /// This field must stay after interopTable so that it pins the finished table; this is the
        /// address exposed for native use as the visual's method table.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
    }
}
