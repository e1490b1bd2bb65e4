/*
 * Wraps a native parameter set that is reached through a function table. ParamsMarshal reads that
 * table once when it is built, turns each entry into a typed delegate and passes the native
 * instance pointer as the first argument of every call. Each operation comes in two forms: one
 * returns the error code through an out parameter, and the other hands that code to
 * Errc.ThrowError. Enumeration goes through ParamsEnumeratorMarshal, whose _currentCalled flag
 * links First, Current and MoveNext so that foreach sees the starting entry. Extension methods let
 * an Arg<ParamsMarshal> call the same operations, and two custom marshalers convert between these
 * wrappers and raw interop pointers.
 */
using System.Collections;
using System.Runtime.InteropServices;
using Drasazo.Interop;
using static Drasazo.Interop.ParamsMethodsTable;

namespace Drasazo;

/// <summary>
/// Contract for a parameter set whose values are read and written by name as 32- and 64-bit
/// integers, 64-bit floats, strings, GUIDs, date-times, binaries and raw buffers. Enumerating it
/// yields StringMarshal items.
/// </summary>
[Guid("B5CA67A9-44D5-3388-87D6-568086CF07AC")]
public interface IParams : IBase, IDisposable, IEnumerable<StringMarshal>
{
    /// <summary>
    /// GetEnumerator below calls this out form and discards the code it returns.
    /// </summary>
    ParamsEnumeratorMarshal CreateEnumerator(out Errc ec);
    ParamsEnumeratorMarshal CreateEnumerator();
    TypesT GetParamType(string name, out Errc ec);
    TypesT GetParamType(string name);
    /// <summary>
    /// GetParamSize is the only member here that reports a size, and GetBuffer takes no length of
    /// its own.
    /// </summary>
    uint GetParamSize(string name, out Errc ec);
    uint GetParamSize(string name);
    int GetInt32(string name, out Errc ec);
    int GetInt32(string name);
    long GetInt64(string name, out Errc ec);
    long GetInt64(string name);
    double GetFloat64(string name, out Errc ec);
    double GetFloat64(string name);
    StringMarshal GetString(string name, out Errc ec);
    StringMarshal GetString(string name);
    Guid GetUuid(string name, out Errc ec);
    Guid GetUuid(string name);
    DateTime GetDateTime(string name, out Errc ec);
    DateTime GetDateTime(string name);
    BinaryMarshal GetBinary(string name, out Errc ec);
    BinaryMarshal GetBinary(string name);
    /// <summary>
    /// value is the destination memory, owned by the caller. Unlike SetBuffer, no size goes with it
    /// to native code.
    /// </summary>
    void GetBuffer(string name, IntPtr value, out Errc ec);
    void GetBuffer(string name, IntPtr value);
    void SetInt32(string name, int value, out Errc ec);
    void SetInt32(string name, int value);
    void SetInt64(string name, long value, out Errc ec);
    void SetInt64(string name, long value);
    void SetFloat64(string name, double value, out Errc ec);
    void SetFloat64(string name, double value);
    void SetString(string name, string value, out Errc ec);
    void SetString(string name, string value);
    void SetUuid(string name, Guid value, out Errc ec);
    void SetUuid(string name, Guid value);
    void SetDateTime(string name, DateTime value, out Errc ec);
    void SetDateTime(string name, DateTime value);
    void SetBuffer(string name, IntPtr value, uint size, out Errc ec);
    void SetBuffer(string name, IntPtr value, uint size);
    /// <summary>
    /// foreach over an IParams uses this default body, which discards the CreateEnumerator error
    /// code. Because IEnumerator&lt;T&gt; is IDisposable, foreach disposes the returned enumerator
    /// when the loop ends.
    /// </summary>
    IEnumerator<StringMarshal> IEnumerable<StringMarshal>.GetEnumerator()
    {
        var enumerator = CreateEnumerator(out var _);
        return enumerator;
    }

    /// <summary>
    /// The unqualified GetEnumerator resolves to the generic member above, so both interfaces
    /// create the enumerator the same way.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Reads the GUID from the attribute on IParams, so IParams.Iid() yields
    /// B5CA67A9-44D5-3388-87D6-568086CF07AC. Editing that attribute changes the identifier returned
    /// here.
    /// </summary>
    public static Guid Iid() => Guid.Parse(((GuidAttribute)Attribute.GetCustomAttribute(typeof(IParams), typeof(GuidAttribute))).Value);
}

