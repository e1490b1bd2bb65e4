/*
 * Exposes a native recordset and its row cursor to C# through tables of function pointers, with an
 * enumerator that foreach can drive. DbRecordsetMarshal reads the recordset's vtable once, binds
 * each entry to a delegate, and calls it with the native instance for field metadata and typed
 * reads by name or index. CreateEnumerator yields a DbRecordsetEnumeratorMarshal, whose First,
 * Next and Eof move the native cursor, and the IEnumerator defaults drive those calls through a
 * shared _currentCalled flag. Current is always null, so a loop only moves the cursor.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo
{
    [Guid("2E9BCD82-2C4C-3F3E-A86E-29E38ED43449")]
    public interface IDbRecordset : IBase, IDisposable, IEnumerable
    {
        /// <summary>
        /// IEnumerable.GetEnumerator below depends on this member alone; the interface declares
        /// every member only in its out Errc form, and the overloads that call Errc.ThrowError
        /// exist only on the class.
        /// </summary>
        DbRecordsetEnumeratorMarshal CreateEnumerator(out Errc ec);

        public static Guid Iid()
        {
            // Reads the interface's GuidAttribute by reflection on every call; Guid.Empty comes
            // back only when the attribute is absent, and as declared it is present, so the Guid
            // above is returned.
            GuidAttribute? attr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IDbRecordset), typeof(GuidAttribute));
            if (attr != null)
            {
                return Guid.Parse(attr.Value);
            }

            return Guid.Empty;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The error code is dropped, so foreach gets the enumerator with no report of failure;
            // call CreateEnumerator(out ec) directly to see the code.
            return CreateEnumerator(out Errc ec);
        }

        uint FieldsCount(out Errc ec);

        StringMarshal FieldNameByIndex(uint index, out Errc ec);

        bool IsFieldExist(string name, out Errc ec);

        TypesT GetFieldTypeByName(string name, out Errc ec);

        TypesT GetFieldTypeByIndex(uint index, out Errc ec);

        uint GetFieldSize(string name, out Errc ec);

        uint GetFieldSizeByIndex(uint index, out Errc ec);

        int GetInt32(string name, out Errc ec);

        double GetFloat64(string name, out Errc ec);

        StringMarshal GetString(string name, out Errc ec);

        Guid GetUuid(string name, out Errc ec);

        /// <summary>
        /// Writes into memory the caller owns at binary; nothing in this wrapper allocates that
        /// memory or checks its size against the field.
        /// </summary>
        void GetBinary(string name, nint binary, out Errc ec);

        float GetFloat32(string name, out Errc ec);

        /// <summary>
        /// Declared as DateTime; the class converts the native value through UnixTimestamp.
        /// </summary>
        DateTime GetDateTime(string name, out Errc ec);

        int GetInt32ByIndex(uint index, out Errc ec);

        StringMarshal GetStringByIndex(uint index, out Errc ec);

        double GetFloat64ByIndex(uint index, out Errc ec);

        Guid GetUuidByIndex(uint index, out Errc ec);

        void GetBinaryByIndex(uint index, nint binary, out Errc ec);

        float GetFloat32ByIndex(uint index, out Errc ec);

        DateTime GetDateTimeByIndex(uint index, out Errc ec);

        void Update(out Errc ec);

        void Close(out Errc ec);
    }

    [Guid("A5A1D1ED-C63A-3C08-BADD-918A589ACF34")]
    public interface IDbRecordsetEnumerator : IBase, IDisposable, IEnumerator
    {
        /// <summary>
        /// Default interface methods cannot hold fields, so the defaults below keep their state in
        /// this property, and each implementer must store it.
        /// </summary>
        bool _currentCalled { get; set; }

        void First(out Errc ec);

        void Next(out Errc ec);

        bool Eof(out Errc ec);

        public static Guid Iid()
        {
            GuidAttribute? attr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IDbRecordsetEnumerator), typeof(GuidAttribute));
            if (attr != null)
            {
                return Guid.Parse(attr.Value);
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns null rather than a row object; the only effect is to set the flag, so the next
        /// MoveNext advances.
        /// </summary>
        public object VoidCurrent()
        {
            _currentCalled = true;
            return null!;
        }

        /// <summary>
        /// Current is null on every row, so in foreach (var x in recordset) the x holds no data and
        /// serves only as a loop step.
        /// </summary>
        object? IEnumerator.Current => VoidCurrent();

        void IEnumerator.Reset()
        {
            // Rewinds through First, which in DbRecordsetEnumeratorMarshal also clears
            // _currentCalled, so the next MoveNext checks the first row instead of skipping it;
            // the error code is dropped.
            First(out Errc ec);
        }

        /// <summary>
        /// Next is skipped only on the first MoveNext after First or creation; it only checks Eof.
        /// With three rows, foreach runs: MoveNext (Eof false), body, MoveNext (Next to row 2),
        /// body, MoveNext (Next to row 3), body, MoveNext (Next, Eof true), stop. Calling MoveNext
        /// again without reading Current still advances one row. Error codes from Next and Eof
        /// are dropped here.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            // The flag decides whether this call must first move off the row that the previous
            // MoveNext stopped on.
            if (_currentCalled)
            {
                Next(out Errc _);
            }

            _currentCalled = true;
            // Returns the inverse of Eof. On an empty recordset, the first MoveNext skips Next
            // because the flag is false, Eof is true, and false comes back, so the foreach body
            // never runs.
            return !Eof(out Errc ec);
        }
    }

    /// <summary>
    /// Every native call passes _interop.instance as its receiver; each overload without ec calls
    /// the out Errc form, hands the code to Errc.ThrowError, and returns the value only if that
    /// call does not throw.
    /// </summary>
    public class DbRecordsetMarshal : BaseMarshal, IDbRecordset
    {
        /// <summary>
        /// One cached delegate per vtable entry, so no function-pointer lookup happens on each
        /// call.
        /// </summary>
        Interop.DbRecordsetMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
        Interop.DbRecordsetMethodsTable.FieldsCountDelegate _fieldsCountDelegate;
        Interop.DbRecordsetMethodsTable.FieldNameByIndexDelegate _fieldNameByIndexDelegate;
        Interop.DbRecordsetMethodsTable.IsFieldExistDelegate _isFieldExistDelegate;
        Interop.DbRecordsetMethodsTable.GetFieldTypeByNameDelegate _getFieldTypeByNameDelegate;
        Interop.DbRecordsetMethodsTable.GetFieldTypeByIndexDelegate _getFieldTypeByIndexDelegate;
        Interop.DbRecordsetMethodsTable.GetFieldSizeDelegate _getFieldSizeDelegate;
        Interop.DbRecordsetMethodsTable.GetFieldSizeByIndexDelegate _getFieldSizeByIndexDelegate;
        Interop.DbRecordsetMethodsTable.GetInt32Delegate _getInt32Delegate;
        Interop.DbRecordsetMethodsTable.GetFloat64Delegate _getFloat64Delegate;
        Interop.DbRecordsetMethodsTable.GetStringDelegate _getStringDelegate;
        Interop.DbRecordsetMethodsTable.GetUuidDelegate _getUuidDelegate;
        Interop.DbRecordsetMethodsTable.GetBinaryDelegate _getBinaryDelegate;
        Interop.DbRecordsetMethodsTable.GetFloat32Delegate _getFloat32Delegate;
        Interop.DbRecordsetMethodsTable.GetDateTimeDelegate _getDateTimeDelegate;
        Interop.DbRecordsetMethodsTable.GetInt32ByIndexDelegate _getInt32ByIndexDelegate;
        Interop.DbRecordsetMethodsTable.GetStringByIndexDelegate _getStringByIndexDelegate;
        Interop.DbRecordsetMethodsTable.GetFloat64ByIndexDelegate _getFloat64ByIndexDelegate;
        Interop.DbRecordsetMethodsTable.GetUuidByIndexDelegate _getUuidByIndexDelegate;
        Interop.DbRecordsetMethodsTable.GetBinaryByIndexDelegate _getBinaryByIndexDelegate;
        Interop.DbRecordsetMethodsTable.GetFloat32ByIndexDelegate _getFloat32ByIndexDelegate;
        Interop.DbRecordsetMethodsTable.GetDateTimeByIndexDelegate _getDateTimeByIndexDelegate;
        Interop.DbRecordsetMethodsTable.UpdateDelegate _updateDelegate;
        Interop.DbRecordsetMethodsTable.CloseDelegate _closeDelegate;

        public DbRecordsetMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            // Copies the vtable structure from the pointer in _interop.VTable, and every delegate
            // is bound here once, so the table must already be filled in when the wrapper is
            // built.
            var vtable = Marshal.PtrToStructure<DbRecordsetVTable>(_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
            _fieldsCountDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.FieldsCountDelegate>(vtable.FieldsCount);
            _fieldNameByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.FieldNameByIndexDelegate>(vtable.FieldNameByIndex);
            _isFieldExistDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.IsFieldExistDelegate>(vtable.IsFieldExist);
            _getFieldTypeByNameDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetFieldTypeByNameDelegate>(vtable.GetFieldTypeByName);
            _getFieldTypeByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetFieldTypeByIndexDelegate>(vtable.GetFieldTypeByIndex);
            _getFieldSizeDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetFieldSizeDelegate>(vtable.GetFieldSize);
            _getFieldSizeByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetFieldSizeByIndexDelegate>(vtable.GetFieldSizeByIndex);
            _getInt32Delegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetInt32Delegate>(vtable.GetInt32);
            _getFloat64Delegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetFloat64Delegate>(vtable.GetFloat64);
            _getStringDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetStringDelegate>(vtable.GetString);
            _getUuidDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetUuidDelegate>(vtable.GetUuid);
            _getBinaryDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetBinaryDelegate>(vtable.GetBinary);
            _getFloat32Delegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetFloat32Delegate>(vtable.GetFloat32);
            _getDateTimeDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetDateTimeDelegate>(vtable.GetDateTime);
            _getInt32ByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetInt32ByIndexDelegate>(vtable.GetInt32ByIndex);
            _getStringByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetStringByIndexDelegate>(vtable.GetStringByIndex);
            _getFloat64ByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetFloat64ByIndexDelegate>(vtable.GetFloat64ByIndex);
            _getUuidByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetUuidByIndexDelegate>(vtable.GetUuidByIndex);
            _getBinaryByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetBinaryByIndexDelegate>(vtable.GetBinaryByIndex);
            _getFloat32ByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetFloat32ByIndexDelegate>(vtable.GetFloat32ByIndex);
            _getDateTimeByIndexDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.GetDateTimeByIndexDelegate>(vtable.GetDateTimeByIndex);
            _updateDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.UpdateDelegate>(vtable.Update);
            _closeDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetMethodsTable.CloseDelegate>(vtable.Close);
        }

        public DbRecordsetEnumeratorMarshal CreateEnumerator(out Errc ec)
        {
            // The delegate's signature itself yields a DbRecordsetEnumeratorMarshal, so this
            // method does no wrapping.
            return _createEnumeratorDelegate(_interop.instance, out ec);
        }

        public DbRecordsetEnumeratorMarshal CreateEnumerator()
        {
            DbRecordsetEnumeratorMarshal ret = CreateEnumerator(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public uint FieldsCount(out Errc ec)
        {
            return _fieldsCountDelegate(_interop.instance, out ec);
        }

        public uint FieldsCount()
        {
            uint ret = FieldsCount(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public StringMarshal FieldNameByIndex(uint index, out Errc ec)
        {
            // index goes to native code as is, with no check against FieldsCount here.
            return _fieldNameByIndexDelegate(_interop.instance, index, out ec);
        }

        public StringMarshal FieldNameByIndex(uint index)
        {
            StringMarshal ret = FieldNameByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public bool IsFieldExist(string name, out Errc ec)
        {
            // name goes to native code unchanged; no lookup or caching by name happens on the
            // managed side.
            return _isFieldExistDelegate(_interop.instance, name, out ec);
        }

        public bool IsFieldExist(string name)
        {
            bool ret = IsFieldExist(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public TypesT GetFieldTypeByName(string name, out Errc ec)
        {
            return _getFieldTypeByNameDelegate(_interop.instance, name, out ec);
        }

        public TypesT GetFieldTypeByName(string name)
        {
            TypesT ret = GetFieldTypeByName(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public TypesT GetFieldTypeByIndex(uint index, out Errc ec)
        {
            return _getFieldTypeByIndexDelegate(_interop.instance, index, out ec);
        }

        public TypesT GetFieldTypeByIndex(uint index)
        {
            TypesT ret = GetFieldTypeByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public uint GetFieldSize(string name, out Errc ec)
        {
            return _getFieldSizeDelegate(_interop.instance, name, out ec);
        }

        public uint GetFieldSize(string name)
        {
            uint ret = GetFieldSize(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public uint GetFieldSizeByIndex(uint index, out Errc ec)
        {
            return _getFieldSizeByIndexDelegate(_interop.instance, index, out ec);
        }

        public uint GetFieldSizeByIndex(uint index)
        {
            uint ret = GetFieldSizeByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public int GetInt32(string name, out Errc ec)
        {
            return _getInt32Delegate(_interop.instance, name, out ec);
        }

        public int GetInt32(string name)
        {
            int ret = GetInt32(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public double GetFloat64(string name, out Errc ec)
        {
            return _getFloat64Delegate(_interop.instance, name, out ec);
        }

        public double GetFloat64(string name)
        {
            double ret = GetFloat64(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public StringMarshal GetString(string name, out Errc ec)
        {
            return _getStringDelegate(_interop.instance, name, out ec);
        }

        public StringMarshal GetString(string name)
        {
            StringMarshal ret = GetString(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public Guid GetUuid(string name, out Errc ec)
        {
            // The native call sets ec first, and the explicit cast then turns its return value
            // into Guid.
            return (Guid)_getUuidDelegate(_interop.instance, name, out ec);
        }

        public Guid GetUuid(string name)
        {
            Guid ret = GetUuid(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public void GetBinary(string name, nint binary, out Errc ec)
        {
            // Nothing is allocated here; the native call writes into the memory at binary, so the
            // caller must supply a buffer that can hold the field.
            _getBinaryDelegate(_interop.instance, name, binary, out ec);
        }

        public void GetBinary(string name, nint binary)
        {
            GetBinary(name, binary, out Errc ec);
            Errc.ThrowError(ec);
        }

        public float GetFloat32(string name, out Errc ec)
        {
            return _getFloat32Delegate(_interop.instance, name, out ec);
        }

        public float GetFloat32(string name)
        {
            float ret = GetFloat32(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public DateTime GetDateTime(string name, out Errc ec)
        {
            // Two explicit conversions follow: the native result becomes UnixTimestamp and then
            // DateTime, and this method does no epoch or time-zone work of its own.
            return (DateTime)(UnixTimestamp)_getDateTimeDelegate(_interop.instance, name, out ec);
        }

        public DateTime GetDateTime(string name)
        {
            DateTime ret = GetDateTime(name, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public int GetInt32ByIndex(uint index, out Errc ec)
        {
            // The readers by index mirror the ones by name, taking a uint column position instead
            // of a field name.
            return _getInt32ByIndexDelegate(_interop.instance, index, out ec);
        }

        public int GetInt32ByIndex(uint index)
        {
            int ret = GetInt32ByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public StringMarshal GetStringByIndex(uint index, out Errc ec)
        {
            return _getStringByIndexDelegate(_interop.instance, index, out ec);
        }

        public StringMarshal GetStringByIndex(uint index)
        {
            StringMarshal ret = GetStringByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public double GetFloat64ByIndex(uint index, out Errc ec)
        {
            return _getFloat64ByIndexDelegate(_interop.instance, index, out ec);
        }

        public double GetFloat64ByIndex(uint index)
        {
            double ret = GetFloat64ByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public Guid GetUuidByIndex(uint index, out Errc ec)
        {
            // Uses the same cast to Guid as GetUuid.
            return (Guid)_getUuidByIndexDelegate(_interop.instance, index, out ec);
        }

        public Guid GetUuidByIndex(uint index)
        {
            Guid ret = GetUuidByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public void GetBinaryByIndex(uint index, nint binary, out Errc ec)
        {
            // The same rule as GetBinary holds: the caller owns and sizes the buffer at binary.
            _getBinaryByIndexDelegate(_interop.instance, index, binary, out ec);
        }

        public void GetBinaryByIndex(uint index, nint binary)
        {
            GetBinaryByIndex(index, binary, out Errc ec);
            Errc.ThrowError(ec);
        }

        public float GetFloat32ByIndex(uint index, out Errc ec)
        {
            return _getFloat32ByIndexDelegate(_interop.instance, index, out ec);
        }

        public float GetFloat32ByIndex(uint index)
        {
            float ret = GetFloat32ByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public DateTime GetDateTimeByIndex(uint index, out Errc ec)
        {
            // Uses the same two-step conversion through UnixTimestamp as GetDateTime.
            return (DateTime)(UnixTimestamp)_getDateTimeByIndexDelegate(_interop.instance, index, out ec);
        }

        public DateTime GetDateTimeByIndex(uint index)
        {
            DateTime ret = GetDateTimeByIndex(index, out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public void Update(out Errc ec)
        {
            // Forwarded to native code only; the wrapper caches nothing and changes no managed
            // state.
            _updateDelegate(_interop.instance, out ec);
        }

        public void Update()
        {
            Update(out Errc ec);
            Errc.ThrowError(ec);
        }

        public void Close(out Errc ec)
        {
            // Close touches only the native recordset; disposing the managed wrapper is a separate
            // step through IDisposable.
            _closeDelegate(_interop.instance, out ec);
        }

        public void Close()
        {
            Close(out Errc ec);
            Errc.ThrowError(ec);
        }
    }

    /// <summary>
    /// Wraps a native cursor; Current, MoveNext and Reset come from the IDbRecordsetEnumerator
    /// defaults, and only First, Next and Eof call native code.
    /// </summary>
    public class DbRecordsetEnumeratorMarshal : BaseMarshal, IDbRecordsetEnumerator
    {
        /// <summary>
        /// Set by reading Current or by MoveNext and cleared only by First. MoveNext calls Next
        /// only while this is true.
        /// </summary>
        public bool _currentCalled { get; set; }

        /// <summary>
        /// Only these three native entries are bound for the cursor.
        /// </summary>
        Interop.DbRecordsetEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        Interop.DbRecordsetEnumeratorMethodsTable.NextDelegate _nextDelegate;
        Interop.DbRecordsetEnumeratorMethodsTable.EofDelegate _eofDelegate;

        public DbRecordsetEnumeratorMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            // Binds the three delegates once from the enumerator's vtable.
            var vtable = Marshal.PtrToStructure<DbRecordsetEnumeratorVTable>(_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetEnumeratorMethodsTable.FirstDelegate>(vtable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetEnumeratorMethodsTable.NextDelegate>(vtable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbRecordsetEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
        }

        public void First(out Errc ec)
        {
            // The flag is cleared before the native call, so it resets even when First reports an
            // error in ec, and the next MoveNext then checks Eof on the current row instead of
            // advancing.
            _currentCalled = false;
            _firstDelegate(_interop.instance, out ec);
        }

        public void First()
        {
            // Reset uses the out form instead and ignores its code, so only direct callers of this
            // overload reach Errc.ThrowError.
            First(out Errc ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Next leaves the flag alone. Once Current or MoveNext has run, every MoveNext advances until
        /// First runs again.
        /// </summary>
        public void Next(out Errc ec)
        {
            _nextDelegate(_interop.instance, out ec);
        }

        public void Next()
        {
            Next(out Errc ec);
            Errc.ThrowError(ec);
        }

        public bool Eof(out Errc ec)
        {
            // Eof leaves _currentCalled alone, so calling it between moves does not change what
            // the next MoveNext does.
            return _eofDelegate(_interop.instance, out ec);
        }

        public bool Eof()
        {
            bool ret = Eof(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }
    }
}
