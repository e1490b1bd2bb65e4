/*
 * Wraps a native collection of states groups and its enumerator, and lets managed code walk the
 * collection with foreach. The interfaces carry default implementations:
 * IStatesGroups.GetEnumerator calls CreateEnumerator. IStatesGroupsEnumerator maps MoveNext,
 * Current and Reset onto the native First, Next, Eof and Current calls, driven by a _currentCalled
 * flag that the implementing class stores. StatesGroupsMarshal and StatesGroupsEnumeratorMarshal
 * bind the native function table to delegates in their constructors and offer each call in an
 * out-code form and a throwing form. Extension methods on Arg and two ICustomMarshaler classes
 * convert between these wrappers and native pointers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// Iid reads this Guid attribute back, so changing it changes the interface id this type reports.
/// </summary>
[Guid("B429059A-5159-3104-A3BE-800F1E9A36AC")]
public interface IStatesGroups:IBase,IEnumerable<StatesGroupMarshal>
{
    StringMarshal GetTypeI(out Errc ec);
    /// <summary>
    /// num is passed straight to the native call with no managed range check.
    /// </summary>
    int GetPriority(int num, out Errc ec);
    StringMarshal GetName(int num, out Errc ec);
    uint GetMaxCount(out Errc ec);
    StatesGroupsEnumeratorMarshal CreateEnumerator(out Errc ec);
    /// <summary>
    /// Reads the Guid attribute by reflection on every call. Guid.Empty is returned only if the
    /// attribute is missing, and a malformed value would make Guid.Parse throw.
    /// </summary>
    public static Guid Iid()
    {
        GuidAttribute attr=(GuidAttribute)Attribute.GetCustomAttribute(typeof(IStatesGroups), typeof(GuidAttribute));
        if(attr!=null)
        {
            return Guid.Parse(attr.Value);
        }
        return Guid.Empty;
    }
    /// <summary>
    /// Default implementation that makes foreach work. The error code from CreateEnumerator is
    /// dropped, so a failure is not raised here.
    /// </summary>
    IEnumerator<StatesGroupMarshal> IEnumerable<StatesGroupMarshal>.GetEnumerator()
    {
        Errc ec;
        return CreateEnumerator(out ec);
    }

    /// <summary>
    /// The unqualified GetEnumerator resolves to the generic version above, so both paths return
    /// the same enumerator object.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

[Guid("35DCFB91-9153-37FA-8718-87831C1E6E38")]
public interface IStatesGroupsEnumerator:IBase, IEnumerator<StatesGroupMarshal>
{
    void First(out Errc ec);
    void Next(out Errc ec);
    bool Eof(out Errc ec);
    StatesGroupMarshal Current(out Errc ec);
    /// <summary>
    /// Declared on the interface so the default MoveNext can read and write it. The class stores
    /// it, First clears it and Current sets it.
    /// </summary>
    bool _currentCalled {get ;set;}
    public static Guid Iid()
    {
        GuidAttribute attr=(GuidAttribute)Attribute.GetCustomAttribute(typeof(IStatesGroupsEnumerator), typeof(GuidAttribute));
        if(attr!=null)
        {
            return Guid.Parse(attr.Value);
        }
        return Guid.Empty;
    }
    /// <summary>
    /// Both Current properties discard the error code. They go through Current(out), which in
    /// StatesGroupsEnumeratorMarshal also sets _currentCalled.
    /// </summary>
    StatesGroupMarshal IEnumerator<StatesGroupMarshal>.Current
    {
        get
        {
            // The start value 0 has no effect, because the called method must assign its out
            // argument.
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
    /// Reset rewinds through First, which also clears _currentCalled, so the next MoveNext checks
    /// Eof at the start without calling Next. The error code is dropped.
    /// </summary>
    void IEnumerator.Reset()
    {
        Errc ec;
        First(out ec);
    }
    /// <summary>
    /// The enumerator advances on every call but the first, so the first call reports the item
    /// the native enumerator starts on. For groups a, b: the first call returns true without Next
    /// and Current gives a. The second call runs Next, returns true, and Current gives b. The third
    /// call runs Next, Eof holds, and it returns false. An empty set returns false on the first
    /// call. Later calls advance even if Current was not read. Errors from Next are overwritten by
    /// Eof, and neither error is raised.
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
/// Managed wrapper over the native groups collection. Its five delegates are bound once from the
/// vtable and reused for every call.
/// </summary>
public class StatesGroupsMarshal:BaseMarshal,IStatesGroups
{
    private StatesGroupsMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
    private StatesGroupsMethodsTable.GetTypeIDelegate _getTypeDelegate;
    private StatesGroupsMethodsTable.GetPriorityDelegate _getPriorityDelegate;
    private StatesGroupsMethodsTable.GetNameDelegate _getNameDelegate;
    private StatesGroupsMethodsTable.GetMaxCountDelegate _getMaxCountDelegate;
    public StatesGroupsMarshal(nint interopPtr, bool addRef=false) : base(interopPtr,addRef)
    {
        // Copies the function table out of native memory into a StatesGroupsVTable struct so each
        // slot can be read by name.
        StatesGroupsVTable vtable=Marshal.PtrToStructure<StatesGroupsVTable>(_interop.VTable);
        _createEnumeratorDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
        _getTypeDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsMethodsTable.GetTypeIDelegate>(vtable.GetTypeI);
        _getPriorityDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsMethodsTable.GetPriorityDelegate>(vtable.GetPriority);
        _getNameDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsMethodsTable.GetNameDelegate>(vtable.GetName);
        _getMaxCountDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsMethodsTable.GetMaxCountDelegate>(vtable.GetMaxCount);
    }

    /// <summary>
    /// Each call passes _interop.instance as the native receiver, followed by any extra arguments
    /// the method takes.
    /// </summary>
    public StatesGroupsEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate(_interop.instance, out ec);
    }
    /// <summary>
    /// Throwing overloads run the out form first and then give its code to Errc.ThrowError, so the
    /// value is returned only after that check.
    /// </summary>
    public StatesGroupsEnumeratorMarshal CreateEnumerator()
    {
        Errc ec;
        var value=CreateEnumerator(out ec);
        Errc.ThrowError(ec);
        return value;
    }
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
    /// Priority and name are looked up by group index here, unlike the group-level calls in
    /// StatesGroupMarshal, which take no index.
    /// </summary>
    public int GetPriority(int num, out Errc ec)
    {
        return _getPriorityDelegate(_interop.instance, num, out ec);
    }
    public int GetPriority(int num)
    {
        Errc ec;
        var value=GetPriority(num, out ec);
        Errc.ThrowError(ec);
        return value;
    }
    public StringMarshal GetName(int num, out Errc ec)
    {
        return _getNameDelegate(_interop.instance, num, out ec);
    }
    public StringMarshal GetName(int num)
    {
        Errc ec;
        var value=GetName(num, out ec);
        Errc.ThrowError(ec);
        return value;
    }
    /// <summary>
    /// The count comes back as uint straight from the native call.
    /// </summary>
    public uint GetMaxCount(out Errc ec)
    {
        return _getMaxCountDelegate(_interop.instance, out ec);
    }
    public uint GetMaxCount()
    {
        Errc ec;
        var value=GetMaxCount(out ec);
        Errc.ThrowError(ec);
        return value;
    }
}


/// <summary>
/// Enumerator over the groups collection that yields StatesGroupMarshal items. Its only managed
/// state is _currentCalled, which the interface's default MoveNext depends on.
/// </summary>
public class StatesGroupsEnumeratorMarshal:BaseMarshal,IStatesGroupsEnumerator
{
    private StatesGroupsEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    private StatesGroupsEnumeratorMethodsTable.NextDelegate _nextDelegate;
    private StatesGroupsEnumeratorMethodsTable.EofDelegate _eofDelegate;
    private StatesGroupsEnumeratorMethodsTable.CurrentDelegate _currentDelegate;
    public StatesGroupsEnumeratorMarshal(nint interopPtr, bool addRef=false) : base(interopPtr,addRef)
    {
        StatesGroupsEnumeratorVTable vtable=Marshal.PtrToStructure<StatesGroupsEnumeratorVTable>(_interop.VTable);
        _firstDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsEnumeratorMethodsTable.FirstDelegate>(vtable.First);
        _nextDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsEnumeratorMethodsTable.NextDelegate>(vtable.Next);
        _eofDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
        _currentDelegate=Marshal.GetDelegateForFunctionPointer<StatesGroupsEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
    }

    /// <summary>
    /// Auto property backing the interface member. It starts false, which the default MoveNext
    /// treats the same as the state just after First.
    /// </summary>
    public bool _currentCalled {get ;set;}

    public void First(out Errc ec)
    {
        // Cleared before the native call, so the next MoveNext reads the starting item instead of
        // advancing past it.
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
    public StatesGroupMarshal Current(out Errc ec)
    {
        // Set before the native call, so even a failed read counts and the next MoveNext will call
        // Next.
        _currentCalled=true;
        return _currentDelegate(_interop.instance, out ec);
    }
    public StatesGroupMarshal Current()
    {
        Errc ec;
        var value=Current(out ec);
        Errc.ThrowError(ec);
        return value;
    }
}

/// <summary>
/// Forwarding helpers for an Arg wrapping the collection. The index-taking methods pass num through
/// unchanged.
/// </summary>
public static class StatesGroupsMarshalArgExtensions
{
    public static StringMarshal GetTypeI(this Arg<StatesGroupsMarshal> arg)
    {
        return arg.marshalObject.GetTypeI();
    }
    public static StringMarshal GetTypeI(this Arg<StatesGroupsMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetTypeI(out ec);
    }
    public static int GetPriority(this Arg<StatesGroupsMarshal> arg, int num)
    {
        return arg.marshalObject.GetPriority(num);
    }
    public static int GetPriority(this Arg<StatesGroupsMarshal> arg, int num, out Errc ec)
    {
        return arg.marshalObject.GetPriority(num, out ec);
    }
    public static StringMarshal GetName(this Arg<StatesGroupsMarshal> arg, int num)
    {
        return arg.marshalObject.GetName(num);
    }
    public static StringMarshal GetName(this Arg<StatesGroupsMarshal> arg, int num, out Errc ec)
    {
        return arg.marshalObject.GetName(num, out ec);
    }
    public static uint GetMaxCount(this Arg<StatesGroupsMarshal> arg)
    {
        return arg.marshalObject.GetMaxCount();
    }
    public static uint GetMaxCount(this Arg<StatesGroupsMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetMaxCount(out ec);
    }
}

public class StatesGroupsMarshaler: System.Runtime.InteropServices.ICustomMarshaler
{
    /// <summary>
    /// Single shared marshaler; the cookie passed to GetInstance is ignored.
    /// </summary>
    private static System.Runtime.InteropServices.ICustomMarshaler marshaler=new StatesGroupsMarshaler();

    public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    /// <summary>
    /// Both cleanup hooks are empty, so the marshaler never releases pointers or wrappers.
    /// </summary>
    public void CleanUpManagedData(object managedObj){}

    public void CleanUpNativeData(nint pNativeData){}

    public int GetNativeDataSize()
    {
        // -1 reports no fixed native size, as only a pointer is passed.
        return -1;
    }

    /// <summary>
    /// Accepts an Arg or the wrapper itself. Other types fail the cast with InvalidCastException.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
        if(ManagedObj is Arg<StatesGroupsMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }
        StatesGroupsMarshal obj=(StatesGroupsMarshal)ManagedObj;
        return obj.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        // Builds a new wrapper for every pointer passed in, with addRef false.
        return new StatesGroupsMarshal(pNativeData, false);
    }
}

/// <summary>
/// Mirror of StatesGroupsMarshaler for the enumerator wrapper; only the types differ.
/// </summary>
public class StatesGroupsEnumeratorMarshaler: System.Runtime.InteropServices.ICustomMarshaler
{
    private static System.Runtime.InteropServices.ICustomMarshaler marshaler=new StatesGroupsEnumeratorMarshaler();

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
        if(ManagedObj is Arg<StatesGroupsEnumeratorMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }
        StatesGroupsEnumeratorMarshal obj=(StatesGroupsEnumeratorMarshal)ManagedObj;
        return obj.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        return new StatesGroupsEnumeratorMarshal(pNativeData, false);
    }
}
