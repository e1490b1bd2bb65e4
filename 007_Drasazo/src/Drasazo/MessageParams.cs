/*
 * Wraps a native parameter store addressed by int index. It offers typed getters and setters, a
 * type and size query, an existence test, Clear, and a native cursor that walks the store.
 * Constructors bind every vtable entry to a delegate once, and each call forwards
 * _interop.instance with an out error code. A second overload of each call routes that code
 * through Errc.ThrowError. IMsgParams is enumerable over ints: each enumeration creates a new
 * native cursor whose First, Next, Eof and Current are mapped onto IEnumerator through the
 * _currentCalled flag. Two custom marshalers convert pointers to and from these wrappers.
 */
using System.Collections;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// The interface lists only the out-error forms. The throwing overloads exist only on
/// MsgParamsMarshal, so code holding just IMsgParams must check each Errc itself.
/// </summary>
[Guid("93C9EA08-4667-3ADA-9102-CA79A240E301")]
public interface IMsgParams : IBase, IEnumerable<int>
{
    TypesT GetParamType(int index, out Errc ec);

    uint GetParamSize(int index, out Errc ec);

    int GetInt32(int index, out Errc ec);

    long GetInt64(int index, out Errc ec);

    double GetFloat64(int index, out Errc ec);

    StringMarshal GetString(int index, out Errc ec);

    Guid GetUuid(int index, out Errc ec);

    void GetBuffer(int index, nint value, out Errc ec);

    DateTime GetDateTime(int index, out Errc ec);

    void SetInt32(int index, int value, out Errc ec);

    void SetInt64(int index, long value, out Errc ec);

    void SetFloat64(int index, double value, out Errc ec);

    void SetString(int index, string value, out Errc ec);

    void SetUuid(int index, Guid value, out Errc ec);

    void SetBuffer(int index, nint value, uint size, out Errc ec);

    void SetDateTime(int index, DateTime value, out Errc ec);

    bool Exists(int index, out Errc ec);

    void Clear(out Errc ec);

    MsgParamsEnumeratorMarshal CreateEnumerator(out Errc ec);

    /// <summary>
    /// Same attribute lookup as the other interfaces, returning Guid.Empty when the attribute is
    /// absent.
    /// </summary>
    public static new Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IMsgParams), typeof(GuidAttribute));

        if (attribute is not null)
        {
            return Guid.Parse(attribute.Value);
        }

        return Guid.Empty;
    }

    /// <summary>
    /// Each foreach gets a fresh native cursor from CreateEnumerator. Its error code is dropped, so
    /// a failed create yields whatever the delegate returned.
    /// </summary>
    IEnumerator<int> IEnumerable<int>.GetEnumerator()
    {
        return CreateEnumerator(out Errc ec);
    }

    /// <summary>
    /// Non-generic enumeration calls GetEnumerator on this interface, which binds to the generic
    /// version above, so both paths share one way of creating a cursor.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

[Guid("B459CDC4-60A3-3C9A-A36E-31CDE0E96E40")]
public interface IMsgParamsEnumerator : IBase, IEnumerator<int>
{
    void First(out Errc ec);

    void Next(out Errc ec);

    bool Eof(out Errc ec);

    int Current(out Errc ec);

    /// <summary>
    /// The only cursor state kept in managed code; the position itself lives in the native cursor.
    /// </summary>
    bool _currentCalled { get; set; }

    public static new Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IMsgParamsEnumerator), typeof(GuidAttribute));

        if (attribute is not null)
        {
            return Guid.Parse(attribute.Value);
        }

        return Guid.Empty;
    }

    /// <summary>
    /// Both Current getters drop the error code and set the flag through Current(out); the object
    /// version boxes the int.
    /// </summary>
    int IEnumerator<int>.Current
    {
        get
        {
            return Current(out Errc ec);
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return Current(out Errc ec);
        }
    }

    /// <summary>
    /// Reset goes through First, so it clears the flag and restarts at the first value.
    /// </summary>
    void IEnumerator.Reset()
    {
        First(out Errc ec);
    }

    /// <summary>
    /// The cursor moves on every call except the first one since the last First, whether or
    /// not Current was read. Error codes from Next and Eof are dropped.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        // Trace for a fresh cursor over two values, A then B. On the first call the flag is false,
        // so there is no Next; Eof is false, true is returned, and Current gives A. On the second
        // call Next moves to B and true is returned. On the third call Next moves past B, Eof is
        // true, and false is returned. An empty store returns false on the first call.
        if (_currentCalled)
        {
            Next(out _);
        }

        _currentCalled = true;
        return !Eof(out Errc ec);
    }
}

