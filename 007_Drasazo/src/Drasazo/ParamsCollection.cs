/*
 * Wraps a native collection of params objects in the same style as the params wrapper.
 * ParamsCollectionMarshal binds three function-table entries at construction and offers each one
 * in an out-Errc form and a form that passes the code to Errc.ThrowError. CreateParams returns a
 * ParamsMarshal, and Clear forwards to its native entry. Enumeration yields ParamsMarshal items
 * through ParamsCollectionEnumeratorMarshal, whose _currentCalled flag keeps foreach from skipping
 * the first item. Extension methods on Arg<ParamsCollectionMarshal> and a custom marshaler connect
 * these wrappers to interop signatures.
 */
using System.Collections;
using System.Runtime.InteropServices;
using Drasazo.Interop;
using static Drasazo.Interop.ParamsCollectionMethodsTable;

namespace Drasazo;

/// <summary>
/// Contract for the collection. Its default GetEnumerator creates the native enumerator and
/// discards the error code.
/// </summary>
[Guid("EB8D4CF9-E6B3-3D2D-B1AF-DE90FF54DC9C")]
public interface IParamsCollection : IBase, IDisposable, IEnumerable<ParamsMarshal>
{
    ParamsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);
    ParamsMarshal CreateParams(out Errc ec);
    void Clear(out Errc ec);

    /// <summary>
    /// Checks for a missing attribute and returns Guid.Empty in that case. With the attribute
    /// present it yields EB8D4CF9-E6B3-3D2D-B1AF-DE90FF54DC9C.
    /// </summary>
    public static Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IParamsCollection), typeof(GuidAttribute));
        if (attribute != null) return Guid.Parse(attribute.Value);
        return Guid.Empty;
    }

    /// <summary>
    /// foreach over the collection yields ParamsMarshal items and disposes this enumerator when the
    /// loop ends.
    /// </summary>
    IEnumerator<ParamsMarshal> IEnumerable<ParamsMarshal>.GetEnumerator() {
        var enumerator = CreateEnumerator(out var _);
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public class ParamsCollectionMarshal : BaseMarshal, IParamsCollection
{
    private CreateEnumeratorDelegate _createEnumeratorDelegate;
    private CreateParamsDelegate _createParamsDelegate;
    private ClearDelegate _clearDelegate;

    public ParamsCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // ParamsCollectionVTable must mirror the native table layout, and each of its three
        // pointers is bound to the delegate type of the same name.
        var vtable = Marshal.PtrToStructure<ParamsCollectionVTable>(_interop.VTable);
        _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<CreateEnumeratorDelegate>(vtable.CreateEnumerator);
        _createParamsDelegate = Marshal.GetDelegateForFunctionPointer<CreateParamsDelegate>(vtable.CreateParams);
        _clearDelegate = Marshal.GetDelegateForFunctionPointer<ClearDelegate>(vtable.Clear);
    }


    public ParamsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate(_interop.instance, out ec);
    }

    public ParamsCollectionEnumeratorMarshal CreateEnumerator()
    {
        var result = CreateEnumerator(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The out form returns the delegate's result whether or not ec reports an error.
    /// </summary>
    public ParamsMarshal CreateParams(out Errc ec)
    {
        return _createParamsDelegate(_interop.instance, out ec);
    }

    /// <summary>
    /// Hands the code to Errc.ThrowError and returns the ParamsMarshal only if that call returns
    /// normally.
    /// </summary>
    public ParamsMarshal CreateParams()
    {
        var result = CreateParams(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public void Clear(out Errc ec)
    {
        _clearDelegate(_interop.instance, out ec);
    }

    public void Clear()
    {
        Clear(out var ec);
        Errc.ThrowError(ec);
    }
}

/// <summary>
/// Same First/Next/Eof/Current stepping and _currentCalled handling as the params enumerator, but
/// its items are ParamsMarshal objects.
/// </summary>
[Guid("5B1D8399-F04C-37AE-8A02-B867C03292E8")]
public interface IParamsCollectionEnumerator : IBase, IDisposable, IEnumerator<ParamsMarshal>
{
    public bool _currentCalled { get; set; }

    void First(out Errc ec);
    void Next(out Errc ec);
    bool Eof(out Errc ec);
    ParamsMarshal Current(out Errc ec);

    public static Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IParamsCollectionEnumerator), typeof(GuidAttribute));
        if (attribute != null) return Guid.Parse(attribute.Value);
        return Guid.Empty;
    }

    /// <summary>
    /// Each property read discards the error code and calls native Current again, producing the
    /// ParamsMarshal that the delegate's marshaling builds.
    /// </summary>
    ParamsMarshal IEnumerator<ParamsMarshal>.Current => Current(out var ec);
    object IEnumerator.Current => Current(out var ec);
    void IEnumerator.Reset()
    {
        // Because First clears _currentCalled, the next MoveNext after Reset reports the first
        // item.
        First(out var ec);
    }

    /// <summary>
    /// MoveNext calls Next only after an earlier MoveNext or a read of Current, so the starting item is
    /// never skipped. Errors from Next and Eof are dropped.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        if (_currentCalled)
        {
            Next(out _);
        }
        _currentCalled = true;

        // Example with items p and q: the first MoveNext returns true at p, the next calls Next
        // and returns true at q, and the third calls Next and returns false.
        return !Eof(out var ec);
    }
}

