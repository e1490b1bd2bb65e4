/*
 * Exposes five managed interfaces to native callers as C-style function tables: a
 * params-collection, its enumerator, an import link, a links collection and its enumerator. In
 * each static class, static entry points take a GCHandle pointer, recover the managed object from
 * it and forward the call, returning the error code through the out parameter. The entry points
 * are kept in static delegate fields and turned into function pointers. Those pointers fill a
 * vtable value whose first part is the shared base table, and that value is pinned so its address
 * can be handed out as interopTablePtr. Within each class, static fields initialize in textual
 * order, so the delegates, then the table, then the pointer must stay in that sequence.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

#pragma warning disable 1591,0108

namespace Components.Interop
{
    /// <summary>
    /// Native-facing table for IImportAdditionalParamsCollection; its two own slots return an
    /// enumerator over the collection and a params collection.
    /// </summary>
    public static class ImportAdditionalParamsCollectionMethodsTable
    {
        /// <summary>
        /// Needs no instance, because the base slot for the interface id takes no arguments. It
        /// reads the static id of IImportAdditionalParamsCollection and converts it with the
        /// explicit GuidMarshal cast.
        /// </summary>
        public static Drasazo.GuidMarshal Iid() { return (Drasazo.GuidMarshal)IImportAdditionalParamsCollection.Iid(); }
        /// <summary>
        /// The pointer i must come from GCHandle.ToIntPtr on an object implementing the interface;
        /// FromIntPtr turns it back into the handle and Target yields that object. A target of
        /// another type makes the as cast yield null and the call throws. The count returned is the
        /// object's own, passed straight back.
        /// </summary>
        public static uint AddReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollection).AddReference(); }
        /// <summary>
        /// Forwards the release to the object; whatever the count reaches, this wrapper does not
        /// free the GCHandle behind i.
        /// </summary>
        public static uint ReleaseReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollection).ReleaseReference(); }
        /// <summary>
        /// Cdecl fixes how native code calls through the pointer made from this delegate. The
        /// return attribute routes the result through the named custom marshaler, which the runtime
        /// looks up by that string when the delegate is first marshaled.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.ImportAdditionalParamsCollectionEnumeratorMarshaler")]        
        public delegate ImportAdditionalParamsCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// ec is set by the object and reaches native code through the out parameter; the returned
        /// marshal value is then converted by ImportAdditionalParamsCollectionEnumeratorMarshaler.
        /// </summary>
        public static ImportAdditionalParamsCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollection).CreateEnumerator(out ec); }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.ImportParamsCollectionMarshaler")]        
        public delegate ImportParamsCollectionMarshal GetParamsCollectionDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Same forwarding pattern as CreateEnumerator, with the result converted by
        /// ImportParamsCollectionMarshaler before native code sees it.
        /// </summary>
        public static ImportParamsCollectionMarshal GetParamsCollection(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollection).GetParamsCollection(out ec); }
        /// <summary>
        /// Delegates are held in static fields so they stay reachable for as long as native code
        /// may call the pointers made from them; a collected delegate would leave its pointer
        /// dangling. These fields must stay above interopTable, since a null delegate there would
        /// make GetFunctionPointerForDelegate throw during type initialization.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
        /// <summary>
        /// Keeps the enumerator-creating entry point alive under the same rule as the base
        /// delegates above.
        /// </summary>
        public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
        public static GetParamsCollectionDelegate _getParamsCollection = new GetParamsCollectionDelegate(GetParamsCollection);
        /// <summary>
        /// Slots are assigned by field name, so where each pointer lands is fixed by the vtable
        /// type's layout, not by the order of this initializer. baseVTable holds the three entries
        /// every table in this file shares.
        /// </summary>
        public static ImportAdditionalParamsCollectionVTable interopTable = new ImportAdditionalParamsCollectionVTable
                                       {
                                           baseVTable = new BaseVTable
                                           {
                                               Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
                                               AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
                                               ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
                                           },
                                           CreateEnumerator = Marshal.GetFunctionPointerForDelegate<CreateEnumeratorDelegate>(_createEnumerator),
                                           GetParamsCollection = Marshal.GetFunctionPointerForDelegate<GetParamsCollectionDelegate>(_getParamsCollection),
                                       };
        /// <summary>
        /// Must stay after interopTable: MakeTablePtr reads that field during static
        /// initialization, and declared earlier it would pin the table before it is built.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
        /// <summary>
        /// Pinning stops the garbage collector from moving the table, so the address stays valid
        /// for native code. Only the address is kept, not the GCHandle, so nothing here can release
        /// the pin; it lasts for the rest of the process.
        /// </summary>
        static IntPtr MakeTablePtr() { return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject(); }
    }


    /// <summary>
    /// Table for the enumerator over IImportAdditionalParamsCollection. Its four own slots move a
    /// cursor (First, Next), test for the end (Eof) and read the element under the cursor
    /// (Current).
    /// </summary>
    public static class ImportAdditionalParamsCollectionEnumeratorMethodsTable
    {
        /// <summary>
        /// Reads IImportAdditionalParamsCollectionEnumerator's static id, so this table's base slot
        /// reports the enumerator's interface rather than the collection's.
        /// </summary>
        public static Drasazo.GuidMarshal Iid() { return (Drasazo.GuidMarshal)IImportAdditionalParamsCollectionEnumerator.Iid(); }
        /// <summary>
        /// Same handle rule as the other tables: i must map to an object implementing the
        /// enumerator interface.
        /// </summary>
        public static uint AddReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollectionEnumerator).AddReference(); }
        public static uint ReleaseReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollectionEnumerator).ReleaseReference(); }
        /// <summary>
        /// The cursor moves return nothing, so ec is the only result native code receives from
        /// them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// ec is passed back exactly as the enumerator sets it; the wrapper neither checks nor
        /// resets it.
        /// </summary>
        public static void First(IntPtr i, out Drasazo.Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollectionEnumerator).First(out ec);
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NextDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Forwards the advance to the object; these wrappers enforce no call order between First,
        /// Next, Eof and Current.
        /// </summary>
        public static void Next(IntPtr i, out Drasazo.Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollectionEnumerator).Next(out ec);
        }
        /// <summary>
        /// I1 marshals the bool as one byte, so native code must read a one-byte boolean; without
        /// it the runtime would use its default four-byte form.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return:MarshalAs(UnmanagedType.I1)]        
        public delegate bool EofDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// true reaches native code as 1 in that byte and false as 0, alongside whatever ec the
        /// enumerator set.
        /// </summary>
        public static bool Eof(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollectionEnumerator).Eof(out ec); }
        /// <summary>
        /// Current uses ImportParamsCollectionMarshal, the same type GetParamsCollection returns in
        /// the collection table, so both go through one marshaler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.ImportParamsCollectionMarshaler")]        
        public delegate ImportParamsCollectionMarshal CurrentDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The element comes from the object's Current unchanged before the marshaler converts it.
        /// </summary>
        public static ImportParamsCollectionMarshal Current(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportAdditionalParamsCollectionEnumerator).Current(out ec); }
        public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
        /// <summary>
        /// The four cursor delegates below follow the same keep-alive and ordering rule as the base
        /// ones.
        /// </summary>
        public static FirstDelegate _first = new FirstDelegate(First);
        public static NextDelegate _next = new NextDelegate(Next);
        public static EofDelegate _eof = new EofDelegate(Eof);
        public static CurrentDelegate _current = new CurrentDelegate(Current);
        /// <summary>
        /// Like the collection table, the base entries come first inside baseVTable, followed by
        /// the four cursor slots.
        /// </summary>
        public static ImportAdditionalParamsCollectionEnumeratorVTable interopTable = new ImportAdditionalParamsCollectionEnumeratorVTable
                                       {
                                           baseVTable = new BaseVTable
                                           {
                                               Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
                                               AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
                                               ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
                                           },
                                           First = Marshal.GetFunctionPointerForDelegate<FirstDelegate>(_first),
                                           Next = Marshal.GetFunctionPointerForDelegate<NextDelegate>(_next),
                                           Eof = Marshal.GetFunctionPointerForDelegate<EofDelegate>(_eof),
                                           Current = Marshal.GetFunctionPointerForDelegate<CurrentDelegate>(_current),
                                       };
        /// <summary>
        /// Declared after interopTable for the same initialization-order reason as in the first
        /// table.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
        /// <summary>
        /// Pins this table for the process lifetime, in the same way as the first table.
        /// </summary>
        static IntPtr MakeTablePtr() { return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject(); }
    }


    /// <summary>
    /// Table for IImportLink. Its seven own slots are read-only getters: three return strings
    /// through Drasazo's StringMarshaler and four return ids through its UUIDMarshaler.
    /// </summary>
    public static class ImportLinkMethodsTable
    {
        /// <summary>
        /// Reports IImportLink's static id, with no object needed.
        /// </summary>
        public static Drasazo.GuidMarshal Iid() { return (Drasazo.GuidMarshal)IImportLink.Iid(); }
        public static uint AddReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportLink).AddReference(); }
        public static uint ReleaseReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportLink).ReleaseReference(); }
        /// <summary>
        /// This marshaler is named with its full assembly identity and loaded from Drasazo by
        /// that name at run time. Every StringMarshaler and UUIDMarshaler string here must stay in
        /// step with that assembly's name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]        
        public delegate Drasazo.StringMarshal GetLinkingTypeDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The string is returned as a Drasazo.StringMarshal and converted for native code by the
        /// marshaler named on the delegate above.
        /// </summary>
        public static Drasazo.StringMarshal GetLinkingType(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportLink).GetLinkingType(out ec); }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]        
        public delegate Drasazo.GuidMarshal GetLinkingIdDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Unlike the string getters, the id getters cast the object's result explicitly to
        /// GuidMarshal before UUIDMarshaler converts it.
        /// </summary>
        public static Drasazo.GuidMarshal GetLinkingId(IntPtr i, out Drasazo.Errc ec) { return (Drasazo.GuidMarshal)(GCHandle.FromIntPtr(i).Target as IImportLink).GetLinkingId(out ec); }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]        
        public delegate Drasazo.StringMarshal GetLinkedTypeDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Same shape as GetLinkingType, reading the linked side's type instead.
        /// </summary>
        public static Drasazo.StringMarshal GetLinkedType(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportLink).GetLinkedType(out ec); }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]        
        public delegate Drasazo.GuidMarshal GetLinkedIdDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Same explicit GuidMarshal cast as GetLinkingId, for the linked side's id.
        /// </summary>
        public static Drasazo.GuidMarshal GetLinkedId(IntPtr i, out Drasazo.Errc ec) { return (Drasazo.GuidMarshal)(GCHandle.FromIntPtr(i).Target as IImportLink).GetLinkedId(out ec); }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]        
        public delegate Drasazo.StringMarshal GetLinkDataDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The third string getter; it goes through the same StringMarshaler as the two type
        /// getters.
        /// </summary>
        public static Drasazo.StringMarshal GetLinkData(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportLink).GetLinkData(out ec); }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]        
        public delegate Drasazo.GuidMarshal GetLinkingCompIdDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Same cast-then-UUIDMarshaler path as the other id getters.
        /// </summary>
        public static Drasazo.GuidMarshal GetLinkingCompId(IntPtr i, out Drasazo.Errc ec) { return (Drasazo.GuidMarshal)(GCHandle.FromIntPtr(i).Target as IImportLink).GetLinkingCompId(out ec); }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]        
        public delegate Drasazo.GuidMarshal GetLinkedCompIdDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The last id getter; its delegate must stay matched to the GetLinkedCompId slot in the
        /// table below.
        /// </summary>
        public static Drasazo.GuidMarshal GetLinkedCompId(IntPtr i, out Drasazo.Errc ec) { return (Drasazo.GuidMarshal)(GCHandle.FromIntPtr(i).Target as IImportLink).GetLinkedCompId(out ec); }
        public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
        /// <summary>
        /// One delegate per getter; each must stay referenced by this field for as long as native
        /// code holds its pointer.
        /// </summary>
        public static GetLinkingTypeDelegate _getLinkingType = new GetLinkingTypeDelegate(GetLinkingType);
        public static GetLinkingIdDelegate _getLinkingId = new GetLinkingIdDelegate(GetLinkingId);
        public static GetLinkedTypeDelegate _getLinkedType = new GetLinkedTypeDelegate(GetLinkedType);
        public static GetLinkedIdDelegate _getLinkedId = new GetLinkedIdDelegate(GetLinkedId);
        public static GetLinkDataDelegate _getLinkData = new GetLinkDataDelegate(GetLinkData);
        public static GetLinkingCompIdDelegate _getLinkingCompId = new GetLinkingCompIdDelegate(GetLinkingCompId);
        public static GetLinkedCompIdDelegate _getLinkedCompId = new GetLinkedCompIdDelegate(GetLinkedCompId);
        /// <summary>
        /// Seven getter slots follow the base table; assigning a pointer to the wrong named field
        /// would make native code call the wrong getter with no error at setup.
        /// </summary>
        public static ImportLinkVTable interopTable = new ImportLinkVTable
                                       {
                                           baseVTable = new BaseVTable
                                           {
                                               Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
                                               AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
                                               ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
                                           },
                                           GetLinkingType = Marshal.GetFunctionPointerForDelegate<GetLinkingTypeDelegate>(_getLinkingType),
                                           GetLinkingId = Marshal.GetFunctionPointerForDelegate<GetLinkingIdDelegate>(_getLinkingId),
                                           GetLinkedType = Marshal.GetFunctionPointerForDelegate<GetLinkedTypeDelegate>(_getLinkedType),
                                           GetLinkedId = Marshal.GetFunctionPointerForDelegate<GetLinkedIdDelegate>(_getLinkedId),
                                           GetLinkData = Marshal.GetFunctionPointerForDelegate<GetLinkDataDelegate>(_getLinkData),
                                           GetLinkingCompId = Marshal.GetFunctionPointerForDelegate<GetLinkingCompIdDelegate>(_getLinkingCompId),
                                           GetLinkedCompId = Marshal.GetFunctionPointerForDelegate<GetLinkedCompIdDelegate>(_getLinkedCompId),
                                       };
        /// <summary>
        /// Depends on interopTable being initialized first, as in the other tables.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
        static IntPtr MakeTablePtr() { return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject(); }
    }


    /// <summary>
    /// Table for IImportLinksCollection. Besides the base slots it has a single one, which creates
    /// an enumerator over the links.
    /// </summary>
    public static class ImportLinksCollectionMethodsTable
    {
        /// <summary>
        /// Reports IImportLinksCollection's static id.
        /// </summary>
        public static Drasazo.GuidMarshal Iid() { return (Drasazo.GuidMarshal)IImportLinksCollection.Iid(); }
        public static uint AddReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportLinksCollection).AddReference(); }
        public static uint ReleaseReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportLinksCollection).ReleaseReference(); }
        /// <summary>
        /// Unlike the Drasazo marshalers, this name carries no assembly, so the marshaler
        /// type must be found from this assembly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.ImportLinksCollectionEnumeratorMarshaler")]        
        public delegate ImportLinksCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Both ec and the enumerator come from the collection object unchanged; the wrapper only
        /// converts the return through the marshaler named above.
        /// </summary>
        public static ImportLinksCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportLinksCollection).CreateEnumerator(out ec); }
        public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
        /// <summary>
        /// Kept alive for the same reason as the base delegates, and declared before interopTable
        /// so it is not null there.
        /// </summary>
        public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
        /// <summary>
        /// Only one slot follows baseVTable, so this table is the smallest in the file.
        /// </summary>
        public static ImportLinksCollectionVTable interopTable = new ImportLinksCollectionVTable
                                       {
                                           baseVTable = new BaseVTable
                                           {
                                               Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
                                               AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
                                               ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
                                           },
                                           CreateEnumerator = Marshal.GetFunctionPointerForDelegate<CreateEnumeratorDelegate>(_createEnumerator),
                                       };
        /// <summary>
        /// Same ordering rule: this field reads interopTable while the class initializes.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
        static IntPtr MakeTablePtr() { return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject(); }
    }


    /// <summary>
    /// Table for the enumerator over IImportLinksCollection. It has the same cursor shape as the
    /// params enumerator, but Current yields an import link.
    /// </summary>
    public static class ImportLinksCollectionEnumeratorMethodsTable
    {
        /// <summary>
        /// Reports IImportLinksCollectionEnumerator's static id, distinct from the collection's.
        /// </summary>
        public static Drasazo.GuidMarshal Iid() { return (Drasazo.GuidMarshal)IImportLinksCollectionEnumerator.Iid(); }
        public static uint AddReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportLinksCollectionEnumerator).AddReference(); }
        public static uint ReleaseReference(IntPtr i) { return (GCHandle.FromIntPtr(i).Target as IImportLinksCollectionEnumerator).ReleaseReference(); }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FirstDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Forwards to the enumerator, leaving ec as the object sets it.
        /// </summary>
        public static void First(IntPtr i, out Drasazo.Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as IImportLinksCollectionEnumerator).First(out ec);
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NextDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Same forwarding as First; the wrapper keeps no cursor state of its own, and all position
        /// lives in the object.
        /// </summary>
        public static void Next(IntPtr i, out Drasazo.Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as IImportLinksCollectionEnumerator).Next(out ec);
        }
        /// <summary>
        /// The one-byte bool rule here matches the params enumerator's Eof.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return:MarshalAs(UnmanagedType.I1)]        
        public delegate bool EofDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Returns the object's answer unchanged; the I1 attribute on the delegate decides its
        /// native width.
        /// </summary>
        public static bool Eof(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportLinksCollectionEnumerator).Eof(out ec); }
        /// <summary>
        /// ImportLinkMarshaler is named without an assembly, like the other Components marshalers,
        /// so it must be found from this assembly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.ImportLinkMarshaler")]        
        public delegate ImportLinkMarshal CurrentDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// Each element is returned as an ImportLinkMarshal and converted by ImportLinkMarshaler
        /// before native code sees it.
        /// </summary>
        public static ImportLinkMarshal Current(IntPtr i, out Drasazo.Errc ec) { return (GCHandle.FromIntPtr(i).Target as IImportLinksCollectionEnumerator).Current(out ec); }
        public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
        public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
        /// <summary>
        /// Cursor delegates, kept referenced for as long as native code holds the pointers made
        /// from them.
        /// </summary>
        public static FirstDelegate _first = new FirstDelegate(First);
        public static NextDelegate _next = new NextDelegate(Next);
        public static EofDelegate _eof = new EofDelegate(Eof);
        public static CurrentDelegate _current = new CurrentDelegate(Current);
        /// <summary>
        /// Laid out like the params enumerator's table: the base entries, then First, Next, Eof and
        /// Current.
        /// </summary>
        public static ImportLinksCollectionEnumeratorVTable interopTable = new ImportLinksCollectionEnumeratorVTable
                                       {
                                           baseVTable = new BaseVTable
                                           {
                                               Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
                                               AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
                                               ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
                                           },
                                           First = Marshal.GetFunctionPointerForDelegate<FirstDelegate>(_first),
                                           Next = Marshal.GetFunctionPointerForDelegate<NextDelegate>(_next),
                                           Eof = Marshal.GetFunctionPointerForDelegate<EofDelegate>(_eof),
                                           Current = Marshal.GetFunctionPointerForDelegate<CurrentDelegate>(_current),
                                       };
        /// <summary>
        /// Must follow interopTable in declaration order, as in every class here.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
        /// <summary>
        /// Pins the table and keeps only its address, so the pin is never released.
        /// </summary>
        static IntPtr MakeTablePtr() { return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject(); }
    }
}
