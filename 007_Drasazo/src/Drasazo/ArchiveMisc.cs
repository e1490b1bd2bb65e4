/*
 * Wraps a native UUID collection and its enumerator so managed code can walk them with foreach.
 * UuidCollectionMarshal turns the CreateEnumerator slot of the native vtable into a delegate, and
 * each call returns a UuidCollectionEnumeratorMarshal whose First, Next, Eof and Current delegates
 * come from that object's own vtable. The interfaces add default IEnumerable and IEnumerator
 * members that map MoveNext, Current and Reset onto those calls, tracking position with the
 * _currentCalled flag. The two ICustomMarshaler classes convert between these wrappers and raw
 * interop pointers at call boundaries.
 */
using System.Runtime.InteropServices;
using System.Collections;
using System.Runtime.InteropServices.Marshalling;

namespace Drasazo;

/// <summary>
/// Iid reads this attribute at run time, so changing the GUID changes what Iid returns.
/// </summary>
[Guid("A396F848-8E70-395A-829D-92F586DE4E24")]
public interface IUuidCollectionEnumerator : IEnumerator<Guid>, IBase
{
    /// <summary>
    /// These methods report status through ec instead of throwing; the default enumerator members
    /// below discard it.
    /// </summary>
    void First(out Errc ec);
    void Next(out Errc ec);
    bool Eof(out Errc ec);
    Guid Current(out Errc ec);
    /// <summary>
    /// Set by MoveNext and Current and cleared by the class's First; MoveNext calls Next only while
    /// it is true.
    /// </summary>
    bool _currentCalled { get; set; }
    public static Guid Iid()
    {
        // The null-forgiving operator only silences the compiler; the check below still maps a
        // missing attribute to Guid.Empty.
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IUuidCollectionEnumerator), typeof(GuidAttribute))!;
        if (attribute != null)
        {
            return Guid.Parse(attribute!.Value);
        }

        return Guid.Empty;
    }

    /// <summary>
    /// The explicit members drop the error code, so a failing native Current still yields whatever
    /// value the delegate returned.
    /// </summary>
    Guid IEnumerator<Guid>.Current {  get { return Current(out _);  } }

    object System.Collections.IEnumerator.Current {  get { return Current(out _); } }

    /// <summary>
    /// In UuidCollectionEnumeratorMarshal, First also clears _currentCalled, so the MoveNext after
    /// a Reset does not step past the first element.
    /// </summary>
    void IEnumerator.Reset() { First(out _); }

    /// <summary>
    /// The first MoveNext stays on the first element. Each later MoveNext advances, whether or not
    /// Current has been read.
    /// </summary>
    bool IEnumerator.MoveNext() 
    { 
        // Example with three elements: the first MoveNext finds the flag false, stays put, sets it
        // and returns true; the second and third call Next; the fourth calls Next and returns
        // false once Eof reports the end. Reading Current before the first MoveNext also sets the
        // flag, so that MoveNext advances before checking Eof.
        if (_currentCalled)
            Next(out _);

        _currentCalled = true;
        return !Eof(out _);
    }
}

[Guid("70CCE212-5A69-373F-B01F-99DF87FDCCBA")]
public interface IUuidCollection: IEnumerable<Guid> , IBase
{
    UuidCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);
    public static Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IUuidCollection), typeof(GuidAttribute))!;
        if (attribute != null)
        {
            return Guid.Parse(attribute!.Value);
        }

        return Guid.Empty;
    }

    IEnumerator<Guid> IEnumerable<Guid>.GetEnumerator()
    { 
        // The error code is discarded, so a failed call still hands foreach whatever the delegate
        // returned.
        return CreateEnumerator(out _);
    }

    IEnumerator IEnumerable.GetEnumerator() 
    { 
        // The non-generic form goes through the generic one, so both paths share CreateEnumerator.
        return GetEnumerator();
    }
}

public class UuidCollectionEnumeratorMarshal: BaseMarshal, IUuidCollectionEnumerator, IDisposable
{
    private Interop.UuidCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    private Interop.UuidCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
    private Interop.UuidCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
    private Interop.UuidCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

    public bool _currentCalled { get; set; }