/// <summary>
/// Besides what BaseMarshal holds, its only state is one delegate per entry of the native function
/// table.
/// </summary>
public class ParamsMarshal : BaseMarshal, IParams
{
    /// <summary>
    /// Each delegate is bound once in the constructor and reused on every call, with the native
    /// instance pointer as its first argument.
    /// </summary>
    private CreateEnumeratorDelegate _createEnumeratorDelegate;
    private GetParamTypeDelegate _getParamTypeDelegate;
    private GetParamSizeDelegate _getParamSizeDelegate;
    private GetInt32Delegate _getInt32Delegate;
    private GetInt64Delegate _getInt64Delegate;
    private GetFloat64Delegate _getFloat64Delegate;
    private GetStringDelegate _getStringDelegate;
    private GetUuidDelegate _getUuidDelegate;
    private GetDateTimeDelegate _getDateTimeDelegate;
    private GetBinaryDelegate _getBinaryDelegate;
    private GetBufferDelegate _getBufferDelegate;
    private SetInt32Delegate _setInt32Delegate;
    private SetInt64Delegate _setInt64Delegate;
    private SetFloat64Delegate _setFloat64Delegate;
    private SetStringDelegate _setStringDelegate;
    private SetUuidDelegate _setUuidDelegate;
    private SetDateTimeDelegate _setDateTimeDelegate;
    private SetBufferDelegate _setBufferDelegate;