/// <summary>
/// Wrapper for the native store. All nineteen delegates are bound in the constructor and never
/// reassigned afterwards.
/// </summary>
public class MsgParamsMarshal : BaseMarshal, IMsgParams
{
    private Drasazo.Interop.MsgParamsMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetParamTypeDelegate _getParamTypeDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetParamSizeDelegate _getParamSizeDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetInt32Delegate _getInt32Delegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetInt64Delegate _getInt64Delegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetFloat64Delegate _getFloat64Delegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetStringDelegate _getStringDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetUuidDelegate _getUuidDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetBufferDelegate _getBufferDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.GetDateTimeDelegate _getDateTimeDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.SetInt32Delegate _setInt32Delegate;
    private Drasazo.Interop.MsgParamsMethodsTable.SetInt64Delegate _setInt64Delegate;
    private Drasazo.Interop.MsgParamsMethodsTable.SetFloat64Delegate _setFloat64Delegate;
    private Drasazo.Interop.MsgParamsMethodsTable.SetStringDelegate _setStringDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.SetUuidDelegate _setUuidDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.SetBufferDelegate _setBufferDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.SetDateTimeDelegate _setDateTimeDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.ExistsDelegate _existsDelegate;
    private Drasazo.Interop.MsgParamsMethodsTable.ClearDelegate _clearDelegate;

    /// <summary>
    /// Reads MsgParamsVTable from _interop.VTable. An entry holding a zero pointer makes
    /// GetDelegateForFunctionPointer throw here, at construction, rather than at call time.
    /// </summary>
    public MsgParamsMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        var vTable = Marshal.PtrToStructure<MsgParamsVTable>(_interop.VTable);

