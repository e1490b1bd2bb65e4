/*
 * Wraps two native objects, a states group and its enumerator, in managed classes that call
 * through the object's function table. Each wrapper's constructor reads the vtable struct once and
 * turns every slot into a typed delegate. After that, each method passes the native instance
 * pointer and gets back a value plus an Errc code. Every call has two forms: one hands the code
 * back through out, and the other passes it to Errc.ThrowError before returning the value.
 * Extension methods let an Arg wrapper call the group's getters, and two ICustomMarshaler classes
 * convert between these wrappers and raw native pointers.
 */
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// Managed wrapper over one native states-group object. Its five delegates are bound once here and
/// reused for every call.
/// </summary>
public class StatesGroupMarshal:BaseMarshal,IStatesGroup
{
    /// <summary>
    /// One delegate per vtable slot. All are assigned only in the constructor.
    /// </summary>
    private StatesGroupMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
    private StatesGroupMethodsTable.GetNumberDelegate _getNumberDelegate;
    private StatesGroupMethodsTable.GetTypeIDelegate _getTypeDelegate;
    private StatesGroupMethodsTable.GetPriorityDelegate _getPriorityDelegate;
    private StatesGroupMethodsTable.GetNameDelegate _getNameDelegate;
    public StatesGroupMarshal(nint interopPtr, bool addRef=false) : base(interopPtr,addRef)
    {
        // _interop comes from the base class, and its VTable points at the native function table.
        // The table is copied into a managed struct so each slot can be read by name.
        StatesGroupVTable vtable=Marshal.PtrToStructure<StatesGroupVTable>(_interop.VTable);
        // The delegate type fixes how arguments and results are marshaled, so it must match the
        // native function in the matching slot.
        _createEnumeratorDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
        _getNumberDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupMethodsTable.GetNumberDelegate>(vtable.GetNumber);
        _getTypeDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupMethodsTable.GetTypeIDelegate>(vtable.GetTypeI);
        _getPriorityDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupMethodsTable.GetPriorityDelegate>(vtable.GetPriority);
        _getNameDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupMethodsTable.GetNameDelegate>(vtable.GetName);
    }

    /// <summary>
    /// Returns the enumerator the native call produces. The status goes to ec and is not checked
    /// here.
    /// </summary>
    public StatesGroupEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate(_interop.instance, out ec);
    }
    /// <summary>
    /// Throwing form: it runs the out overload and then gives the code to Errc.ThrowError, so the
    /// value is returned only after that check.
    /// </summary>
    public StatesGroupEnumeratorMarshal CreateEnumerator()
    {
        Errc ec;
        var value=CreateEnumerator(out ec);
        Errc.ThrowError(ec);
        return value;
    }
    public uint GetNumber(out Errc ec)
    {
        return _getNumberDelegate(_interop.instance, out ec);
    }
    public uint GetNumber()
    {
        Errc ec;
        var value=GetNumber(out ec);
        Errc.ThrowError(ec);
        return value;
    }
    /// <summary>
    /// GetTypeI and GetName return StringMarshal wrappers rather than .NET strings, leaving
    /// conversion to StringMarshal.
    /// </summary>
    public StringMarshal GetTypeI(out Errc ec)
    {
        return _getTypeDelegate(_interop.instance, out ec);
    }
    public StringMarshal GetTypeI()
    {
        Errc ec;
        var value=GetTypeI(out ec);
        Errc.ThrowError(ec);
        return value;
    }
    /// <summary>
    /// Priority comes back signed, unlike GetNumber, so negative values pass through unchanged.
    /// </summary>
    public int GetPriority(out Errc ec)
    {
        return _getPriorityDelegate(_interop.instance, out ec);
    }
    public int GetPriority()
    {
        Errc ec;
        var value=GetPriority(out ec);
        Errc.ThrowError(ec);
        return value;
    }
    public StringMarshal GetName(out Errc ec)
    {
        return _getNameDelegate(_interop.instance, out ec);
    }
    public StringMarshal GetName()
    {
        Errc ec;
        var value=GetName(out ec);
        Errc.ThrowError(ec);
        return value;
    }
}


