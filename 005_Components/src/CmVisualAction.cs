/*
 * Wraps a native visual action so managed code can read its name, icon path, command number and
 * shortcut keys. The constructor reads the native function table once and binds one delegate per
 * entry, and each getter then calls its delegate with the stored instance pointer. Every getter
 * has an out-Errc form and a form that passes the code to Errc.ThrowError, and an extension class
 * repeats both forms for Arg wrappers. A custom marshaler converts wrappers to and from raw
 * pointers.
 */
using Drasazo;

using System;
using System.Runtime.InteropServices;

namespace Components
{
  public class CmVisualActionMarshal : BaseMarshal, ICmVisualAction
  {
    Interop.CmVisualActionMethodsTable.NameDelegate _nameDelegate;
    Interop.CmVisualActionMethodsTable.IconPathDelegate _iconPathDelegate;
    Interop.CmVisualActionMethodsTable.CommandDelegate _commandDelegate;
    Interop.CmVisualActionMethodsTable.ShortcutsDelegate _shortcutsDelegate;

    /// <summary>
    /// _interop is set by the base constructor, which runs before this body, so the table can be
    /// read from _interop.VTable here.
    /// </summary>
    public CmVisualActionMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
      var VTable = Marshal.PtrToStructure<Interop.CmVisualActionVTable>(_interop.VTable);

      _nameDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionMethodsTable.NameDelegate>(VTable.Name);
      _iconPathDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionMethodsTable.IconPathDelegate>(VTable.IconPath);
      _commandDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionMethodsTable.CommandDelegate>(VTable.Command);
      _shortcutsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CmVisualActionMethodsTable.ShortcutsDelegate>(VTable.Shortcuts);
    }
    
    public StringMarshal Name(out Errc ec)
    {
      return _nameDelegate(_interop.instance, out ec);
    }

    public StringMarshal Name()
    {
      Errc ec;  var result = Name(out ec); Errc.ThrowError(ec);
      return result;
    }

    public StringMarshal IconPath(out Errc ec)
    {
      return _iconPathDelegate(_interop.instance, out ec);
    }

    public StringMarshal IconPath()
    {
      Errc ec;  var result = IconPath(out ec); Errc.ThrowError(ec);
      return result;
    }

    /// <summary>
    /// Returns the native command value as it comes; no range is checked here.
    /// </summary>
    public int Command(out Errc ec)
    {
      return _commandDelegate(_interop.instance, out ec);
    }

    public int Command()
    {
      Errc ec;  var result = Command(out ec); Errc.ThrowError(ec);
      return result;
    }

    public HotKeys Shortcuts(out Errc ec)
    {
      return _shortcutsDelegate(_interop.instance, out ec);
    }

    public HotKeys Shortcuts()
    {
      Errc ec;  var result = Shortcuts(out ec); Errc.ThrowError(ec);
      return result;
    }
  }

  /// <summary>
  /// Each extension forwards to the marshal object inside the Arg, so callers need not unwrap it.
  /// </summary>
  public static class CmVisualActionMarshalArgExtensions
  {
    public static StringMarshal Name(this Arg<CmVisualActionMarshal> arg)
    {
      return arg.marshalObject.Name();
    }

    public static StringMarshal Name(this Arg<CmVisualActionMarshal> arg, out Errc ec)
    {
      return arg.marshalObject.Name(out ec);
    }

    public static StringMarshal IconPath(this Arg<CmVisualActionMarshal> arg)
    {
      return arg.marshalObject.IconPath();
    }

    public static StringMarshal IconPath(this Arg<CmVisualActionMarshal> arg, out Errc ec)
    {
      return arg.marshalObject.IconPath(out ec);
    }

    public static int Command(this Arg<CmVisualActionMarshal> arg)
    {
      return arg.marshalObject.Command();
    }

    public static int Command(this Arg<CmVisualActionMarshal> arg, out Errc ec)
    {
      return arg.marshalObject.Command(out ec);
    }

    public static HotKeys Shortcuts(this Arg<CmVisualActionMarshal> arg)
    {
      return arg.marshalObject.Shortcuts();
    }

    public static HotKeys Shortcuts(this Arg<CmVisualActionMarshal> arg, out Errc ec)
    {
      return arg.marshalObject.Shortcuts(out ec);
    }
  }

  public class CmVisualActionMarshaler : ICustomMarshaler
  {
    static ICustomMarshaler marshaler = new CmVisualActionMarshaler();

    /// <summary>
    /// The cookie is ignored; all callers share one static marshaler.
    /// </summary>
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
    /// An Arg of the action or the action itself is accepted; other types fail the cast with
    /// InvalidCastException.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
      if(ManagedObj is Arg<CmVisualActionMarshal> argObj) return argObj.marshalObject.InteropPtr; 

      return ((CmVisualActionMarshal)ManagedObj).InteropPtr;
    }

    /// <summary>
    /// Each call makes a new wrapper with addRef left false, and the empty clean-up methods release
    /// nothing.
    /// </summary>
    public object MarshalNativeToManaged(nint pNativeData)
    {
      return new CmVisualActionMarshal(pNativeData);
    }
  }
}
