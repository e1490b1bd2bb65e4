/*
 * Exposes a native object that describes one state to managed code through read-only getters.
 * IStateInfo declares the getters, StateInfoMarshal binds each one to a function pointer from the
 * native virtual table, and StateInfoMarshaler wraps incoming native pointers and unwraps outgoing
 * ones. Every getter has an out-Errc form and a form that passes the code to Errc.ThrowError
 * before returning the value. StateInfoMarshalArgExtensions forwards both forms from an Arg
 * wrapper.
 */
using System.Runtime.InteropServices;
using Drasazo.Interop;
using static Drasazo.Interop.StateInfoMethodsTable;

namespace Drasazo;

/// <summary>
/// Interface for StateInfo.
/// </summary>
[Guid("05D7EBAA-144B-33F8-A8C6-7B93EE942EF8")]
public interface IStateInfo : IBase
{
	StringMarshal GetTypeI(out Errc ec);
	ushort GetNumber(out Errc ec);
	StringMarshal GetImage(out Errc ec);
	StringMarshal GetDescription(out Errc ec);
	int GetPriority(out Errc ec);
	uint GetFillColor(out Errc ec);
	uint GetFontColor(out Errc ec);
	bool IsImportant(out Errc ec);

	/// <summary>
	/// Returns the interface Guid parsed from its Guid attribute, which is read by reflection each
	/// time this is called.
	/// </summary>
	public static Guid Iid()
	{
		var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IStateInfo), typeof(GuidAttribute));
		if(attr != null)
		{
			return Guid.Parse(attr.Value);
		}
		else
		{
			return Guid.Empty;
		}
	}
}

/// <summary>
/// Marshal class for StateInfo.
/// </summary>
public class StateInfoMarshal : BaseMarshal, IStateInfo
{
	/// <summary>
	/// The base constructor runs first with addRef, default false, and must leave _interop set,
	/// because the vtable is read from it immediately.
	/// </summary>
	public StateInfoMarshal(nint interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		// The whole StateInfoVTable is copied from native memory once, and each entry becomes a
		// delegate. The delegate for GetTypeI is stored in _getTypeDelegate.
		var vtable = Marshal.PtrToStructure<StateInfoVTable>(_interop.VTable);
		_getTypeDelegate = Marshal.GetDelegateForFunctionPointer<GetTypeIDelegate>(vtable.GetTypeI);
		_getNumberDelegate = Marshal.GetDelegateForFunctionPointer<GetNumberDelegate>(vtable.GetNumber);
		_getImageDelegate = Marshal.GetDelegateForFunctionPointer<GetImageDelegate>(vtable.GetImage);
		_getDescriptionDelegate = Marshal.GetDelegateForFunctionPointer<GetDescriptionDelegate>(vtable.GetDescription);
		_getPriorityDelegate = Marshal.GetDelegateForFunctionPointer<GetPriorityDelegate>(vtable.GetPriority);
		_getFillColorDelegate = Marshal.GetDelegateForFunctionPointer<GetFillColorDelegate>(vtable.GetFillColor);
		_getFontColorDelegate = Marshal.GetDelegateForFunctionPointer<GetFontColorDelegate>(vtable.GetFontColor);
		_isImportantDelegate = Marshal.GetDelegateForFunctionPointer<IsImportantDelegate>(vtable.IsImportant);
	}

	/// <summary>
	/// The out-code getters return whatever the native function returns together with its code, so
	/// a value is handed back even when ec reports a failure.
	/// </summary>
	public StringMarshal GetTypeI(out Errc ec) => _getTypeDelegate(_interop.instance!, out ec);
	public ushort GetNumber(out Errc ec) => _getNumberDelegate(_interop.instance!, out ec);
	/// <summary>
	/// String results come back as StringMarshal rather than string, which leaves any conversion to
	/// the caller.
	/// </summary>
	public StringMarshal GetImage(out Errc ec) => _getImageDelegate(_interop.instance!, out ec);
	public StringMarshal GetDescription(out Errc ec) => _getDescriptionDelegate(_interop.instance!, out ec);
	public int GetPriority(out Errc ec) => _getPriorityDelegate(_interop.instance!, out ec);
	/// <summary>
	/// Both colours are returned as the raw uint from native code, with no unpacking into
	/// components here.
	/// </summary>
	public uint GetFillColor(out Errc ec) => _getFillColorDelegate(_interop.instance!, out ec);
	public uint GetFontColor(out Errc ec) => _getFontColorDelegate(_interop.instance!, out ec);
	public bool IsImportant(out Errc ec) => _isImportantDelegate(_interop.instance!, out ec);

	/// <summary>
	/// The value is captured before Errc.ThrowError runs and is returned only after that call comes
	/// back, so an exception from it discards the value.
	/// </summary>
	public StringMarshal GetTypeI() { Errc ec; var value = GetTypeI(out ec); Errc.ThrowError(ec); return value; }
	public ushort GetNumber() { Errc ec; var value = GetNumber(out ec); Errc.ThrowError(ec); return value; }
	public StringMarshal GetImage() { Errc ec; var value = GetImage(out ec); Errc.ThrowError(ec); return value; }
	public StringMarshal GetDescription() { Errc ec; var value = GetDescription(out ec); Errc.ThrowError(ec); return value; }
	public int GetPriority() { Errc ec; var value = GetPriority(out ec); Errc.ThrowError(ec); return value; }
	public uint GetFillColor() { Errc ec; var value = GetFillColor(out ec); Errc.ThrowError(ec); return value; }
	public uint GetFontColor() { Errc ec; var value = GetFontColor(out ec); Errc.ThrowError(ec); return value; }
	public bool IsImportant() { Errc ec; var value = IsImportant(out ec); Errc.ThrowError(ec); return value; }