/// <summary>
/// Wraps the native enumerator over a group's entries, each read through Current as a
/// StateInfoMarshal. The class forwards First, Next and Eof to the native side and keeps only the
/// _currentCalled flag itself.
/// </summary>
public class StatesGroupEnumeratorMarshal:BaseMarshal,IStatesGroupEnumerator
{
    private StatesGroupEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    private StatesGroupEnumeratorMethodsTable.NextDelegate _nextDelegate;
    private StatesGroupEnumeratorMethodsTable.EofDelegate _eofDelegate;
    private StatesGroupEnumeratorMethodsTable.CurrentDelegate _currentDelegate;
    public StatesGroupEnumeratorMarshal(nint interopPtr, bool addRef=false) : base(interopPtr,addRef)
    {
        StatesGroupEnumeratorVTable vtable=Marshal.PtrToStructure<StatesGroupEnumeratorVTable>(_interop.VTable);
        _firstDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupEnumeratorMethodsTable.FirstDelegate>(vtable.First);
        _nextDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupEnumeratorMethodsTable.NextDelegate>(vtable.Next);
        _eofDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
        _currentDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
    }

    /// <summary>
    /// First clears this flag and Current sets it. It is the only managed state this enumerator
    /// keeps.
    /// </summary>
    public bool _currentCalled {get ;set;}

    public void First(out Errc ec)
    {
        // The flag is cleared before the native call, so it is reset even if First then fails.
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
    public StateInfoMarshal Current(out Errc ec)
    {
        // The flag is set before the native call, so it records a read attempt even when the call
        // returns an error.
        _currentCalled=true;
        return _currentDelegate(_interop.instance, out ec);
    }
    public StateInfoMarshal Current()
    {
        Errc ec;
        var value=Current(out ec);
        Errc.ThrowError(ec);
        return value;
    }
}

/// <summary>
/// Lets code holding an Arg&lt;StatesGroupMarshal&gt; call the getters without reaching into
/// marshalObject. Each method forwards to the same-named method and keeps the throwing or out form.
/// </summary>
public static class StatesGroupMarshalArgExtensions
{
    public static uint GetNumber(this Arg<StatesGroupMarshal> arg)
    {
        return arg.marshalObject.GetNumber();
    }
    public static uint GetNumber(this Arg<StatesGroupMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetNumber(out ec);
    }
    public static StringMarshal GetTypeI(this Arg<StatesGroupMarshal> arg)
    {
        return arg.marshalObject.GetTypeI();
    }
    public static StringMarshal GetTypeI(this Arg<StatesGroupMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetTypeI(out ec);
    }
    public static int GetPriority(this Arg<StatesGroupMarshal> arg)
    {
        return arg.marshalObject.GetPriority();
    }
    public static int GetPriority(this Arg<StatesGroupMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetPriority(out ec);
    }
    public static StringMarshal GetName(this Arg<StatesGroupMarshal> arg)
    {
        return arg.marshalObject.GetName();
    }
    public static StringMarshal GetName(this Arg<StatesGroupMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetName(out ec);
    }
}

public class StatesGroupMarshaler: System.Runtime.InteropServices.ICustomMarshaler
{
    /// <summary>
    /// One shared instance; GetInstance ignores the cookie and returns it every time.
    /// </summary>
    private static System.Runtime.InteropServices.ICustomMarshaler marshaler=new StatesGroupMarshaler();

    public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    public void CleanUpManagedData(object managedObj){}

    /// <summary>
    /// Both cleanup hooks do nothing, so the marshaler neither releases the native pointer nor
    /// disposes the managed wrapper.
    /// </summary>
    public void CleanUpNativeData(nint pNativeData){}

    public int GetNativeDataSize()
    {
        // -1 reports no fixed native size, since only a pointer crosses the boundary.
        return -1;
    }

    /// <summary>
    /// Accepts either an Arg wrapping the group or the group itself and hands out its InteropPtr.
    /// Any other type makes the cast throw InvalidCastException.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
        if(ManagedObj is Arg<StatesGroupMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }
        StatesGroupMarshal obj=(StatesGroupMarshal)ManagedObj;
        return obj.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        // Wraps the incoming pointer with addRef false. A new wrapper is built for each pointer
        // passed in.
        return new StatesGroupMarshal(pNativeData, false);
    }
}

/// <summary>
/// Same pattern as StatesGroupMarshaler, applied to the enumerator type.
/// </summary>
public class StatesGroupEnumeratorMarshaler: System.Runtime.InteropServices.ICustomMarshaler
{
    private static System.Runtime.InteropServices.ICustomMarshaler marshaler=new StatesGroupEnumeratorMarshaler();

    public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    public void CleanUpManagedData(object managedObj){}

    public void CleanUpNativeData(nint pNativeData){}

    public int GetNativeDataSize()
    {
        return -1;
    }

    public nint MarshalManagedToNative(object ManagedObj)
    {
        if(ManagedObj is Arg<StatesGroupEnumeratorMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }
        StatesGroupEnumeratorMarshal obj=(StatesGroupEnumeratorMarshal)ManagedObj;
        return obj.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        return new StatesGroupEnumeratorMarshal(pNativeData, false);
    }
}
