/*
 * Wraps a native link object reached through a table of function pointers and exposes its seven
 * read-only queries to managed code. ImportLinkMarshal reads the table once in its constructor and
 * turns each entry into a delegate. Every call then passes the native instance plus an out error
 * code. Each query has two forms: one hands the error code back to the caller, the other passes it
 * to Errc.ThrowError and then returns the value. ImportLinkMarshalArgExtensions forwards the same
 * calls from an Arg wrapper, and ImportLinkMarshaler converts between these wrappers and raw
 * native pointers.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Components;

namespace Components
{
    [Guid("6BC41DC5-DE9A-3E7F-A111-A6DAD64D452B")]
    public interface IImportLink : IBase
    {
        StringMarshal GetLinkingType(out Errc ec);
        Guid GetLinkingId(out Errc ec);
        StringMarshal GetLinkedType(out Errc ec);
        Guid GetLinkedId(out Errc ec);
        StringMarshal GetLinkData(out Errc ec);
        Guid GetLinkingCompId(out Errc ec);
        Guid GetLinkedCompId(out Errc ec);
        /// <summary>
        /// Reads the GuidAttribute on IImportLink by reflection and parses its string. It returns
        /// Guid.Empty instead of throwing if the attribute is absent. Nothing is cached, so each
        /// call repeats the lookup.
        /// </summary>
        static Guid Iid()
        {
            GuidAttribute attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportLink), typeof(GuidAttribute));
            return attr != null ? Guid.Parse(attr.Value) : Guid.Empty;
        }
    }

    /// <summary>
    /// The constructor body reads _interop.VTable, so it depends on the base constructor, which
    /// runs first, having filled _interop.
    /// </summary>
    public class ImportLinkMarshal :
        BaseMarshal,
        IImportLink
    {
        /// <summary>
        /// There is one delegate per table entry, built once in the constructor and reused by every
        /// call.
        /// </summary>
        private Interop.ImportLinkMethodsTable.GetLinkingTypeDelegate _getLinkingTypeDelegate;
        private Interop.ImportLinkMethodsTable.GetLinkingIdDelegate _getLinkingIdDelegate;
        private Interop.ImportLinkMethodsTable.GetLinkedTypeDelegate _getLinkedTypeDelegate;
        private Interop.ImportLinkMethodsTable.GetLinkedIdDelegate _getLinkedIdDelegate;
        private Interop.ImportLinkMethodsTable.GetLinkDataDelegate _getLinkDataDelegate;
        private Interop.ImportLinkMethodsTable.GetLinkingCompIdDelegate _getLinkingCompIdDelegate;
        private Interop.ImportLinkMethodsTable.GetLinkedCompIdDelegate _getLinkedCompIdDelegate;

        public ImportLinkMarshal(IntPtr interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            // Copies the table at _interop.VTable into an ImportLinkVTable struct. The struct's
            // field order must match the native table, or each delegate below binds to the wrong
            // function.
            Interop.ImportLinkVTable vTable =
                Marshal.PtrToStructure<Interop.ImportLinkVTable>(_interop.VTable);
            _getLinkingTypeDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinkMethodsTable.GetLinkingTypeDelegate>(vTable.GetLinkingType);
            _getLinkingIdDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinkMethodsTable.GetLinkingIdDelegate>(vTable.GetLinkingId);
            _getLinkedTypeDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinkMethodsTable.GetLinkedTypeDelegate>(vTable.GetLinkedType);
            _getLinkedIdDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinkMethodsTable.GetLinkedIdDelegate>(vTable.GetLinkedId);
            _getLinkDataDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinkMethodsTable.GetLinkDataDelegate>(vTable.GetLinkData);
            _getLinkingCompIdDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinkMethodsTable.GetLinkingCompIdDelegate>(vTable.GetLinkingCompId);
            _getLinkedCompIdDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinkMethodsTable.GetLinkedCompIdDelegate>(vTable.GetLinkedCompId);
        }

        /// <summary>
        /// Forwards the native error code unchanged and checks nothing, so the caller decides what
        /// to do with ec.
        /// </summary>
        public StringMarshal GetLinkingType(out Errc ec)
        {
            return _getLinkingTypeDelegate(_interop.instance, out ec);
        }

        /// <summary>
        /// This form passes ec to Errc.ThrowError before returning ret, so whatever that method
        /// does with a failure happens first. The other six queries repeat this pair of forms.
        /// </summary>
        public StringMarshal GetLinkingType()
        {
            Errc ec;
            var ret = GetLinkingType(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public Guid GetLinkingId(out Errc ec)
        {
            return _getLinkingIdDelegate(_interop.instance, out ec);
        }

        public Guid GetLinkingId()
        {
            Errc ec;
            var ret = GetLinkingId(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public StringMarshal GetLinkedType(out Errc ec)
        {
            return _getLinkedTypeDelegate(_interop.instance, out ec);
        }

        public StringMarshal GetLinkedType()
        {
            Errc ec;
            var ret = GetLinkedType(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public Guid GetLinkedId(out Errc ec)
        {
            return _getLinkedIdDelegate(_interop.instance, out ec);
        }

        public Guid GetLinkedId()
        {
            Errc ec;
            var ret = GetLinkedId(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public StringMarshal GetLinkData(out Errc ec)
        {
            return _getLinkDataDelegate(_interop.instance, out ec);
        }

        public StringMarshal GetLinkData()
        {
            Errc ec;
            var ret = GetLinkData(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public Guid GetLinkingCompId(out Errc ec)
        {
            return _getLinkingCompIdDelegate(_interop.instance, out ec);
        }

        public Guid GetLinkingCompId()
        {
            Errc ec;
            var ret = GetLinkingCompId(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public Guid GetLinkedCompId(out Errc ec)
        {
            return _getLinkedCompIdDelegate(_interop.instance, out ec);
        }

        public Guid GetLinkedCompId()
        {
            Errc ec;
            var ret = GetLinkedCompId(out ec);
            Errc.ThrowError(ec);
            return ret;
        }
    }

    /// <summary>
    /// Lets code holding an Arg&lt;ImportLinkMarshal&gt; call the queries directly. Each method
    /// only forwards to arg.marshalObject, so both forms behave exactly as on the wrapped object.
    /// </summary>
    public static class ImportLinkMarshalArgExtensions
    {
        public static StringMarshal GetLinkingType(this Arg<ImportLinkMarshal> arg)
        {
            return arg.marshalObject.GetLinkingType();
        }

        public static StringMarshal GetLinkingType(this Arg<ImportLinkMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetLinkingType(out ec);
        }

        public static Guid GetLinkingId(this Arg<ImportLinkMarshal> arg)
        {
            return arg.marshalObject.GetLinkingId();
        }

        public static Guid GetLinkingId(this Arg<ImportLinkMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetLinkingId(out ec);
        }

        public static StringMarshal GetLinkedType(this Arg<ImportLinkMarshal> arg)
        {
            return arg.marshalObject.GetLinkedType();
        }

        public static StringMarshal GetLinkedType(this Arg<ImportLinkMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetLinkedType(out ec);
        }

        public static Guid GetLinkedId(this Arg<ImportLinkMarshal> arg)
        {
            return arg.marshalObject.GetLinkedId();
        }

        public static Guid GetLinkedId(this Arg<ImportLinkMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetLinkedId(out ec);
        }

        public static StringMarshal GetLinkData(this Arg<ImportLinkMarshal> arg)
        {
            return arg.marshalObject.GetLinkData();
        }

        public static StringMarshal GetLinkData(this Arg<ImportLinkMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetLinkData(out ec);
        }

        public static Guid GetLinkingCompId(this Arg<ImportLinkMarshal> arg)
        {
            return arg.marshalObject.GetLinkingCompId();
        }

        public static Guid GetLinkingCompId(this Arg<ImportLinkMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetLinkingCompId(out ec);
        }

        public static Guid GetLinkedCompId(this Arg<ImportLinkMarshal> arg)
        {
            return arg.marshalObject.GetLinkedCompId();
        }

        public static Guid GetLinkedCompId(this Arg<ImportLinkMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetLinkedCompId(out ec);
        }
    }

    /// <summary>
    /// GetInstance ignores the cookie and returns one shared static instance, so this marshaler
    /// keeps no per-call state.
    /// </summary>
    public class ImportLinkMarshaler : System.Runtime.InteropServices.ICustomMarshaler
    {
        static System.Runtime.InteropServices.ICustomMarshaler marshaler = new ImportLinkMarshaler();

        public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }
        /// <summary>
        /// Both cleanup hooks are empty: no native memory is freed and no wrapper is touched after
        /// a call.
        /// </summary>
        public void CleanUpManagedData(object managedObj)
        {
        }

        public void CleanUpNativeData(nint pNativeData)
        {
        }

        public int GetNativeDataSize()
        {
            return -1;
        }

        /// <summary>
        /// Accepts either an Arg&lt;ImportLinkMarshal&gt; or a bare ImportLinkMarshal and returns
        /// its InteropPtr. Any other type fails the cast with InvalidCastException. A null value
        /// passes the cast and then fails on the InteropPtr read.
        /// </summary>
        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<ImportLinkMarshal> arg)
                return arg.marshalObject.InteropPtr;
            else
                return ((ImportLinkMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Wraps each incoming pointer in a new ImportLinkMarshal with addRef left false. As a
        /// result, every returned pointer gets a fresh wrapper and a fresh set of delegates.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new ImportLinkMarshal(pNativeData);
        }
    }
}