    public ParamsMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // Marshal.PtrToStructure copies the table at _interop.VTable into a ParamsVTable, so that
        // struct's field order must match the native layout. Each pointer is then bound to the
        // delegate type of the same name.
        var vtable = Marshal.PtrToStructure<ParamsVTable>(_interop.VTable);
        _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<CreateEnumeratorDelegate>(vtable.CreateEnumerator);
        _getParamTypeDelegate = Marshal.GetDelegateForFunctionPointer<GetParamTypeDelegate>(vtable.GetParamType);
        _getParamSizeDelegate = Marshal.GetDelegateForFunctionPointer<GetParamSizeDelegate>(vtable.GetParamSize);
        _getInt32Delegate = Marshal.GetDelegateForFunctionPointer<GetInt32Delegate>(vtable.GetInt32);
        _getInt64Delegate = Marshal.GetDelegateForFunctionPointer<GetInt64Delegate>(vtable.GetInt64);
        _getFloat64Delegate = Marshal.GetDelegateForFunctionPointer<GetFloat64Delegate>(vtable.GetFloat64);
        _getStringDelegate = Marshal.GetDelegateForFunctionPointer<GetStringDelegate>(vtable.GetString);
        _getUuidDelegate = Marshal.GetDelegateForFunctionPointer<GetUuidDelegate>(vtable.GetUuid);
        _getDateTimeDelegate = Marshal.GetDelegateForFunctionPointer<GetDateTimeDelegate>(vtable.GetDateTime);
        _getBinaryDelegate = Marshal.GetDelegateForFunctionPointer<GetBinaryDelegate>(vtable.GetBinary);
        _getBufferDelegate = Marshal.GetDelegateForFunctionPointer<GetBufferDelegate>(vtable.GetBuffer);
        _setInt32Delegate = Marshal.GetDelegateForFunctionPointer<SetInt32Delegate>(vtable.SetInt32);
        _setInt64Delegate = Marshal.GetDelegateForFunctionPointer<SetInt64Delegate>(vtable.SetInt64);
        _setFloat64Delegate = Marshal.GetDelegateForFunctionPointer<SetFloat64Delegate>(vtable.SetFloat64);
        _setStringDelegate = Marshal.GetDelegateForFunctionPointer<SetStringDelegate>(vtable.SetString);
        _setUuidDelegate = Marshal.GetDelegateForFunctionPointer<SetUuidDelegate>(vtable.SetUuid);
        _setDateTimeDelegate = Marshal.GetDelegateForFunctionPointer<SetDateTimeDelegate>(vtable.SetDateTime);
        _setBufferDelegate = Marshal.GetDelegateForFunctionPointer<SetBufferDelegate>(vtable.SetBuffer);
    }


    /// <summary>
    /// Out-Errc forms call the native entry directly and return whatever it produced, even when ec
    /// reports an error, so the caller must check ec.
    /// </summary>
    public ParamsEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate(_interop.instance, out ec);
    }

    /// <summary>
    /// Every form without out Errc runs the out form, then passes the code to Errc.ThrowError, and
    /// returns the result only if that call returns normally.
    /// </summary>
    public ParamsEnumeratorMarshal CreateEnumerator()
    {
        var result = CreateEnumerator(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public TypesT GetParamType(string name, out Errc ec)
    {
        return _getParamTypeDelegate(_interop.instance, name, out ec);
    }

    public TypesT GetParamType(string name)
    {
        // Same two-step pattern: the name goes to native code unchanged, and the code is checked
        // only after the call has returned.
        var result = GetParamType(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public uint GetParamSize(string name, out Errc ec)
    {
        return _getParamSizeDelegate(_interop.instance, name, out ec);
    }

    public uint GetParamSize(string name)
    {
        var result = GetParamSize(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public int GetInt32(string name, out Errc ec)
    {
        return _getInt32Delegate(_interop.instance, name, out ec);
    }

    public int GetInt32(string name)
    {
        var result = GetInt32(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public long GetInt64(string name, out Errc ec)
    {
        return _getInt64Delegate(_interop.instance, name, out ec);
    }

    public long GetInt64(string name)
    {
        var result = GetInt64(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public double GetFloat64(string name, out Errc ec)
    {
        return _getFloat64Delegate(_interop.instance, name, out ec);
    }

    public double GetFloat64(string name)
    {
        var result = GetFloat64(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public StringMarshal GetString(string name, out Errc ec)
    {
        return _getStringDelegate(_interop.instance, name, out ec);
    }

    public StringMarshal GetString(string name)
    {
        var result = GetString(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public Guid GetUuid(string name, out Errc ec)
    {
        // The native UUID comes back in the delegate's own return type and becomes a Guid through
        // an explicit conversion.
        return (Guid)_getUuidDelegate(_interop.instance, name, out ec);
    }

    public Guid GetUuid(string name)
    {
        var result = GetUuid(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }
    public DateTime GetDateTime(string name, out Errc ec)
    {
        // The native value is converted first to UnixTimestamp and then to DateTime. SetDateTime
        // applies the same two conversions in the opposite direction, through long.
        return (DateTime)(UnixTimestamp)_getDateTimeDelegate(_interop.instance, name, out ec);
    }

    public DateTime GetDateTime(string name)
    {
        var result = GetDateTime(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public BinaryMarshal GetBinary(string name, out Errc ec)
    {
        // Returns a BinaryMarshal wrapper rather than copying bytes. GetBuffer is the variant that
        // takes a caller-supplied pointer.
        return _getBinaryDelegate(_interop.instance, name, out ec);
    }

    public BinaryMarshal GetBinary(string name)
    {
        var result = GetBinary(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public void GetBuffer(string name, IntPtr value, out Errc ec)
    {
        // Neither the pointer nor the space it points to is checked here before it reaches native
        // code.
        _getBufferDelegate(_interop.instance, name, value, out ec);
    }

    public void GetBuffer(string name, IntPtr value)
    {
        GetBuffer(name, value, out var ec);
        Errc.ThrowError(ec);
    }

    public void SetInt32(string name, int value, out Errc ec)
    {
        _setInt32Delegate(_interop.instance, name, value, out ec);
    }

    public void SetInt32(string name, int value)
    {
        SetInt32(name, value, out var ec);
        Errc.ThrowError(ec);
    }

    public void SetInt64(string name, long value, out Errc ec)
    {
        _setInt64Delegate(_interop.instance, name, value, out ec);
    }

    public void SetInt64(string name, long value)
    {
        SetInt64(name, value, out var ec);
        Errc.ThrowError(ec);
    }

    public void SetFloat64(string name, double value, out Errc ec)
    {
        _setFloat64Delegate(_interop.instance, name, value, out ec);
    }

    public void SetFloat64(string name, double value)
    {
        SetFloat64(name, value, out var ec);
        Errc.ThrowError(ec);
    }

    public void SetString(string name, string value, out Errc ec)
    {
        // The managed string goes straight to the delegate, so its conversion to native text is
        // set by the SetStringDelegate declaration.
        _setStringDelegate(_interop.instance, name, value, out ec);
    }

    public void SetString(string name, string value)
    {
        SetString(name, value, out var ec);
        Errc.ThrowError(ec);
    }

    public void SetUuid(string name, Guid value, out Errc ec)
    {
        // The Guid is converted to GuidMarshal before the call, which is the reverse of the cast
        // in GetUuid.
        _setUuidDelegate(_interop.instance, name, (GuidMarshal)value, out ec);
    }

    public void SetUuid(string name, Guid value)
    {
        SetUuid(name, value, out var ec);
        Errc.ThrowError(ec);
    }

    public void SetDateTime(string name, DateTime value, out Errc ec)
    {
        // The DateTime becomes a UnixTimestamp and then a long, so the native entry receives a
        // 64-bit integer.
        _setDateTimeDelegate(_interop.instance, name, (long)(UnixTimestamp)value, out ec);
    }

    public void SetDateTime(string name, DateTime value)
    {
        SetDateTime(name, value, out var ec);
        Errc.ThrowError(ec);
    }

    public void SetBuffer(string name, IntPtr value, uint size, out Errc ec)
    {
        // size is passed unchanged and is the only length the native side receives for the memory
        // at value.
        _setBufferDelegate(_interop.instance, name, value, size, out ec);
    }

    public void SetBuffer(string name, IntPtr value, uint size)
    {
        SetBuffer(name, value, size, out var ec);
        Errc.ThrowError(ec);
    }
}

/// <summary>
/// Enumerator over a params object. It is stepped by First, Next and Eof and read by Current, and
/// the IEnumerator members below are built only from these four calls plus _currentCalled.
/// </summary>
[Guid("6932D2DB-13ED-3ED8-BB90-D42315491316")]
public interface IParamsEnumerator : IBase, IDisposable, IEnumerator<StringMarshal>
{
    /// <summary>
    /// ParamsEnumeratorMarshal sets this flag in Current and clears it in First. MoveNext reads it
    /// to decide whether to call Next, then sets it.
    /// </summary>
    public bool _currentCalled { get; set; }

    /// <summary>
    /// Returns 6932D2DB-13ED-3ED8-BB90-D42315491316 from the attribute on this interface.
    /// </summary>
    public static Guid Iid() => Guid.Parse(((GuidAttribute)Attribute.GetCustomAttribute(typeof(IParamsEnumerator), typeof(GuidAttribute))).Value);

    void First(out Errc ec);
    void Next(out Errc ec);
    bool Eof(out Errc ec);
    StringMarshal Current(out Errc ec);
    /// <summary>
    /// Both Current properties discard the error code. Each read makes a fresh native call, so
    /// reading Current twice asks native code twice.
    /// </summary>
    StringMarshal IEnumerator<StringMarshal>.Current => Current(out var ec);
    object IEnumerator.Current => Current(out var ec);
    /// <summary>
    /// In ParamsEnumeratorMarshal, First clears _currentCalled, so after Reset the next MoveNext
    /// checks Eof at the start without stepping. The First error code is dropped.
    /// </summary>
    void IEnumerator.Reset()
    {
        First(out var ec);
    }

    /// <summary>
    /// MoveNext steps with Next only after an earlier MoveNext or Current read; before that it just
    /// checks Eof, so the starting position is reported rather than skipped. The flag stays set until
    /// First, so each later MoveNext advances one position whether or not Current was read.
    /// Example with names a, b: MoveNext gives true at a, Current gives a, MoveNext
    /// calls Next and gives true at b, Current gives b, MoveNext calls Next and gives false. Errors
    /// from Next and Eof are dropped.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        if (_currentCalled)
        {
            Next(out _);
        }

        _currentCalled = true;
        // If Eof already reports the end at the start position, the first MoveNext returns false
        // and a foreach body never runs.
        return !Eof(out var ec);
    }
}

/// <summary>
/// Binds its four enumerator entries from its own function table, in the same way ParamsMarshal
/// binds its table.
/// </summary>
public class ParamsEnumeratorMarshal : BaseMarshal, IParamsEnumerator
{
    private ParamsEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    private ParamsEnumeratorMethodsTable.NextDelegate _nextDelegate;
    private ParamsEnumeratorMethodsTable.EofDelegate _eofDelegate;
    private ParamsEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

    public ParamsEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // ParamsEnumeratorVTable must mirror the native table layout for these four pointers to
        // land in the right fields.
        var vtable = Marshal.PtrToStructure<ParamsEnumeratorVTable>(_interop.VTable);
        _firstDelegate = Marshal.GetDelegateForFunctionPointer<ParamsEnumeratorMethodsTable.FirstDelegate>(vtable.First);
        _nextDelegate = Marshal.GetDelegateForFunctionPointer<ParamsEnumeratorMethodsTable.NextDelegate>(vtable.Next);
        _eofDelegate = Marshal.GetDelegateForFunctionPointer<ParamsEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
        _currentDelegate = Marshal.GetDelegateForFunctionPointer<ParamsEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
    }

    /// <summary>
    /// Public because it implicitly implements the interface property. Apart from the delegates, it
    /// is the only state this class adds.
    /// </summary>
    public bool _currentCalled { get; set; }

    public void First(out Errc ec)
    {
        // The flag is cleared before rewinding, so the following MoveNext reports the first
        // position instead of stepping past it.
        _currentCalled = false;
        _firstDelegate(_interop.instance, out ec);
    }

    public void First()
    {
        First(out var ec);
        Errc.ThrowError(ec);
    }

    public void Next(out Errc ec)
    {
        _nextDelegate(_interop.instance, out ec);
    }

    public void Next()
    {
        Next(out var ec);
        Errc.ThrowError(ec);
    }

    public bool Eof(out Errc ec)
    {
        return _eofDelegate(_interop.instance, out ec);
    }

    public bool Eof()
    {
        var result = Eof(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public StringMarshal Current(out Errc ec)
    {
        // The flag is set before the native call, so it stays set even when that call reports an
        // error.
        _currentCalled = true;
        return _currentDelegate(_interop.instance, out ec);
    }

    public StringMarshal Current()
    {
        var result = Current(out var ec);
        Errc.ThrowError(ec);
        return result;
    }
}

/// <summary>
/// Lets code that holds an Arg&lt;ParamsMarshal&gt; call the getters and setters directly. Each
/// method forwards to arg.marshalObject and keeps the same split between throwing and out-code
/// forms.
/// </summary>
public static class ParamsMarshalArgExtensions
{
    public static TypesT GetParamType(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetParamType(name);
    }

    public static TypesT GetParamType(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetParamType(name, out ec);
    }

    public static uint GetParamSize(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetParamSize(name);
    }

    public static uint GetParamSize(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetParamSize(name, out ec);
    }

    public static int GetInt32(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetInt32(name);
    }

    public static int GetInt32(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetInt32(name, out ec);
    }

    public static long GetInt64(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetInt64(name);
    }

    public static long GetInt64(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetInt64(name, out ec);
    }

    public static double GetFloat64(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetFloat64(name);
    }

    public static double GetFloat64(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetFloat64(name, out ec);
    }

    public static StringMarshal GetString(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetString(name);
    }

    public static StringMarshal GetString(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetString(name, out ec);
    }

    public static Guid GetUuid(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetUuid(name);
    }

    public static Guid GetUuid(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetUuid(name, out ec);
    }

    /// <summary>
    /// Date-time conversions happen inside ParamsMarshal, so these forwarders pass DateTime values
    /// through untouched.
    /// </summary>
    public static DateTime GetDateTime(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetDateTime(name);
    }

    public static DateTime GetDateTime(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetDateTime(name, out ec);
    }

    public static BinaryMarshal GetBinary(this Arg<ParamsMarshal> arg, string name)
    {
        return arg.marshalObject.GetBinary(name);
    }

    public static BinaryMarshal GetBinary(this Arg<ParamsMarshal> arg, string name, out Errc ec)
    {
        return arg.marshalObject.GetBinary(name, out ec);
    }

    /// <summary>
    /// The pointer, and for SetBuffer the size, are forwarded exactly as given.
    /// </summary>
    public static void GetBuffer(this Arg<ParamsMarshal> arg, string name, IntPtr value)
    {
        arg.marshalObject.GetBuffer(name, value);
    }

    public static void GetBuffer(this Arg<ParamsMarshal> arg, string name, IntPtr value, out Errc ec)
    {
        arg.marshalObject.GetBuffer(name, value, out ec);
    }

    public static void SetInt32(this Arg<ParamsMarshal> arg, string name, int value)
    {
        arg.marshalObject.SetInt32(name, value);
    }

    public static void SetInt32(this Arg<ParamsMarshal> arg, string name, int value, out Errc ec)
    {
        arg.marshalObject.SetInt32(name, value, out ec);
    }

    public static void SetInt64(this Arg<ParamsMarshal> arg, string name, long value)
    {
        arg.marshalObject.SetInt64(name, value);
    }

    public static void SetInt64(this Arg<ParamsMarshal> arg, string name, long value, out Errc ec)
    {
        arg.marshalObject.SetInt64(name, value, out ec);
    }

    public static void SetFloat64(this Arg<ParamsMarshal> arg, string name, double value)
    {
        arg.marshalObject.SetFloat64(name, value);
    }

    public static void SetFloat64(this Arg<ParamsMarshal> arg, string name, double value, out Errc ec)
    {
        arg.marshalObject.SetFloat64(name, value, out ec);
    }

    public static void SetString(this Arg<ParamsMarshal> arg, string name, string value)
    {
        arg.marshalObject.SetString(name, value);
    }

    public static void SetString(this Arg<ParamsMarshal> arg, string name, string value, out Errc ec)
    {
        arg.marshalObject.SetString(name, value, out ec);
    }

    public static void SetUuid(this Arg<ParamsMarshal> arg, string name, Guid value)
    {
        arg.marshalObject.SetUuid(name, value);
    }

    public static void SetUuid(this Arg<ParamsMarshal> arg, string name, Guid value, out Errc ec)
    {
        arg.marshalObject.SetUuid(name, value, out ec);
    }

    public static void SetDateTime(this Arg<ParamsMarshal> arg, string name, DateTime value)
    {
        arg.marshalObject.SetDateTime(name, value);
    }

    public static void SetDateTime(this Arg<ParamsMarshal> arg, string name, DateTime value, out Errc ec)
    {
        arg.marshalObject.SetDateTime(name, value, out ec);
    }

    public static void SetBuffer(this Arg<ParamsMarshal> arg, string name, IntPtr value, uint size)
    {
        arg.marshalObject.SetBuffer(name, value, size);
    }

    public static void SetBuffer(this Arg<ParamsMarshal> arg, string name, IntPtr value, uint size, out Errc ec)
    {
        arg.marshalObject.SetBuffer(name, value, size, out ec);
    }
}

/// <summary>
/// Custom marshaler for ParamsMarshal parameters. GetInstance ignores the cookie and returns one
/// shared instance.
/// </summary>
public class ParamsMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new ParamsMarshaler();
    public static ICustomMarshaler GetInstance(string cookie) => marshaler;
    /// <summary>
    /// Both cleanup hooks do nothing, so marshaling neither disposes the managed wrapper nor
    /// touches the native pointer afterwards.
    /// </summary>
    public void CleanUpManagedData(object managedObj){}
    public void CleanUpNativeData(IntPtr pNativeData){}
    /// <summary>
    /// Returning -1 reports no fixed native data size.
    /// </summary>
    public int GetNativeDataSize() => -1;
    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        // An Arg wrapper is unwrapped first. Any other object is cast to ParamsMarshal, so a
        // different type raises InvalidCastException, and null raises NullReferenceException on
        // the InteropPtr read.
        if (ManagedObj is Arg<ParamsMarshal> arg) return arg.marshalObject.InteropPtr;
        return ((ParamsMarshal)ManagedObj).InteropPtr;
    }

    /// <summary>
    /// Each incoming native pointer gets a new ParamsMarshal built with addRef false.
    /// </summary>
    public object MarshalNativeToManaged(IntPtr pNativeData) => new ParamsMarshal(pNativeData, false);
}

/// <summary>
/// Same scheme as ParamsMarshaler, applied to ParamsEnumeratorMarshal and its Arg wrapper.
/// </summary>
public class ParamsEnumeratorMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new ParamsEnumeratorMarshaler();
    public static ICustomMarshaler GetInstance(string cookie) => marshaler;
    public void CleanUpManagedData(object managedObj){}
    public void CleanUpNativeData(IntPtr pNativeData){}
    public int GetNativeDataSize() => -1;
    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        if (ManagedObj is Arg<ParamsEnumeratorMarshal> arg) return arg.marshalObject.InteropPtr;
        return ((ParamsEnumeratorMarshal)ManagedObj).InteropPtr;
    }

    /// <summary>
    /// Like ParamsMarshaler, each incoming pointer is wrapped with addRef false.
    /// </summary>
    public object MarshalNativeToManaged(IntPtr pNativeData) => new ParamsEnumeratorMarshal(pNativeData, false);
}
