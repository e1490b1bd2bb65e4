/*
 * Gives managed code a view of a native message-description collection and its cursor. Each
 * wrapper constructor copies the native function table at _interop.VTable into a struct and turns
 * each function pointer into a typed delegate once. Every later call passes _interop.instance plus
 * an out error code. The collection only creates cursors. The cursor exposes First, Next, Eof and
 * Current, and the interface maps these onto IEnumerator through the shared _currentCalled flag.
 * The two ICustomMarshaler classes convert between a native pointer and these wrappers.
 */
using System.Collections;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// The IEnumerator members below are default implementations built only from First, Next, Eof,
/// Current and the flag, so any implementer of those gets foreach support.
/// </summary>
[Guid("0DC7728B-DE9D-348B-A1C0-2B9A19863345")]
public interface IMsgDescriptionCollectionEnumerator : IBase, IEnumerator<MsgDescriptionMarshal>
{
    void First(out Errc ec);

    void Next(out Errc ec);

    bool Eof(out Errc ec);

    MsgDescriptionMarshal Current(out Errc ec);

    /// <summary>
    /// Current and MoveNext set this flag and First clears it. MoveNext checks it to decide
    /// whether to call Next before testing Eof.
    /// </summary>
    bool _currentCalled { get; set; }

    /// <summary>
    /// Reads the GuidAttribute on this interface at run time and parses it. Guid.Empty is returned
    /// only when the attribute is missing.
    /// </summary>
    public static new Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IMsgDescriptionCollectionEnumerator), typeof(GuidAttribute));

        if (attribute is not null)
        {
            return Guid.Parse(attribute.Value);
        }

        return Guid.Empty;
    }

    /// <summary>
    /// Both Current getters call Current(out) and drop its error code, so a failed read returns
    /// whatever the delegate produced instead of throwing. Reading either one also sets
    /// _currentCalled.
    /// </summary>
    MsgDescriptionMarshal IEnumerator<MsgDescriptionMarshal>.Current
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
    /// Reset rewinds the native cursor through First, which also clears _currentCalled, so the next
    /// MoveNext starts on the first item again. The error code is dropped.
    /// </summary>
    void IEnumerator.Reset()
    {
        First(out Errc ec);
    }

    /// <summary>
    /// On the first call after the last First, MoveNext only tests Eof and stays on the
    /// same item. After that, every later MoveNext calls Next, even if Current is
    /// never read. Error codes from Next and Eof are discarded and never reach Errc.ThrowError.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        if (_currentCalled)
        {
            Next(out _);
        }

        _currentCalled = true;
        return !Eof(out Errc ec);
    }
}

/// <summary>
/// Wraps a native collection whose only call creates a cursor over it. The delegate's result
/// already arrives as a MsgDescriptionCollectionEnumeratorMarshal.
/// </summary>
public class MsgDescriptionCollectionMarshal : BaseMarshal, IMsgDescriptionCollection
{
    private Drasazo.Interop.MsgDescriptionCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

    public MsgDescriptionCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        var vTable = Marshal.PtrToStructure<MsgDescriptionCollectionVTable>(_interop.VTable);

        _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionCollectionMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
    }

    public MsgDescriptionCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate(_interop.instance, out ec);
    }

    /// <summary>
    /// This overload passes the error code to Errc.ThrowError before returning, while the out
    /// overload leaves checking to the caller. Every cursor call below follows the same pair
    /// pattern.
    /// </summary>
    public MsgDescriptionCollectionEnumeratorMarshal CreateEnumerator()
    {
        MsgDescriptionCollectionEnumeratorMarshal result = CreateEnumerator(out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }
}

public class MsgDescriptionCollectionEnumeratorMarshal : BaseMarshal, IMsgDescriptionCollectionEnumerator
{
    private Drasazo.Interop.MsgDescriptionCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    private Drasazo.Interop.MsgDescriptionCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
    private Drasazo.Interop.MsgDescriptionCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
    private Drasazo.Interop.MsgDescriptionCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

    public MsgDescriptionCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        var vTable = Marshal.PtrToStructure<MsgDescriptionCollectionEnumeratorVTable>(_interop.VTable);

        _firstDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionCollectionEnumeratorMethodsTable.FirstDelegate>(vTable.First);
        _nextDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionCollectionEnumeratorMethodsTable.NextDelegate>(vTable.Next);
        _eofDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionCollectionEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
        _currentDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionCollectionEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
    }

    /// <summary>
    /// Starts false on a new wrapper, so the first MoveNext reports the cursor's initial position
    /// without moving it.
    /// </summary>
    public bool _currentCalled { get; set; }

    /// <summary>
    /// The flag is cleared before the native call, so it is reset even when the native First
    /// reports an error.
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
    /// The flag is set before the native read, so a failed read still counts. Reading Current
    /// before the first MoveNext makes that MoveNext step past the starting item.
    /// </summary>
    public MsgDescriptionMarshal Current(out Errc ec)
    {
        _currentCalled = true;
        return _currentDelegate(_interop.instance, out ec);
    }

    public MsgDescriptionMarshal Current()
    {
        MsgDescriptionMarshal result = Current(out Errc ec);
        Errc.ThrowError(ec);
        return result;
    }
}

/// <summary>
/// GetInstance hands back one shared static instance whatever the cookie is, and both cleanup
/// methods do nothing.
/// </summary>
public class MsgDescriptionCollectionMarshaler : ICustomMarshaler
{
    static ICustomMarshaler marshaler = new MsgDescriptionCollectionMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    public void CleanUpManagedData(object managedObj) { }

    public void CleanUpNativeData(IntPtr pNativeData) { }

    public int GetNativeDataSize()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Accepts either an Arg wrapping a collection marshal or the marshal itself and returns its
    /// InteropPtr. Any other type fails the cast with InvalidCastException.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
        if (ManagedObj is Arg<MsgDescriptionCollectionMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }

        return ((MsgDescriptionCollectionMarshal)ManagedObj).InteropPtr;
    }

    /// <summary>
    /// Builds a new wrapper around the pointer on every call, with addRef at its default of false.
    /// </summary>
    public object MarshalNativeToManaged(IntPtr pNativeData)
    {
        return new MsgDescriptionCollectionMarshal(pNativeData);
    }
}

public class MsgDescriptionCollectionEnumeratorMarshaler : ICustomMarshaler
{
    static ICustomMarshaler marshaler = new MsgDescriptionCollectionEnumeratorMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    public void CleanUpManagedData(object managedObj) { }

    public void CleanUpNativeData(IntPtr pNativeData) { }

    public int GetNativeDataSize()
    {
        throw new NotImplementedException();
    }

    public nint MarshalManagedToNative(object ManagedObj)
    {
        if (ManagedObj is Arg<MsgDescriptionCollectionEnumeratorMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }

        return ((MsgDescriptionCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
    }

    public object MarshalNativeToManaged(IntPtr pNativeData)
    {
        return new MsgDescriptionCollectionEnumeratorMarshal(pNativeData);
    }
}
