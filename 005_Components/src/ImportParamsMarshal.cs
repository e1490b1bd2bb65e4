/*
 * Gives managed code access to a native set of named, typed parameters. ImportParamsMarshal reads
 * its vtable once at construction and turns seventeen slots into delegates, and every accessor
 * calls one of them with the native instance and the parameter name. Getters and setters cover 32-
 * and 64-bit integers, doubles, strings, GUIDs, date-times and raw binary, while GetParamType and
 * GetParamSize report the type and size recorded for a name. GUIDs and dates pass through Drasazo
 * conversion types in both directions. The interface's default members make the set enumerable
 * over Drasazo.StringMarshal values through a native First/Next/Eof/Current cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Components
{
    /// <summary>
    /// The interface declares only the forms with out ec, and the class adds an overload without ec
    /// for each one. Enumeration comes from default members, so CreateEnumerator is all an
    /// implementer needs for foreach.
    /// </summary>
    [Guid("8A4D617C-35D1-3A46-87A9-A8EB49543526")]
    public interface IImportParams : Drasazo.IBase, IDisposable, IEnumerable<Drasazo.StringMarshal>
    {
        /// <summary>
        /// These two report, for a given name, a Drasazo.TypesT and a UInt32 size rather than the
        /// value itself.
        /// </summary>
        Drasazo.TypesT GetParamType(string name, out Drasazo.Errc ec);
        UInt32 GetParamSize(string name, out Drasazo.Errc ec);
        Int32 GetInt32(string name, out Drasazo.Errc ec);
        Int64 GetInt64(string name, out Drasazo.Errc ec);
        Double GetFloat64(string name, out Drasazo.Errc ec);
        Drasazo.StringMarshal GetString(string name, out Drasazo.Errc ec);
        Guid GetUuid(string name, out Drasazo.Errc ec);
        DateTime GetDateTime(string name, out Drasazo.Errc ec);
        /// <summary>
        /// GetBinary passes only a pointer, while SetBinary also takes an explicit size.
        /// </summary>
        void GetBinary(string name, IntPtr value, out Drasazo.Errc ec);
        void SetInt32(string name, Int32 value, out Drasazo.Errc ec);
        void SetInt64(string name, Int64 value, out Drasazo.Errc ec);
        void SetFloat64(string name, Double value, out Drasazo.Errc ec);
        void SetString(string name, String value, out Drasazo.Errc ec);
        void SetUuid(string name, Guid value, out Drasazo.Errc ec);
        void SetDateTime(string name, DateTime value, out Drasazo.Errc ec);
        void SetBinary(string name, IntPtr value, UInt32 size, out Drasazo.Errc ec);
        ImportParamsEnumeratorMarshal CreateEnumerator(out Drasazo.Errc ec);

        /// <summary>
        /// Does the same GuidAttribute lookup as the other Iid methods and returns Guid.Empty only
        /// when no attribute is found.
        /// </summary>
        public static Guid Iid()
        {
            var gItem = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportParams), typeof(GuidAttribute));
            if (gItem != null)
            {
                Guid iid_test = Guid.Parse(gItem.Value);
                return iid_test;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Each call makes a new native enumerator, so separate foreach loops do not share a
        /// cursor.
        /// </summary>
        IEnumerator<Drasazo.StringMarshal> IEnumerable<Drasazo.StringMarshal>.GetEnumerator()
        {
            return CreateEnumerator(out Drasazo.Errc ec);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

    }

    /// <summary>
    /// Same cursor adaptation as the import objects enumerator. MoveNext advances on every call but
    /// the first since the last First, and errors from Next and Eof are not checked.
    /// </summary>
    [Guid("F057CC0F-ABEC-3868-856A-AE5CEFE8663E")]
    public interface IImportParamsEnumerator : Drasazo.IBase, IDisposable, IEnumerator<Drasazo.StringMarshal>
    {
        void First(out Drasazo.Errc ec);
        void Next(out Drasazo.Errc ec);
        bool Eof(out Drasazo.Errc ec);

        Drasazo.StringMarshal Current(out Drasazo.Errc ec);

        /// <summary>
        /// The Current properties forward to Current(out) and keep no copy, so every read calls
        /// into native code again and drops the error code.
        /// </summary>
        Drasazo.StringMarshal IEnumerator<Drasazo.StringMarshal>.Current
        {
            get
            {
                return Current(out Drasazo.Errc ec);
            }
        }
        object IEnumerator.Current
        {
            get
            {
                return Current(out Drasazo.Errc ec);
            }
        }
        /// <summary>
        /// Declared here for the default MoveNext, while the class provides the storage. MoveNext
        /// and the class's Current set it, and only the class's First clears it.
        /// </summary>
        public Boolean _currentCalled { get; set; }
        /// <summary>
        /// Reset is First, which in the class also clears _currentCalled, so the next MoveNext
        /// stays on the first entry.
        /// </summary>
        void IEnumerator.Reset()
        {
            First(out Drasazo.Errc ec);
        }

        /// <summary>
        /// With an empty set, the first MoveNext skips Next, sets the flag, and returns false as
        /// soon as Eof reports true. With one entry it returns true once, then the second call
        /// invokes Next and returns false.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            Drasazo.Errc ec;
            if (_currentCalled == true)
            {
                Next(out ec);
            }
            _currentCalled = true;
            return !Eof(out ec);
        }

        /// <summary>
        /// Looks up this enumerator interface's own GuidAttribute.
        /// </summary>
        public static Guid Iid()
        {
            var gItem = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportParamsEnumerator), typeof(GuidAttribute));
            if (gItem != null)
            {
                Guid iid_test = Guid.Parse(gItem.Value);
                return iid_test;
            }
            else
            {
                return Guid.Empty;
            }
        }
    }

    /// <summary>
    /// Each accessor comes in two forms: one hands ec back to the caller, and the other passes ec
    /// to Drasazo.Errc.ThrowError. In the second form the native call has already returned by the
    /// time ThrowError runs, so any native side effect has already taken place.
    /// </summary>
    public class ImportParamsMarshal : Drasazo.BaseMarshal, IImportParams
    {
        /// <summary>
        /// These delegates are bound to the native vtable slots, assigned only in the constructor,
        /// and each call passes _interop.instance as its first argument.
        /// </summary>
        Components.Interop.ImportParamsMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
        Components.Interop.ImportParamsMethodsTable.GetParamTypeDelegate _getParamTypeDelegate;
        Components.Interop.ImportParamsMethodsTable.GetParamSizeDelegate _getParamSizeDelegate;
        Components.Interop.ImportParamsMethodsTable.GetInt32Delegate _getInt32Delegate;
        Components.Interop.ImportParamsMethodsTable.GetInt64Delegate _getInt64Delegate;
        Components.Interop.ImportParamsMethodsTable.GetFloat64Delegate _getFloat64Delegate;
        Components.Interop.ImportParamsMethodsTable.GetStringDelegate _getStringDelegate;
        Components.Interop.ImportParamsMethodsTable.GetUuidDelegate _getUuidDelegate;
        Components.Interop.ImportParamsMethodsTable.GetDateTimeDelegate _getDateTimeDelegate;
        Components.Interop.ImportParamsMethodsTable.GetBinaryDelegate _getBinaryDelegate;
        Components.Interop.ImportParamsMethodsTable.SetInt32Delegate _setInt32Delegate;
        Components.Interop.ImportParamsMethodsTable.SetInt64Delegate _setInt64Delegate;
        Components.Interop.ImportParamsMethodsTable.SetFloat64Delegate _setFloat64Delegate;
        Components.Interop.ImportParamsMethodsTable.SetStringDelegate _setStringDelegate;
        Components.Interop.ImportParamsMethodsTable.SetUuidDelegate _setUuidDelegate;
        Components.Interop.ImportParamsMethodsTable.SetDateTimeDelegate _setDateTimeDelegate;
        Components.Interop.ImportParamsMethodsTable.SetBinaryDelegate _setBinaryDelegate;

        /// <summary>
        /// The base constructor sets up _interop first, then the vtable struct is copied once and
        /// every slot becomes a delegate. A zero slot makes GetDelegateForFunctionPointer throw
        /// here in the constructor rather than at the first call.
        /// </summary>
        public ImportParamsMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            Components.Interop.ImportParamsVTable vtable = Marshal.PtrToStructure<Components.Interop.ImportParamsVTable>(_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
            _getParamTypeDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetParamTypeDelegate>(vtable.GetParamType);
            _getParamSizeDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetParamSizeDelegate>(vtable.GetParamSize);
            _getInt32Delegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetInt32Delegate>(vtable.GetInt32);
            _getInt64Delegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetInt64Delegate>(vtable.GetInt64);
            _getFloat64Delegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetFloat64Delegate>(vtable.GetFloat64);
            _getStringDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetStringDelegate>(vtable.GetString);
            _getUuidDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetUuidDelegate>(vtable.GetUuid);
            _getDateTimeDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetDateTimeDelegate>(vtable.GetDateTime);
            _getBinaryDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.GetBinaryDelegate>(vtable.GetBinary);
            _setInt32Delegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.SetInt32Delegate>(vtable.SetInt32);
            _setInt64Delegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.SetInt64Delegate>(vtable.SetInt64);
            _setFloat64Delegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.SetFloat64Delegate>(vtable.SetFloat64);
            _setStringDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.SetStringDelegate>(vtable.SetString);
            _setUuidDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.SetUuidDelegate>(vtable.SetUuid);
            _setDateTimeDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.SetDateTimeDelegate>(vtable.SetDateTime);
            _setBinaryDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportParamsMethodsTable.SetBinaryDelegate>(vtable.SetBinary);
        }
        /// <summary>
        /// Returns a new enumerator wrapper on each call. The cursor state lives in that wrapper,
        /// not in this object.
        /// </summary>
        public ImportParamsEnumeratorMarshal CreateEnumerator(out Drasazo.Errc ec)
        {
            var result = _createEnumeratorDelegate(_interop.instance, out ec);
            return result;
        }
        public ImportParamsEnumeratorMarshal CreateEnumerator()
        {
            var result = CreateEnumerator(out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        /// <summary>
        /// This layer does no checking of name: null or unknown names go straight to native code,
        /// and the outcome comes back through ec.
        /// </summary>
        public Drasazo.TypesT GetParamType(string name, out Drasazo.Errc ec)
        {
            return _getParamTypeDelegate(_interop.instance, name, out ec);
        }
        public Drasazo.TypesT GetParamType(string name)
        {
            var result = GetParamType(name, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        /// <summary>
        /// The result is a UInt32, the same type SetBinary takes for its size argument.
        /// </summary>
        public UInt32 GetParamSize(string name, out Drasazo.Errc ec)
        {
            return _getParamSizeDelegate(_interop.instance, name, out ec);
        }
        public UInt32 GetParamSize(string name)
        {
            var result = GetParamSize(name, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        /// <summary>
        /// Each typed getter calls the native slot for the type requested. The type recorded for
        /// the name, as GetParamType reports it, is not compared here.
        /// </summary>
        public Int32 GetInt32(string name, out Drasazo.Errc ec)
        {
            return _getInt32Delegate(_interop.instance, name, out ec);
        }
        public Int32 GetInt32(string name)
        {
            var result = GetInt32(name, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        public Int64 GetInt64(string name, out Drasazo.Errc ec)
        {
            return _getInt64Delegate(_interop.instance, name, out ec);
        }
        public Int64 GetInt64(string name)
        {
            var result = GetInt64(name, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        public Double GetFloat64(string name, out Drasazo.Errc ec)
        {
            return _getFloat64Delegate(_interop.instance, name, out ec);
        }
        public Double GetFloat64(string name)
        {
            var result = GetFloat64(name, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        /// <summary>
        /// Returns a Drasazo.StringMarshal rather than System.String, so any conversion to managed
        /// text is left to that type.
        /// </summary>
        public Drasazo.StringMarshal GetString(string name, out Drasazo.Errc ec)
        {
            return _getStringDelegate(_interop.instance, name, out ec);
        }
        public Drasazo.StringMarshal GetString(string name)
        {
            var result = GetString(name, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        public Guid GetUuid(string name, out Drasazo.Errc ec)
        {
            // The native return value is converted to System.Guid by cast, mirroring the explicit
            // Drasazo.GuidMarshal conversion in SetUuid.
            return (Guid)_getUuidDelegate(_interop.instance, name, out ec);
        }
        public Guid GetUuid(string name)
        {
            var result = GetUuid(name, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        public DateTime GetDateTime(string name, out Drasazo.Errc ec)
        {
            // The native return is read as a Drasazo.UnixTimestamp and then converted to
            // DateTime. SetDateTime runs the same path in reverse, so both directions share one
            // conversion and its resolution.
            return (DateTime)(Drasazo.UnixTimestamp)_getDateTimeDelegate(_interop.instance, name, out ec);
        }
        public DateTime GetDateTime(string name)
        {
            var result = GetDateTime(name, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        /// <summary>
        /// Only a pointer goes to native code, with no length, so the native side alone decides how
        /// many bytes pass through value. GetParamSize is the member that reports a size for a
        /// name.
        /// </summary>
        public void GetBinary(string name, IntPtr value, out Drasazo.Errc ec)
        {
            _getBinaryDelegate(_interop.instance, name, value, out ec);
        }
        public void GetBinary(string name, IntPtr value)
        {
            GetBinary(name, value, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        /// <summary>
        /// The setters mirror the getters and forward the managed value as is, except for Uuid and
        /// DateTime, which are converted first.
        /// </summary>
        public void SetInt32(string name, Int32 value, out Drasazo.Errc ec)
        {
            _setInt32Delegate(_interop.instance, name, value, out ec);
        }
        public void SetInt32(string name, Int32 value)
        {
            SetInt32(name, value, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        public void SetInt64(string name, Int64 value, out Drasazo.Errc ec)
        {
            _setInt64Delegate(_interop.instance, name, value, out ec);
        }
        public void SetInt64(string name, Int64 value)
        {
            SetInt64(name, value, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        public void SetFloat64(string name, Double value, out Drasazo.Errc ec)
        {
            _setFloat64Delegate(_interop.instance, name, value, out ec);
        }
        public void SetFloat64(string name, Double value)
        {
            SetFloat64(name, value, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        /// <summary>
        /// SetString takes System.String while GetString returns Drasazo.StringMarshal, so reading
        /// back a value that was set gives a different type.
        /// </summary>
        public void SetString(string name, String value, out Drasazo.Errc ec)
        {
            _setStringDelegate(_interop.instance, name, value, out ec);
        }
        public void SetString(string name, String value)
        {
            SetString(name, value, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        public void SetUuid(string name, Guid value, out Drasazo.Errc ec)
        {
            // The explicit conversion gives the native setter Drasazo.GuidMarshal rather than
            // System.Guid.
            _setUuidDelegate(_interop.instance, name, (Drasazo.GuidMarshal)value, out ec);
        }
        public void SetUuid(string name, Guid value)
        {
            SetUuid(name, value, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        public void SetDateTime(string name, DateTime value, out Drasazo.Errc ec)
        {
            // The DateTime is converted to Drasazo.UnixTimestamp and passed on as a long, the
            // inverse of the path in GetDateTime.
            _setDateTimeDelegate(_interop.instance, name, (long)(Drasazo.UnixTimestamp)value, out ec);
        }
        public void SetDateTime(string name, DateTime value)
        {
            SetDateTime(name, value, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        /// <summary>
        /// The size is passed alongside the pointer with no check here, so a size of zero is
        /// forwarded unchanged.
        /// </summary>
        public void SetBinary(string name, IntPtr value, UInt32 size, out Drasazo.Errc ec)
        {
            _setBinaryDelegate(_interop.instance, name, value, size, out ec);
        }
        public void SetBinary(string name, IntPtr value, UInt32 size)
        {
            SetBinary(name, value, size, out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
    }

}