        _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
        _getParamTypeDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetParamTypeDelegate>(vTable.GetParamType);
        _getParamSizeDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetParamSizeDelegate>(vTable.GetParamSize);
        _getInt32Delegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetInt32Delegate>(vTable.GetInt32);
        _getInt64Delegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetInt64Delegate>(vTable.GetInt64);
        _getFloat64Delegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetFloat64Delegate>(vTable.GetFloat64);
        _getStringDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetStringDelegate>(vTable.GetString);
        _getUuidDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetUuidDelegate>(vTable.GetUuid);
        _getBufferDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetBufferDelegate>(vTable.GetBuffer);
        _getDateTimeDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.GetDateTimeDelegate>(vTable.GetDateTime);
        _setInt32Delegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.SetInt32Delegate>(vTable.SetInt32);
        _setInt64Delegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.SetInt64Delegate>(vTable.SetInt64);
        _setFloat64Delegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.SetFloat64Delegate>(vTable.SetFloat64);
        _setStringDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.SetStringDelegate>(vTable.SetString);
        _setUuidDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.SetUuidDelegate>(vTable.SetUuid);
        _setBufferDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.SetBufferDelegate>(vTable.SetBuffer);
        _setDateTimeDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.SetDateTimeDelegate>(vTable.SetDateTime);
        _existsDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.ExistsDelegate>(vTable.Exists);
        _clearDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsMethodsTable.ClearDelegate>(vTable.Clear);
    }

    public MsgParamsEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate(_interop.instance, out ec);
    }

    public MsgParamsEnumeratorMarshal CreateEnumerator()
    {
        MsgParamsEnumeratorMarshal result = CreateEnumerator(out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }
    /// <summary>
    /// Only forwards the native answer. Any range or presence check on index is left to the native
    /// call and shows up only in ec; the same holds for every indexed call below.
    /// </summary>
    public TypesT GetParamType(int index, out Errc ec)
    {
        return _getParamTypeDelegate(_interop.instance, index, out ec);
    }

    public TypesT GetParamType(int index)
    {
        TypesT result = GetParamType(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The size comes back as uint, the same type SetBuffer takes for its size argument.
    /// </summary>
    public uint GetParamSize(int index, out Errc ec)
    {
        return _getParamSizeDelegate(_interop.instance, index, out ec);
    }

    public uint GetParamSize(int index)
    {
        uint result = GetParamSize(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    public int GetInt32(int index, out Errc ec)
    {
        return _getInt32Delegate(_interop.instance, index, out ec);
    }

    public int GetInt32(int index)
    {
        int result = GetInt32(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    public long GetInt64(int index, out Errc ec)
    {
        return _getInt64Delegate(_interop.instance, index, out ec);
    }

    public long GetInt64(int index)
    {
        long result = GetInt64(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    public double GetFloat64(int index, out Errc ec)
    {
        return _getFloat64Delegate(_interop.instance, index, out ec);
    }

    public double GetFloat64(int index)
    {
        double result = GetFloat64(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a StringMarshal wrapper rather than a .NET string, while SetString takes a plain
    /// string, so the getter and setter use different types.
    /// </summary>
    public StringMarshal GetString(int index, out Errc ec)
    {
        return _getStringDelegate(_interop.instance, index, out ec);
    }

    public StringMarshal GetString(int index)
    {
        StringMarshal result = GetString(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The delegate's result goes through an explicit conversion to Guid. SetUuid casts the other
    /// way, to GuidMarshal, before its call.
    /// </summary>
    public Guid GetUuid(int index, out Errc ec)
    {
        return (Guid)_getUuidDelegate(_interop.instance, index, out ec);
    }

    public Guid GetUuid(int index)
    {
        Guid result = GetUuid(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The native side writes into the memory at value. This wrapper neither allocates nor frees it
    /// and passes no length, so the caller must own a buffer big enough for the stored parameter.
    /// </summary>
    public void GetBuffer(int index, IntPtr value, out Errc ec)
    {
        _getBufferDelegate(_interop.instance, index, value, out ec);
    }

    public void GetBuffer(int index, IntPtr value)
    {
        GetBuffer(index, value, out Errc ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Two explicit conversions run here: the delegate result becomes a UnixTimestamp, then a
    /// DateTime. SetDateTime runs the chain backwards, from DateTime to UnixTimestamp to long, so
    /// the native setter receives a long.
    /// </summary>
    public DateTime GetDateTime(int index, out Errc ec)
    {
        return (DateTime)(UnixTimestamp)_getDateTimeDelegate(_interop.instance, index, out ec);
    }

    public DateTime GetDateTime(int index)
    {
        DateTime result = GetDateTime(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    public void SetInt32(int index, int value, out Errc ec)
    {
        _setInt32Delegate(_interop.instance, index, value, out ec);
    }

    public void SetInt32(int index, int value)
    {
        SetInt32(index, value, out Errc ec);
        Errc.ThrowError(ec);
    }

    public void SetInt64(int index, long value, out Errc ec)
    {
        _setInt64Delegate(_interop.instance, index, value, out ec);
    }

    public void SetInt64(int index, long value)
    {
        SetInt64(index, value, out Errc ec);
        Errc.ThrowError(ec);
    }

    public void SetFloat64(int index, double value, out Errc ec)
    {
        _setFloat64Delegate(_interop.instance, index, value, out ec);
    }

    public void SetFloat64(int index, double value)
    {
        SetFloat64(index, value, out Errc ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Passes the managed string straight to the delegate, so its conversion to native text is
    /// whatever the delegate's declaration specifies.
    /// </summary>
    public void SetString(int index, string value, out Errc ec)
    {
        _setStringDelegate(_interop.instance, index, value, out ec);
    }

    public void SetString(int index, string value)
    {
        SetString(index, value, out Errc ec);
        Errc.ThrowError(ec);
    }

    public void SetUuid(int index, Guid value, out Errc ec)
    {
        _setUuidDelegate(_interop.instance, index, (GuidMarshal)value, out ec);
    }

    public void SetUuid(int index, Guid value)
    {
        SetUuid(index, value, out Errc ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// size tells the native call how many bytes to take from value. Nothing in managed code ties
    /// it to the memory actually behind the pointer.
    /// </summary>
    public void SetBuffer(int index, IntPtr value, uint size, out Errc ec)
    {
        _setBufferDelegate(_interop.instance, index, value, size, out ec);
    }

    public void SetBuffer(int index, IntPtr value, uint size)
    {
        SetBuffer(index, value, size, out Errc ec);
        Errc.ThrowError(ec);
    }

    public void SetDateTime(int index, DateTime value, out Errc ec)
    {
        _setDateTimeDelegate(_interop.instance, index, (long)(UnixTimestamp)value, out ec);
    }

    public void SetDateTime(int index, DateTime value)
    {
        SetDateTime(index, value, out Errc ec);
        Errc.ThrowError(ec);
    }

    public bool Exists(int index, out Errc ec)
    {
        return _existsDelegate(_interop.instance, index, out ec);
    }

    public bool Exists(int index)
    {
        bool result = Exists(index, out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    public void Clear(out Errc ec)
    {
        _clearDelegate(_interop.instance, out ec);
    }

    public void Clear()
    {
        Clear(out Errc ec);
        Errc.ThrowError(ec);
    }
}

/// <summary>
/// Cursor over the store's values. Besides its four delegates, it keeps only the _currentCalled
/// flag.
/// </summary>
public class MsgParamsEnumeratorMarshal : BaseMarshal, IMsgParamsEnumerator
{
    private Drasazo.Interop.MsgParamsEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    private Drasazo.Interop.MsgParamsEnumeratorMethodsTable.NextDelegate _nextDelegate;
    private Drasazo.Interop.MsgParamsEnumeratorMethodsTable.EofDelegate _eofDelegate;
    private Drasazo.Interop.MsgParamsEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

    public MsgParamsEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        var vTable = Marshal.PtrToStructure<MsgParamsEnumeratorVTable>(_interop.VTable);

        _firstDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsEnumeratorMethodsTable.FirstDelegate>(vTable.First);
        _nextDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsEnumeratorMethodsTable.NextDelegate>(vTable.Next);
        _eofDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
        _currentDelegate = Marshal.GetDelegateForFunctionPointer<MsgParamsEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
    }

    /// <summary>
    /// False on construction, so MoveNext on a new cursor reads its starting position without
    /// calling Next.
    /// </summary>
    public bool _currentCalled { get; set; }

    /// <summary>
    /// The flag is cleared before the native First, so a restart through Reset begins with an Eof
    /// test, not a Next.
    /// </summary>
    public void First(out Errc ec)
    {
        _currentCalled = false;
        _firstDelegate(_interop.instance, out ec);
    }

    public void First()
    {
        First(out Errc ec);
        Errc.ThrowError(ec);
    }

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
        return _eofDelegate(_interop.instance, out ec);
    }

    public bool Eof()
    {
        bool result = Eof(out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The flag is set before the native read. A caller who reads Current before the first MoveNext
    /// makes that MoveNext step past the first value.
    /// </summary>
    public int Current(out Errc ec)
    {
        _currentCalled = true;
        return _currentDelegate(_interop.instance, out ec);
    }

    public int Current()
    {
        int result = Current(out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }
}

/// <summary>
/// The shared instance ignores the cookie, both cleanup methods do nothing, and GetNativeDataSize
/// returns -1.
/// </summary>
public class MsgParamsMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new MsgParamsMarshaler();
    public static ICustomMarshaler GetInstance(string cookie) => marshaler;
    public void CleanUpManagedData(object managedObj) { }
    public void CleanUpNativeData(IntPtr pNativeData) { }
    public int GetNativeDataSize() => -1;
    /// <summary>
    /// An Arg wrapper is unwrapped to its marshalObject first. Anything that is neither
    /// Arg&lt;MsgParamsMarshal&gt; nor MsgParamsMarshal throws InvalidCastException from the cast.
    /// </summary>
    public IntPtr MarshalManagedToNative(object ManagedObj) =>
        ManagedObj is Arg<MsgParamsMarshal> arg ? arg.marshalObject.InteropPtr : ((MsgParamsMarshal)ManagedObj).InteropPtr;
    /// <summary>
    /// Each native-to-managed conversion creates a new MsgParamsMarshal with addRef false, so two
    /// crossings of one pointer give two distinct wrappers.
    /// </summary>
    public object MarshalNativeToManaged(IntPtr pNativeData) => new MsgParamsMarshal(pNativeData);
}

/// <summary>
/// Cursor counterpart of MsgParamsMarshaler, following the same rules.
/// </summary>
public class MsgParamsEnumeratorMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new MsgParamsEnumeratorMarshaler();
    public static ICustomMarshaler GetInstance(string cookie) => marshaler;
    public void CleanUpManagedData(object managedObj) { }
    public void CleanUpNativeData(IntPtr pNativeData) { }
    public int GetNativeDataSize() => -1;
    public IntPtr MarshalManagedToNative(object ManagedObj) =>
        ManagedObj is Arg<MsgParamsEnumeratorMarshal> arg ? arg.marshalObject.InteropPtr : ((MsgParamsEnumeratorMarshal)ManagedObj).InteropPtr;
    /// <summary>
    /// The new cursor wrapper starts with _currentCalled false, so enumeration begins at whatever
    /// position the native cursor holds.
    /// </summary>
    public object MarshalNativeToManaged(IntPtr pNativeData) => new MsgParamsEnumeratorMarshal(pNativeData);
}