    /// <summary>
    /// Reads the vtable struct at _interop.VTable once and wraps each of its four function pointers
    /// as a delegate, so later calls skip that lookup.
    /// </summary>
    public UuidCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) 
    {
        var vTable = Marshal.PtrToStructure<Interop.UuidCollectionEnumeratorVTable>(_interop.VTable);

        _firstDelegate = Marshal.GetDelegateForFunctionPointer<Interop.UuidCollectionEnumeratorMethodsTable.FirstDelegate>(vTable.First);
        _nextDelegate = Marshal.GetDelegateForFunctionPointer<Interop.UuidCollectionEnumeratorMethodsTable.NextDelegate>(vTable.Next);
        _eofDelegate = Marshal.GetDelegateForFunctionPointer<Interop.UuidCollectionEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
        _currentDelegate = Marshal.GetDelegateForFunctionPointer<Interop.UuidCollectionEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
    }

    public void First(out Errc ec)
    {
        // Clearing the flag before rewinding makes the next MoveNext report the first element
        // instead of stepping past it.
        _currentCalled = false;
        _firstDelegate(_interop.instance, out ec);
    }

    /// <summary>
    /// Overloads without ec pass the code to Errc.ThrowError instead of returning it to the caller.
    /// </summary>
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
        var res = Eof(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    public Guid Current(out Errc ec)
    {
        // Marking the flag here means any MoveNext after reading Current advances.
        _currentCalled = true;
        return (Guid)_currentDelegate(_interop.instance, out ec);
    }

    public Guid Current()
    {
        var res = Current(out var ec);
        Errc.ThrowError(ec);
        return res;
    }
}

public class UuidCollectionMarshal : BaseMarshal, IUuidCollection, IDisposable
{
    private Interop.UuidCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

    /// <summary>
    /// Same vtable lookup as the enumerator wrapper, but only the CreateEnumerator pointer is read.
    /// </summary>
    public UuidCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) 
    {
        var vTable = Marshal.PtrToStructure<Interop.UuidCollectionVTable>(_interop.VTable);

        _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Interop.UuidCollectionMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
    }

    public UuidCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate(_interop.instance, out ec);
    }

    public UuidCollectionEnumeratorMarshal CreateEnumerator()
    {
        var res = CreateEnumerator(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

}

public class UuidCollectionMarshaler: ICustomMarshaler 
{
    /// <summary>
    /// One shared instance serves every call; GetInstance ignores the cookie.
    /// </summary>
    private static ICustomMarshaler marshaler = new UuidCollectionMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    /// <summary>
    /// Both clean-up hooks are empty, so this marshaler frees no native or managed data.
    /// </summary>
    public void CleanUpManagedData(Object managedObj)
    {
    }

    public void CleanUpNativeData(IntPtr pNativeData)
    {
    }

    /// <summary>
    /// -1 is the ICustomMarshaler value for data that is not a value type.
    /// </summary>
    public int GetNativeDataSize()
    {
        return -1;
    }

    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        // Accepts either an Arg wrapper or the marshal object itself and passes on its InteropPtr;
        // any other type fails the cast with InvalidCastException.
        if (ManagedObj is Arg<UuidCollectionMarshal> instanceArg)
            return instanceArg.marshalObject.InteropPtr;
        else
            return ((UuidCollectionMarshal)ManagedObj).InteropPtr;
    }

    public Object MarshalNativeToManaged(IntPtr pNativeData)
    {
        // addRef is false, so the base constructor is not asked to add a reference for the
        // incoming pointer.
        return new UuidCollectionMarshal(pNativeData, false);
    }
}

public class UuidCollectionEnumeratorMarshaler: ICustomMarshaler 
{
    /// <summary>
    /// Mirrors UuidCollectionMarshaler for enumerators: a shared instance, empty clean-up, a
    /// pointer out and a new wrapper in.
    /// </summary>
    private static ICustomMarshaler marshaler = new UuidCollectionEnumeratorMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    public void CleanUpManagedData(Object managedObj)
    {
    }

    public void CleanUpNativeData(IntPtr pNativeData)
    {
    }

    public int GetNativeDataSize()
    {
        return -1;
    }

    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        // Either an Arg wrapper or the bare enumerator wrapper is accepted; anything else fails
        // the cast.
        if (ManagedObj is Arg<UuidCollectionEnumeratorMarshal> instanceArg)
            return instanceArg.marshalObject.InteropPtr;
        else
            return ((UuidCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
    }

    public Object MarshalNativeToManaged(IntPtr pNativeData)
    {
        // As for collections, the pointer is wrapped with addRef false.
        return new UuidCollectionEnumeratorMarshal(pNativeData, false);
    }
}
