/*
 * Wraps a native string collection, which can be added to and walked, together with its
 * enumerator. IStringCollection supplies GetEnumerator by calling CreateEnumerator.
 * IStringCollectionEnumerator turns the native First, Next, Eof and Current calls into MoveNext,
 * Current and Reset, driven by a _currentCalled flag kept in the implementing class. The marshal
 * classes bind the native function table to delegates in their constructors and offer each call
 * with an out error code or in a throwing form. An Arg extension and an ICustomMarshaler convert
 * the collection to and from native pointers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

[Guid("57F2693D-CE48-3BE7-988B-9D460241C1D8")]
public interface IStringCollection:IBase,IEnumerable<StringMarshal>
{
    /// <summary>
    /// text goes to the native call as a .NET string, and the delegate type decides how it is
    /// marshaled.
    /// </summary>
    void AddItem(string text, out Errc ec);
    StringCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);
    /// <summary>
    /// Looks up the id by reflection: it returns the Guid attribute above, or Guid.Empty if none is
    /// present.
    /// </summary>
    public static Guid Iid()
    {
        GuidAttribute attr=(GuidAttribute)Attribute.GetCustomAttribute(typeof(IStringCollection), typeof(GuidAttribute));
        if(attr!=null)
        {
            return Guid.Parse(attr.Value);
        }
        return Guid.Empty;
    }
    /// <summary>
    /// Lets foreach run over the collection. The error code from creating the enumerator is not
    /// checked.
    /// </summary>
    IEnumerator<StringMarshal> IEnumerable<StringMarshal>.GetEnumerator()
    {
        Errc ec;
        return CreateEnumerator(out ec);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

[Guid("DE38BC4F-8AF6-3BC3-A8F5-B8AA92444A54")]
public interface IStringCollectionEnumerator:IBase, IEnumerator<StringMarshal>
{
    void First(out Errc ec);
    void Next(out Errc ec);
    bool Eof(out Errc ec);
    StringMarshal Current(out Errc ec);
    /// <summary>
    /// Shared with the class: First clears it, while Current and MoveNext set it.
    /// </summary>
    bool _currentCalled {get ;set;}
    public static Guid Iid()
    {
        GuidAttribute attr=(GuidAttribute)Attribute.GetCustomAttribute(typeof(IStringCollectionEnumerator), typeof(GuidAttribute));
        if(attr!=null)
        {
            return Guid.Parse(attr.Value);
        }
        return Guid.Empty;
    }
    /// <summary>
    /// Both Current properties ignore the error code and, through Current(out), mark the item as
    /// read.
    /// </summary>
    StringMarshal IEnumerator<StringMarshal>.Current
    {
        get
        {
            Errc ec=0;
            return Current(out ec);
        }
    }
    object IEnumerator.Current
    {
        get
        {
            Errc ec=0;
            return Current(out ec);
        }
    }
    /// <summary>
    /// Rewinds with First, whose flag reset makes the next MoveNext test Eof without moving. Errors
    /// are dropped.
    /// </summary>
    void IEnumerator.Reset()
    {
        Errc ec;
        First(out ec);
    }
    /// <summary>
    /// Next runs on every call but the first, so the first call checks Eof at the starting
    /// item. For strings x, y this yields x, then y, then false. An empty collection returns false
    /// at once. Repeated calls without reading Current still advance. Errors from Next and
    /// Eof are not raised.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        Errc ec;
        if(_currentCalled)
        {
            Next(out ec);
        }
        _currentCalled=true;
        return !Eof(out ec);
    }
}

/// <summary>
/// Wraps one native string collection. Its two delegates come from the vtable in the constructor
/// and serve every call.
/// </summary>
public class StringCollectionMarshal:BaseMarshal,IStringCollection
{
    private StringCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
    private StringCollectionMethodsTable.AddItemDelegate _addItemDelegate;
    public StringCollectionMarshal(nint interopPtr, bool addRef=false) : base(interopPtr,addRef)
    {
        // Copies the native function table into a managed struct so the CreateEnumerator and
        // AddItem slots can be read by name.
        StringCollectionVTable vtable=Marshal.PtrToStructure<StringCollectionVTable>(_interop.VTable);
        _createEnumeratorDelegate=Marshal.GetDelegateForFunctionPointer<StringCollectionMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
        _addItemDelegate=Marshal.GetDelegateForFunctionPointer<StringCollectionMethodsTable.AddItemDelegate>(vtable.AddItem);
    }

    /// <summary>
    /// Returns the enumerator the native call produces. ec reports the status and is not checked
    /// here.
    /// </summary>
    public StringCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate(_interop.instance, out ec);
    }
    public StringCollectionEnumeratorMarshal CreateEnumerator()
    {
        Errc ec;
        var value=CreateEnumerator(out ec);
        Errc.ThrowError(ec);
        return value;
    }
    public void AddItem(string text, out Errc ec)
    {
        _addItemDelegate(_interop.instance, text, out ec);
    }
    /// <summary>
    /// Throwing form: the native add runs first, then its code goes to Errc.ThrowError.
    /// </summary>
    public void AddItem(string text)
    {
        Errc ec;
        AddItem(text, out ec);
        Errc.ThrowError(ec);
    }
}


/// <summary>
/// Enumerator that yields StringMarshal items. The _currentCalled property is its only managed
/// state.
/// </summary>
public class StringCollectionEnumeratorMarshal:BaseMarshal,IStringCollectionEnumerator
{
    private StringCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    private StringCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
    private StringCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
    private StringCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;
    public StringCollectionEnumeratorMarshal(nint interopPtr, bool addRef=false) : base(interopPtr,addRef)
    {
        StringCollectionEnumeratorVTable vtable=Marshal.PtrToStructure<StringCollectionEnumeratorVTable>(_interop.VTable);
        _firstDelegate=Marshal.GetDelegateForFunctionPointer<StringCollectionEnumeratorMethodsTable.FirstDelegate>(vtable.First);
        _nextDelegate=Marshal.GetDelegateForFunctionPointer<StringCollectionEnumeratorMethodsTable.NextDelegate>(vtable.Next);
        _eofDelegate=Marshal.GetDelegateForFunctionPointer<StringCollectionEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
        _currentDelegate=Marshal.GetDelegateForFunctionPointer<StringCollectionEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
    }

    public bool _currentCalled {get ;set;}

    public void First(out Errc ec)
    {
        // Clearing the flag before the native call keeps the next MoveNext from calling Next.
        _currentCalled=false;
        _firstDelegate(_interop.instance, out ec);
    }
    public void First()
    {
        Errc ec;
        First(out ec);
        Errc.ThrowError(ec);
    }
    public void Next(out Errc ec)
    {
        _nextDelegate(_interop.instance, out ec);
    }
    public void Next()
    {
        Errc ec;
        Next(out ec);
        Errc.ThrowError(ec);
    }
    public bool Eof(out Errc ec)
    {
        return _eofDelegate(_interop.instance, out ec);
    }
    public bool Eof()
    {
        Errc ec;
        var value=Eof(out ec);
        Errc.ThrowError(ec);
        return value;
    }
    public StringMarshal Current(out Errc ec)
    {
        // The flag is set even if the native read fails, so the next MoveNext advances.
        _currentCalled=true;
        return _currentDelegate(_interop.instance, out ec);
    }
    public StringMarshal Current()
    {
        Errc ec;
        var value=Current(out ec);
        Errc.ThrowError(ec);
        return value;
    }
}

/// <summary>
/// Arg forwarding for AddItem only. Both overloads call the wrapped collection's method with the
/// same parameters.
/// </summary>
public static class StringCollectionMarshalArgExtensions
{
    public static void AddItem(this Arg<StringCollectionMarshal> arg, string text)
    {
        arg.marshalObject.AddItem(text);
    }
    public static void AddItem(this Arg<StringCollectionMarshal> arg, string text, out Errc ec)
    {
        arg.marshalObject.AddItem(text, out ec);
    }
}

public class StringCollectionMarshaler: System.Runtime.InteropServices.ICustomMarshaler
{
    /// <summary>
    /// Shared singleton; GetInstance ignores the cookie.
    /// </summary>
    private static System.Runtime.InteropServices.ICustomMarshaler marshaler=new StringCollectionMarshaler();

    public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    /// <summary>
    /// No cleanup in either direction, so the marshaler passes pointers through without touching
    /// their lifetime.
    /// </summary>
    public void CleanUpManagedData(object managedObj){}

    public void CleanUpNativeData(nint pNativeData){}

    public int GetNativeDataSize()
    {
        // -1 reports no fixed native size for this reference type.
        return -1;
    }

    /// <summary>
    /// Takes an Arg&lt;StringCollectionMarshal&gt; or the collection itself and returns its
    /// InteropPtr. Anything else fails the cast with InvalidCastException.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
        if(ManagedObj is Arg<StringCollectionMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }
        StringCollectionMarshal obj=(StringCollectionMarshal)ManagedObj;
        return obj.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        // Builds a new wrapper over the incoming pointer, with addRef false, on every call.
        return new StringCollectionMarshal(pNativeData, false);
    }
}