	/// <summary>
	/// Delegates for methods on the StateInfo virtual table.
	/// </summary>
	private Drasazo.Interop.StateInfoMethodsTable.GetTypeIDelegate _getTypeDelegate;
	private Drasazo.Interop.StateInfoMethodsTable.GetNumberDelegate _getNumberDelegate;
	private Drasazo.Interop.StateInfoMethodsTable.GetImageDelegate _getImageDelegate;
	private Drasazo.Interop.StateInfoMethodsTable.GetDescriptionDelegate _getDescriptionDelegate;
	private Drasazo.Interop.StateInfoMethodsTable.GetPriorityDelegate _getPriorityDelegate;
	private Drasazo.Interop.StateInfoMethodsTable.GetFillColorDelegate _getFillColorDelegate;
	private Drasazo.Interop.StateInfoMethodsTable.GetFontColorDelegate _getFontColorDelegate;
	private Drasazo.Interop.StateInfoMethodsTable.IsImportantDelegate _isImportantDelegate;

}

/// <summary>
/// Forwards each getter from an Arg&lt;StateInfoMarshal&gt; to its marshalObject, keeping both the
/// throwing and the out-code forms.
/// </summary>
public static class StateInfoMarshalArgExtensions
{
	public static StringMarshal GetTypeI(this Arg<StateInfoMarshal> arg) => arg.marshalObject.GetTypeI();
	public static StringMarshal GetTypeI(this Arg<StateInfoMarshal> arg, out Errc ec) => arg.marshalObject.GetTypeI(out ec);

	public static ushort GetNumber(this Arg<StateInfoMarshal> arg) => arg.marshalObject.GetNumber();
	public static ushort GetNumber(this Arg<StateInfoMarshal> arg, out Errc ec) => arg.marshalObject.GetNumber(out ec);

	public static StringMarshal GetImage(this Arg<StateInfoMarshal> arg) => arg.marshalObject.GetImage();
	public static StringMarshal GetImage(this Arg<StateInfoMarshal> arg, out Errc ec) => arg.marshalObject.GetImage(out ec);

	public static StringMarshal GetDescription(this Arg<StateInfoMarshal> arg) => arg.marshalObject.GetDescription();
	public static StringMarshal GetDescription(this Arg<StateInfoMarshal> arg, out Errc ec) => arg.marshalObject.GetDescription(out ec);

	public static int GetPriority(this Arg<StateInfoMarshal> arg) => arg.marshalObject.GetPriority();
	public static int GetPriority(this Arg<StateInfoMarshal> arg, out Errc ec) => arg.marshalObject.GetPriority(out ec);

	public static uint GetFillColor(this Arg<StateInfoMarshal> arg) => arg.marshalObject.GetFillColor();
	public static uint GetFillColor(this Arg<StateInfoMarshal> arg, out Errc ec) => arg.marshalObject.GetFillColor(out ec);

	public static uint GetFontColor(this Arg<StateInfoMarshal> arg) => arg.marshalObject.GetFontColor();
	public static uint GetFontColor(this Arg<StateInfoMarshal> arg, out Errc ec) => arg.marshalObject.GetFontColor(out ec);

	public static bool IsImportant(this Arg<StateInfoMarshal> arg) => arg.marshalObject.IsImportant();
	public static bool IsImportant(this Arg<StateInfoMarshal> arg, out Errc ec) => arg.marshalObject.IsImportant(out ec);
}

/// <summary>
/// A custom marshaler for handling conversion between StateInfo and StateInfoMarshal.
/// </summary>
public class StateInfoMarshaler : ICustomMarshaler
{
	/// <summary>
	/// One shared marshaler is created at type initialisation and handed out for every request,
	/// whatever the cookie.
	/// </summary>
	private static ICustomMarshaler marshaler = new StateInfoMarshaler();

	public static ICustomMarshaler GetInstance(string cookie)
	{
		return marshaler;
	}

	/// <summary>
	/// Clean-up is empty in both directions, so this marshaler releases neither the wrapper nor the
	/// native pointer.
	/// </summary>
	public void CleanUpManagedData(object managedObj)
	{
	}

	public void CleanUpNativeData(nint pNativeData)
	{
	}

	/// <summary>
	/// Returning -1 tells the runtime that no fixed native size applies.
	/// </summary>
	public int GetNativeDataSize()
	{
		return -1;
	}

	public nint MarshalManagedToNative(object managedObj)
	{
		// Arg wrappers are unwrapped first. Other objects are cast to StateInfoMarshal, which
		// throws for a different type, and null fails when InteropPtr is read.
		if(managedObj is Arg<StateInfoMarshal> argStateInfoMarshal)
		{
			return argStateInfoMarshal.marshalObject.InteropPtr;
		}

		return ((StateInfoMarshal)managedObj).InteropPtr;
	}

	public object MarshalNativeToManaged(nint pNativeData)
	{
		// A fresh wrapper is made for each native pointer, with addRef left at its default of
		// false.
		return new StateInfoMarshal(pNativeData);
	}
}
