/*
 * Supplies the enumerator wrapper for the strings of a native import-parameter object, plus
 * forwarding helpers and the marshalers for these types. The enumerator copies the native
 * First/Next/Eof/Current pointers into delegates and uses a _currentCalled flag, which First
 * clears and Current sets, so that MoveNext knows whether to advance. The extension class lets
 * code that holds an Arg<ImportParamsMarshal> call the typed get and set methods directly. Each of
 * them forwards to the wrapped marshalObject. The two marshalers turn wrappers into interop
 * pointers for native calls and wrap incoming pointers without adding a reference.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Components;
using Components.Interop;

namespace Components {


    /// <summary>
    /// Reads the same four-entry table shape as the collection enumerator, but its items come back
    /// as StringMarshal rather than ImportParamsMarshal.
    /// </summary>
    public class ImportParamsEnumeratorMarshal : BaseMarshal, IImportParamsEnumerator { 
    
        
        ImportParamsEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        ImportParamsEnumeratorMethodsTable.NextDelegate _nextDelegate;
        ImportParamsEnumeratorMethodsTable.EofDelegate _eofDelegate;
        ImportParamsEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        /// <summary>
        /// All four delegates are built here from a copy of the native table, before any
        /// enumeration call can run.
        /// </summary>
        public ImportParamsEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) {
            var vTable = Marshal.PtrToStructure<ImportParamsEnumeratorVTable>(_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsEnumeratorMethodsTable.FirstDelegate>(vTable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsEnumeratorMethodsTable.NextDelegate>(vTable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
        }

        /// <summary>
        /// Starts false, so the first MoveNext on a fresh wrapper only checks Eof and does not skip
        /// the first string.
        /// </summary>
        public bool _currentCalled { get; set; }
        public void First(out Errc ec) {
            // The flag is cleared before the native First call, so it is cleared even if First
            // fails.
            _currentCalled = false;
            _firstDelegate(_interop.instance, out ec); 
        }

        public void First() {
          Errc ec;
          First(out ec); 
          Errc.ThrowError(ec); }


        public void Next(out Errc ec) {
            _nextDelegate(_interop.instance, out ec); 
        }

        public void Next() {
          Errc ec;
          Next(out ec); 
          Errc.ThrowError(ec); }


        /// <summary>
        /// Eof returns the native boolean unchanged; true means there is no current item to read.
        /// </summary>
        public bool Eof(out Errc ec) {
            return _eofDelegate(_interop.instance, out ec); 
        }

        public bool Eof() {
          Errc ec;
          var ret = Eof(out ec); 
          Errc.ThrowError(ec);
          return ret; }


        public StringMarshal Current(out Errc ec) {
            // The flag is set before the native call, so even a failed read makes the next
            // MoveNext advance.
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec); 
        }

        public StringMarshal Current() {
          Errc ec;
          var ret = Current(out ec); 
          Errc.ThrowError(ec);
          return ret; }
    
    }

    /// <summary>
    /// Each method forwards to arg.marshalObject with its arguments unchanged and adds no checks of
    /// its own. Error handling is therefore whatever ImportParamsMarshal does, and a null
    /// marshalObject throws NullReferenceException. Both the out-Errc form and the form without an
    /// error code are forwarded for every accessor.
    /// </summary>
    public static class ImportParamsMarshalArgExtensions {


        /// <summary>
        /// The getters look up a parameter by its name string. GetParamType and GetParamSize
        /// describe the parameter, and the typed getters read its value.
        /// </summary>
        public static TypesT GetParamType(this Arg<ImportParamsMarshal> arg, string name) {
            return arg.marshalObject.GetParamType(name); }

        public static TypesT GetParamType(this Arg<ImportParamsMarshal> arg, string name, out Errc ec) {
            return arg.marshalObject.GetParamType(name, out ec); }

        public static uint GetParamSize(this Arg<ImportParamsMarshal> arg, string name) {
            return arg.marshalObject.GetParamSize(name); }

        public static uint GetParamSize(this Arg<ImportParamsMarshal> arg, string name, out Errc ec) {
            return arg.marshalObject.GetParamSize(name, out ec); }

        public static int GetInt32(this Arg<ImportParamsMarshal> arg, string name) {
            return arg.marshalObject.GetInt32(name); }

        public static int GetInt32(this Arg<ImportParamsMarshal> arg, string name, out Errc ec) {
            return arg.marshalObject.GetInt32(name, out ec); }

        public static long GetInt64(this Arg<ImportParamsMarshal> arg, string name) {
            return arg.marshalObject.GetInt64(name); }

        public static long GetInt64(this Arg<ImportParamsMarshal> arg, string name, out Errc ec) {
            return arg.marshalObject.GetInt64(name, out ec); }

        public static double GetFloat64(this Arg<ImportParamsMarshal> arg, string name) {
            return arg.marshalObject.GetFloat64(name); }

        public static double GetFloat64(this Arg<ImportParamsMarshal> arg, string name, out Errc ec) {
            return arg.marshalObject.GetFloat64(name, out ec); }

        /// <summary>
        /// The string comes back as a StringMarshal wrapper rather than a managed string; the
        /// setter SetString below takes a plain string.
        /// </summary>
        public static StringMarshal GetString(this Arg<ImportParamsMarshal> arg, string name) {
            return arg.marshalObject.GetString(name); }

        public static StringMarshal GetString(this Arg<ImportParamsMarshal> arg, string name, out Errc ec) {
            return arg.marshalObject.GetString(name, out ec); }

        public static Guid GetUuid(this Arg<ImportParamsMarshal> arg, string name) {
            return arg.marshalObject.GetUuid(name); }

        public static Guid GetUuid(this Arg<ImportParamsMarshal> arg, string name, out Errc ec) {
            return arg.marshalObject.GetUuid(name, out ec); }

        public static DateTime GetDateTime(this Arg<ImportParamsMarshal> arg, string name) {
            return arg.marshalObject.GetDateTime(name); }

        public static DateTime GetDateTime(this Arg<ImportParamsMarshal> arg, string name, out Errc ec) {
            return arg.marshalObject.GetDateTime(name, out ec); }

        /// <summary>
        /// The caller supplies the destination IntPtr, and no length travels with it in this call,
        /// whereas SetBinary passes a size alongside its pointer.
        /// </summary>
        public static void GetBinary(this Arg<ImportParamsMarshal> arg, string name, IntPtr value) {
            arg.marshalObject.GetBinary(name, value); }

        public static void GetBinary(this Arg<ImportParamsMarshal> arg, string name, IntPtr value, out Errc ec) {
            arg.marshalObject.GetBinary(name, value, out ec); }

        /// <summary>
        /// Each setter mirrors a getter and addresses the same named parameter.
        /// </summary>
        public static void SetInt32(this Arg<ImportParamsMarshal> arg, string name, int value) {
            arg.marshalObject.SetInt32(name, value); }

        public static void SetInt32(this Arg<ImportParamsMarshal> arg, string name, int value, out Errc ec) {
            arg.marshalObject.SetInt32(name, value, out ec); }

        public static void SetInt64(this Arg<ImportParamsMarshal> arg, string name, long value) {
            arg.marshalObject.SetInt64(name, value); }

        public static void SetInt64(this Arg<ImportParamsMarshal> arg, string name, long value, out Errc ec) {
            arg.marshalObject.SetInt64(name, value, out ec); }

        public static void SetFloat64(this Arg<ImportParamsMarshal> arg, string name, double value) {
            arg.marshalObject.SetFloat64(name, value); }

        public static void SetFloat64(this Arg<ImportParamsMarshal> arg, string name, double value, out Errc ec) {
            arg.marshalObject.SetFloat64(name, value, out ec); }

        public static void SetString(this Arg<ImportParamsMarshal> arg, string name, string value) {
            arg.marshalObject.SetString(name, value); }

        public static void SetString(this Arg<ImportParamsMarshal> arg, string name, string value, out Errc ec) {
            arg.marshalObject.SetString(name, value, out ec); }

        public static void SetUuid(this Arg<ImportParamsMarshal> arg, string name, Guid value) {
            arg.marshalObject.SetUuid(name, value); }

        public static void SetUuid(this Arg<ImportParamsMarshal> arg, string name, Guid value, out Errc ec) {
            arg.marshalObject.SetUuid(name, value, out ec); }

        public static void SetDateTime(this Arg<ImportParamsMarshal> arg, string name, DateTime value) {
            arg.marshalObject.SetDateTime(name, value); }

        public static void SetDateTime(this Arg<ImportParamsMarshal> arg, string name, DateTime value, out Errc ec) {
            arg.marshalObject.SetDateTime(name, value, out ec); }

        /// <summary>
        /// The pointer and size are forwarded together, and the memory behind the pointer stays
        /// with the caller.
        /// </summary>
        public static void SetBinary(this Arg<ImportParamsMarshal> arg, string name, IntPtr value, uint size) {
            arg.marshalObject.SetBinary(name, value, size); }

        public static void SetBinary(this Arg<ImportParamsMarshal> arg, string name, IntPtr value, uint size, out Errc ec) {
            arg.marshalObject.SetBinary(name, value, size, out ec); }
    }

    /// <summary>
    /// Converts ImportParamsMarshal values for native calls and returns one shared instance for
    /// every cookie.
    /// </summary>
    public class ImportParamsMarshaler : ICustomMarshaler {

        private static ICustomMarshaler marshaler = new ImportParamsMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }
        
                /// <summary>
                /// Both cleanup methods are empty, so no native or managed data is freed here.
                /// </summary>
                public void CleanUpManagedData(object managedObj) {
        }
        public void CleanUpNativeData(IntPtr pNativeData) {
        }

        public int GetNativeDataSize() {
            return -1;
        }

        /// <summary>
        /// Accepts an Arg wrapper or the marshal object itself. Other types fail the cast with
        /// InvalidCastException, and null throws NullReferenceException when InteropPtr is read.
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj) {
            var arg = ManagedObj as Arg<ImportParamsMarshal>;
            if (arg != null) return arg.marshalObject.InteropPtr;
            return ((ImportParamsMarshal)ManagedObj).InteropPtr;
        }


        /// <summary>
        /// The pointer is wrapped with addRef false, so BaseMarshal is not asked to add a
        /// reference.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData) {
            return new ImportParamsMarshal(pNativeData, false);
        }
    }

    /// <summary>
    /// Repeats the same marshaler pattern for ImportParamsEnumeratorMarshal, again with one shared
    /// instance and empty cleanup.
    /// </summary>
    public class ImportParamsEnumeratorMarshaler : ICustomMarshaler {

        private static ICustomMarshaler marshaler = new ImportParamsEnumeratorMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }
        
                public void CleanUpManagedData(object managedObj) {
        }
        public void CleanUpNativeData(IntPtr pNativeData) {
        }

        public int GetNativeDataSize() {
            return -1;
        }

        /// <summary>
        /// Unwraps an Arg wrapper or takes the enumerator directly; any other type fails the cast
        /// with InvalidCastException.
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj) {
            var arg = ManagedObj as Arg<ImportParamsEnumeratorMarshal>;
            if (arg != null) return arg.marshalObject.InteropPtr;
            return ((ImportParamsEnumeratorMarshal)ManagedObj).InteropPtr;
        }


        /// <summary>
        /// Wraps the incoming pointer with addRef false and a _currentCalled flag of false, ready
        /// for a first MoveNext that does not advance.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData) {
            return new ImportParamsEnumeratorMarshal(pNativeData, false);
        }
    }
}
