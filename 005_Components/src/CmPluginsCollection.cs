/*
 * Wraps a native plugin collection and its enumerator so managed code can add plugins and walk
 * them with foreach. Each marshal class reads the native function table once in its constructor,
 * turns its entries into delegates, and later calls them with the stored instance pointer. Each
 * call has a form that returns an Errc through an out parameter and a form that passes that code
 * to Errc.ThrowError. The enumerator keeps a _currentCalled flag that First clears and Current and
 * MoveNext set, and MoveNext reads it to decide whether to advance. Two custom marshalers convert
 * these wrappers to and from raw pointers.
 */
using Drasazo;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Components
{
  [Guid("38FCCC69-0B1E-30D7-B59D-F3AD1BD2B7C1")]
  public interface ICmPluginsCollection : IBase, IEnumerable<CmPluginMarshal>
  {
    void AddCmPlugin(Arg<CmPluginMarshal> plugin, out Errc ec);

    CmPluginsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

    /// <summary>
    /// Reads the GuidAttribute on this interface at run time and parses its text, returning
    /// Guid.Empty if the attribute is absent; new hides the inherited Iid of the same name.
    /// </summary>
    public static new Guid Iid()
    {
      var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICmPluginsCollection), typeof(GuidAttribute));
      if (attr != null)
      {
        return Guid.Parse(attr.Value);
      }

      return Guid.Empty;
    }

    /// <summary>
    /// Lets foreach run on the collection by creating a native enumerator; the error code is
    /// dropped, so a failed creation is not reported here.
    /// </summary>
    IEnumerator<CmPluginMarshal> IEnumerable<CmPluginMarshal>.GetEnumerator()
    {
      return CreateEnumerator(out Errc ec);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  };

  public class CmPluginsCollectionMarshal : BaseMarshal, ICmPluginsCollection
  {
    Interop.CmPluginsCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
    Interop.CmPluginsCollectionMethodsTable.AddCmPluginDelegate _addCmPluginDelegate;

    /// <summary>
    /// The base constructor runs first and sets _interop, so the table can be read from
    /// _interop.VTable here; both delegates are bound once, not on every call.
    /// </summary>
    public CmPluginsCollectionMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
      var VTable = Marshal.PtrToStructure<Interop.CmPluginsCollectionVTable>(_interop.VTable);

      _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmPluginsCollectionMethodsTable.CreateEnumeratorDelegate>(VTable.CreateEnumerator);
      _addCmPluginDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmPluginsCollectionMethodsTable.AddCmPluginDelegate>(VTable.AddCmPlugin);
    }

    public CmPluginsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
      return _createEnumeratorDelegate(_interop.instance, out ec);
    }

    public CmPluginsCollectionEnumeratorMarshal CreateEnumerator()
    {
      Errc ec;  var result = CreateEnumerator(out ec); Errc.ThrowError(ec);
      return result;
    }

    public void AddCmPlugin(Arg<CmPluginMarshal> plugin, out Errc ec)
    {
      // Passes the marshal object wrapped in the Arg, along with this collection's instance
      // pointer, to the native add function.
      _addCmPluginDelegate(_interop.instance, plugin.marshalObject, out ec);
    }

    public void AddCmPlugin(Arg<CmPluginMarshal> plugin)
    {
      Errc ec;  AddCmPlugin(plugin, out ec); Errc.ThrowError(ec);
    }
  }

  /// <summary>
  /// Lets code holding an Arg of the collection call AddCmPlugin directly; both forms forward to
  /// the wrapped marshal object.
  /// </summary>
  public static class CmPluginsCollectionMarshalArgExtensions
  {
    public static void AddCmPlugin(this Arg<CmPluginsCollectionMarshal> arg, Arg<CmPluginMarshal> plugin)
    {
      arg.marshalObject.AddCmPlugin(plugin);
    }

    public static void AddCmPlugin(this Arg<CmPluginsCollectionMarshal> arg, Arg<CmPluginMarshal> plugin, out Errc ec)
    {
      arg.marshalObject.AddCmPlugin(plugin, out ec);
    }
  }

  /// <summary>
  /// Turns collection wrappers into raw pointers and back; GetInstance ignores the cookie and
  /// always hands out the one static instance.
  /// </summary>
  public class CmPluginsCollectionMarshaler : ICustomMarshaler
  {
    static ICustomMarshaler marshaler = new CmPluginsCollectionMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
      return marshaler;
    }

    /// <summary>
    /// Both clean-up methods are empty, so nothing is released or freed during marshaling.
    /// </summary>
    public void CleanUpManagedData(object managedObj)
    {
    }

    public void CleanUpNativeData(nint pNativeData)
    {
    }

    public int GetNativeDataSize()
    {
      return -1;
    }

    /// <summary>
    /// Accepts an Arg wrapping the collection or the collection itself; any other type fails the
    /// cast with InvalidCastException, and null throws NullReferenceException when InteropPtr is
    /// read.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
      if(ManagedObj is Arg<CmPluginsCollectionMarshal> argObj) return argObj.marshalObject.InteropPtr; 

      return ((CmPluginsCollectionMarshal)ManagedObj).InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
      // Builds a new wrapper for every pointer, with addRef left false.
      return new CmPluginsCollectionMarshal(pNativeData);
    }
  }

  [Guid("AC4473DE-A617-3B8E-B078-207896B9C946")]
  public interface ICmPluginsCollectionEnumerator : IBase, IEnumerator<CmPluginMarshal>
  {
    void First(out Errc ec);

    void Next(out Errc ec);

    bool Eof(out Errc ec);

    CmPluginMarshal Current(out Errc ec);
    // Used internally to indicate that Current or MoveNext was called since the last First
    // If not, it might be that Next was never called nor Reset, which is a needed condition
    // for MoveNext to work properly
    bool _currentCalled { get; set; }

    public static new Guid Iid()
    {
      var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICmPluginsCollectionEnumerator), typeof(GuidAttribute));
      if (attr != null)
      {
        return Guid.Parse(attr.Value);
      }

      return Guid.Empty;
    }

    CmPluginMarshal IEnumerator<CmPluginMarshal>.Current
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
    /// Reset goes through First, which clears _currentCalled, so the next MoveNext reads the first
    /// position without advancing.
    /// </summary>
    void IEnumerator.Reset()
    {
      First(out Errc ec);
    }

    /// <summary>
    /// Same protocol as the visual action enumerator: no advance on the first call after First,
    /// then one Next per call. With one plugin: MoveNext true, Current, MoveNext false.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
      // With no plugins, the flag is false, Next is skipped, Eof is true and MoveNext returns
      // false at once. A fresh enumerator from CreateEnumerator starts with the flag false and
      // First never called, so the first MoveNext checks Eof wherever the native side starts.
      if (_currentCalled)
        Next(out _);

      _currentCalled = true;
      // Errors from Next and Eof are discarded, so the loop goes on the returned bool alone.
      return !Eof(out Errc ec);
    }
  }

  public class CmPluginsCollectionEnumeratorMarshal : BaseMarshal, ICmPluginsCollectionEnumerator
  {
    Interop.CmPluginsCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    Interop.CmPluginsCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
    Interop.CmPluginsCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
    Interop.CmPluginsCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

    public CmPluginsCollectionEnumeratorMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
      var VTable = Marshal.PtrToStructure<Interop.CmPluginsCollectionEnumeratorVTable>(_interop.VTable);

      _firstDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmPluginsCollectionEnumeratorMethodsTable.FirstDelegate>(VTable.First);
      _nextDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmPluginsCollectionEnumeratorMethodsTable.NextDelegate>(VTable.Next);
      _eofDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmPluginsCollectionEnumeratorMethodsTable.EofDelegate>(VTable.Eof);
      _currentDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmPluginsCollectionEnumeratorMethodsTable.CurrentDelegate>(VTable.Current);
    }

    public bool _currentCalled { get; set; }

    public void First(out Errc ec)
    {
      _currentCalled = false;
      _firstDelegate(_interop.instance, out ec);
    }

    public void First()
    {
      Errc ec;  First(out ec); Errc.ThrowError(ec);
    }

    public void Next(out Errc ec)
    {
      _nextDelegate(_interop.instance, out ec);
    }

    public void Next()
    {
      Errc ec;  Next(out ec); Errc.ThrowError(ec);
    }

    public bool Eof(out Errc ec)
    {
      return _eofDelegate(_interop.instance, out ec);
    }

    public bool Eof()
    {
      Errc ec;  var result = Eof(out ec); Errc.ThrowError(ec);
      return result;
    }

    public CmPluginMarshal Current(out Errc ec)
    {
      // Because this sets the flag, reading Current before the first MoveNext makes that MoveNext
      // call Next, so it lands on the second plugin.
      _currentCalled = true;
      return _currentDelegate(_interop.instance, out ec);
    }

    public CmPluginMarshal Current()
    {
      Errc ec;  var result = Current(out ec); Errc.ThrowError(ec);
      return result;
    }
  }

  public class CmPluginsCollectionEnumeratorMarshaler : ICustomMarshaler
  {
    static ICustomMarshaler marshaler = new CmPluginsCollectionEnumeratorMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
      return marshaler;
    }

    public void CleanUpManagedData(object managedObj)
    {
    }

    public void CleanUpNativeData(nint pNativeData)
    {
    }

    public int GetNativeDataSize()
    {
      return -1;
    }

    public nint MarshalManagedToNative(object ManagedObj)
    {
      if (ManagedObj is Arg<CmPluginsCollectionEnumeratorMarshal> argObj) return argObj.marshalObject.InteropPtr;

      return ((CmPluginsCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
      return new CmPluginsCollectionEnumeratorMarshal(pNativeData);
    }
  }
}
