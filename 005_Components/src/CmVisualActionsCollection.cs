/*
 * Wraps a native collection of visual actions and its enumerator so managed code can walk the
 * actions with foreach. Unlike the plugin collection, this one offers only CreateEnumerator and no
 * add method. Each marshal class binds delegates from the native function table in its constructor
 * and calls them with the stored instance pointer. The enumerator maps First, Next, Eof and
 * Current onto IEnumerator, with a _currentCalled flag deciding whether MoveNext advances, and
 * custom marshalers convert the wrappers to and from raw pointers.
 */
using Drasazo;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Components
{
  [Guid("A10A8442-7EBC-3F2D-ABD5-D91483774226")]
  public interface ICmVisualActionsCollection : IBase, IEnumerable<CmVisualActionMarshal>
  {
    CmVisualActionsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

    /// <summary>
    /// Returns the parsed GuidAttribute of this interface, or Guid.Empty when the attribute is
    /// missing.
    /// </summary>
    public static new Guid Iid()
    {
      var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICmVisualActionsCollection), typeof(GuidAttribute));
      if (attr != null)
      {
        return Guid.Parse(attr.Value);
      }

      return Guid.Empty;
    }

    /// <summary>
    /// The out error code from CreateEnumerator is dropped, so foreach gets whatever enumerator the
    /// native call returned.
    /// </summary>
    IEnumerator<CmVisualActionMarshal> IEnumerable<CmVisualActionMarshal>.GetEnumerator()
    {
      return CreateEnumerator(out Errc ec);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  };

  public class CmVisualActionsCollectionMarshal : BaseMarshal, ICmVisualActionsCollection
  {
    Interop.CmVisualActionsCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

    /// <summary>
    /// The function table is read from _interop.VTable, which the base constructor has set by the
    /// time this body runs.
    /// </summary>
    public CmVisualActionsCollectionMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
      var VTable = Marshal.PtrToStructure<Interop.CmVisualActionsCollectionVTable>(_interop.VTable);

      _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionsCollectionMethodsTable.CreateEnumeratorDelegate>(VTable.CreateEnumerator);
    }

    public CmVisualActionsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
      return _createEnumeratorDelegate(_interop.instance, out ec);
    }

    /// <summary>
    /// Hands the error code to Errc.ThrowError before returning the enumerator.
    /// </summary>
    public CmVisualActionsCollectionEnumeratorMarshal CreateEnumerator()
    {
      Errc ec;  var result = CreateEnumerator(out ec); Errc.ThrowError(ec);
      return result;
    }
  }

  /// <summary>
  /// GetInstance ignores its cookie and returns the one static marshaler; the clean-up methods
  /// release nothing.
  /// </summary>
  public class CmVisualActionsCollectionMarshaler : ICustomMarshaler
  {
    static ICustomMarshaler marshaler = new CmVisualActionsCollectionMarshaler();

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

    /// <summary>
    /// Accepts an Arg of the collection or the collection itself; other types throw
    /// InvalidCastException at the cast.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
      if(ManagedObj is Arg<CmVisualActionsCollectionMarshal> argObj) return argObj.marshalObject.InteropPtr; 

      return ((CmVisualActionsCollectionMarshal)ManagedObj).InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
      return new CmVisualActionsCollectionMarshal(pNativeData);
    }
  }

  [Guid("AA875978-B892-3D89-AF77-A7B6812EEC62")]
  public interface ICmVisualActionsCollectionEnumerator : IBase, IEnumerator<CmVisualActionMarshal>
  {
    void First(out Errc ec);

    void Next(out Errc ec);

    bool Eof(out Errc ec);

    CmVisualActionMarshal Current(out Errc ec);
    // Used internally to indicate that Current was called within the last iteration
    // If not, it might be that Next was never called nor Reset, which is a needed condition
    // for MoveNext to work properly
    bool _currentCalled { get; set; }

    public static new Guid Iid()
    {
      var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICmVisualActionsCollectionEnumerator), typeof(GuidAttribute));
      if (attr != null)
      {
        return Guid.Parse(attr.Value);
      }

      return Guid.Empty;
    }

    CmVisualActionMarshal IEnumerator<CmVisualActionMarshal>.Current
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
    /// First clears _currentCalled, so after Reset the next MoveNext checks Eof at the first item
    /// without calling Next.
    /// </summary>
    void IEnumerator.Reset()
    {
      First(out Errc ec);
    }

    /// <summary>
    /// The first MoveNext only checks Eof at the current position. After that first call, each
    /// MoveNext calls Next first. With two items: MoveNext true, Current gives item 0, MoveNext
    /// (Next) true, Current gives item 1, MoveNext (Next) false.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
      // Nothing clears the flag after Next, and MoveNext sets it itself. So every later MoveNext
      // advances, even if Current is never read.
      if (_currentCalled)
        Next(out _);

      // With an empty collection, the first MoveNext skips Next, finds Eof true and returns false.
      // A new enumerator starts with the flag false and First never called, so that first check
      // uses the native starting position.
      _currentCalled = true;
      // Errors from Next and Eof are thrown away, so only the bool steers the loop.
      return !Eof(out Errc ec);
    }
  }

  public class CmVisualActionsCollectionEnumeratorMarshal : BaseMarshal, ICmVisualActionsCollectionEnumerator
  {
    Interop.CmVisualActionsCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
    Interop.CmVisualActionsCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
    Interop.CmVisualActionsCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
    Interop.CmVisualActionsCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

    public CmVisualActionsCollectionEnumeratorMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
      var VTable = Marshal.PtrToStructure<Interop.CmVisualActionsCollectionEnumeratorVTable>(_interop.VTable);

      _firstDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionsCollectionEnumeratorMethodsTable.FirstDelegate>(VTable.First);
      _nextDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionsCollectionEnumeratorMethodsTable.NextDelegate>(VTable.Next);
      _eofDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionsCollectionEnumeratorMethodsTable.EofDelegate>(VTable.Eof);
      _currentDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionsCollectionEnumeratorMethodsTable.CurrentDelegate>(VTable.Current);
    }

    public bool _currentCalled { get; set; }

    public void First(out Errc ec)
    {
      // Cleared before the native First runs, so the next MoveNext stays on the first item.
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

    public CmVisualActionMarshal Current(out Errc ec)
    {
      // Because this sets the flag, reading Current before the first MoveNext makes that MoveNext
      // call Next. With two items, that MoveNext then returns true on item 1, and the next one
      // returns false.
      _currentCalled = true;
      return _currentDelegate(_interop.instance, out ec);
    }

    public CmVisualActionMarshal Current()
    {
      Errc ec;  var result = Current(out ec); Errc.ThrowError(ec);
      return result;
    }
  }

  /// <summary>
  /// Does the same pointer conversion as the collection marshaler, but for enumerator wrappers.
  /// </summary>
  public class CmVisualActionsCollectionEnumeratorMarshaler : ICustomMarshaler
  {
    static ICustomMarshaler marshaler = new CmVisualActionsCollectionEnumeratorMarshaler();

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
      if (ManagedObj is Arg<CmVisualActionsCollectionEnumeratorMarshal> argObj) return argObj.marshalObject.InteropPtr;

      return ((CmVisualActionsCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
      // A new wrapper is made for every pointer, with addRef left false.
      return new CmVisualActionsCollectionEnumeratorMarshal(pNativeData);
    }
  }
}
