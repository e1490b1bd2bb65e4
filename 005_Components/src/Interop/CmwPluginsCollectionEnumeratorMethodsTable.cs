/*
 * Lets native code step through a managed ICmwPluginsCollectionEnumerator by means of a pinned
 * Cdecl function table. The thunks keep no state of their own, so any position that is set or read
 * across First, Next, Eof and Current lives in the managed object. Each instance call recovers
 * that object from the GCHandle passed as the first argument, and it reports errors through Errc.
 * The static fields build the delegates, then the pointer table, then the pinned address, in that
 * order.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace Components.Interop
{
    public static class CmwPluginsCollectionEnumeratorMethodsTable 
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstDelegate(IntPtr interop, out Drasazo.Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NextDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The result is returned as a one-byte bool (I1) rather than the default four-byte form,
        /// so native code must read a single byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool EofDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The current plugin reaches native code in the form CmwPluginMarshaler produces, not as
        /// the managed object.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmwPluginMarshaler")]
        public delegate CmwPluginMarshal CurrentDelegate(IntPtr interop, out Drasazo.Errc ec);

        /// <summary>
        /// This thunk takes no handle; the id is fixed per interface and is cast from
        /// ICmwPluginsCollectionEnumerator.Iid.
        /// </summary>
        public static Drasazo.GuidMarshal Iid()
        {
            return (Drasazo.GuidMarshal) Components.ICmwPluginsCollectionEnumerator.Iid();
        }
        /// <summary>
        /// i must be the IntPtr of a live GCHandle whose target implements
        /// ICmwPluginsCollectionEnumerator; otherwise the as-cast returns null and the call throws
        /// NullReferenceException.
        /// </summary>
        public static uint AddReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollectionEnumerator)!).AddReference();
        }
        public static uint ReleaseReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollectionEnumerator)!).ReleaseReference();
        }
        /// <summary>
        /// The thunk only forwards the call, and whatever position First sets is held by the
        /// enumerator reached through the handle.
        /// </summary>
        public static void First(IntPtr i, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollectionEnumerator)!).First(out ec);
        }
        public static void Next(IntPtr i, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollectionEnumerator)!).Next(out ec);
        }
        public static bool Eof(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollectionEnumerator)!).Eof(out ec);
        }
        public static CmwPluginMarshal Current(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollectionEnumerator)!).Current(out ec);
        }

        /// <summary>
        /// These static fields keep the delegates alive for as long as native code may call through
        /// the pointers made from them.
        /// </summary>
        public static Drasazo.Interop.BaseMethods.IidDelegate _iid = new Drasazo.Interop.BaseMethods.IidDelegate(Iid);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _addReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(AddReference);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _releaseReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(ReleaseReference);
        public static FirstDelegate _first = new FirstDelegate(First);
        public static NextDelegate _next = new NextDelegate(Next);
        public static EofDelegate _eof = new EofDelegate(Eof);
        public static CurrentDelegate _current = new CurrentDelegate(Current);

        /// <summary>
        /// This initialiser must follow the delegate fields because static initialisers run in text
        /// order; otherwise those fields are null here and GetFunctionPointerForDelegate throws.
        /// </summary>
        public static CmwPluginsCollectionEnumeratorVTable interopTable = new CmwPluginsCollectionEnumeratorVTable() 
        {
            baseVTable = new Drasazo.Interop.BaseVTable()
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

        /// <summary>
        /// The GCHandle is dropped after its address is taken, so the table stays pinned and
        /// unmoved for the rest of the process.
        /// </summary>
        private static IntPtr MakeTablePtr()
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }

        /// <summary>
        /// This field is declared after interopTable so that it pins the finished table, and it
        /// gives native code the enumerator's method table address.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
    }
}