public class ParamsCollectionEnumeratorMarshal : BaseMarshal, IParamsCollectionEnumerator
{
    private ParamsCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    private ParamsCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
    private ParamsCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
    private ParamsCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

    public ParamsCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        var vtable = Marshal.PtrToStructure<ParamsCollectionEnumeratorVTable>(_interop.VTable);
        _firstDelegate = Marshal.GetDelegateForFunctionPointer<ParamsCollectionEnumeratorMethodsTable.FirstDelegate>(vtable.First);
        _nextDelegate = Marshal.GetDelegateForFunctionPointer<ParamsCollectionEnumeratorMethodsTable.NextDelegate>(vtable.Next);
        _eofDelegate = Marshal.GetDelegateForFunctionPointer<ParamsCollectionEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
        _currentDelegate = Marshal.GetDelegateForFunctionPointer<ParamsCollectionEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
    }

    public bool _currentCalled { get; set; }

    public void First(out Errc ec)
    {
        // Cleared before rewinding, so the following MoveNext does not step past the first item.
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

    public ParamsMarshal Current(out Errc ec)
    {
        // Set before the native call, so a failed read still makes the next MoveNext advance.
        _currentCalled = true;
        return _currentDelegate(_interop.instance, out ec);
    }

    public ParamsMarshal Current()
    {
        var result = Current(out var ec);
        Errc.ThrowError(ec);
        return result;
    }
}

/// <summary>
/// Forwards CreateParams and Clear from an Arg&lt;ParamsCollectionMarshal&gt; to arg.marshalObject,
/// keeping both the throwing and the out-code forms.
/// </summary>
public static class ParamsCollectionMarshalArgExtensions
{
    public static ParamsMarshal CreateParams(this Arg<ParamsCollectionMarshal> arg)
    {
        return arg.marshalObject.CreateParams();
    }

    public static ParamsMarshal CreateParams(this Arg<ParamsCollectionMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.CreateParams(out ec);
    }

    public static void Clear(this Arg<ParamsCollectionMarshal> arg)
    {
        arg.marshalObject.Clear();
    }

    public static void Clear(this Arg<ParamsCollectionMarshal> arg, out Errc ec)
    {
        arg.marshalObject.Clear(out ec);
    }
}

/// <summary>
/// Custom marshaler for the collection wrapper. One shared instance serves every cookie, and both
/// cleanup hooks do nothing.
/// </summary>
public class ParamsCollectionMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new ParamsCollectionMarshaler();
    public static ICustomMarshaler GetInstance(string cookie) => marshaler;
    public void CleanUpManagedData(object managedObj){}
    public void CleanUpNativeData(IntPtr pNativeData){}
    public int GetNativeDataSize() => -1;
    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        // An Arg wrapper is unwrapped first. Anything else is cast to ParamsCollectionMarshal, and
        // its InteropPtr is returned as is.
        if (ManagedObj is Arg<ParamsCollectionMarshal> arg) return arg.marshalObject.InteropPtr;
        return ((ParamsCollectionMarshal)ManagedObj).InteropPtr;
    }

    /// <summary>
    /// Each incoming native pointer becomes a new ParamsCollectionMarshal built with addRef false.
    /// </summary>
    public object MarshalNativeToManaged(IntPtr pNativeData) => new ParamsCollectionMarshal(pNativeData, false);
}
