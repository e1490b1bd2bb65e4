/*
 * Exposes native state objects to managed code. IStates and StatesMarshal read and write a state
 * value for each state group and a data string, and StatesMarshaler converts pointers during
 * interop calls. IStatesGroup and IStatesGroupEnumerator adapt a native group and its First, Next,
 * Eof and Current cursor to IEnumerable and IEnumerator over StateInfoMarshal, so a group can be
 * used in foreach. Enumeration through these adapters discards every error code the native calls
 * return.
 */
using System.Collections;
using System.Runtime.InteropServices;
using Drasazo.Interop;
using static Drasazo.Interop.StatesMethodsTable;

namespace Drasazo;

/// <summary>
/// Interface for States.
/// </summary>
[Guid("94422B49-22D9-350E-B324-590B67340EB4")]
public interface IStates : IBase
{
	uint GetCount(out Errc ec);
	ushort GetState(uint stateGroup, out Errc ec);
	void SetState(uint stateGroup, ushort value, out Errc ec);
	StringMarshal GetData(out Errc ec);
	void SetData(string data, out Errc ec);

	public static Guid Iid()
	{
		var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IStates), typeof(GuidAttribute));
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
/// Marshal class for States.
/// </summary>
public class StatesMarshal : BaseMarshal, IStates
{
	/// <summary>
	/// Builds delegates for the five vtable entries once, after the base constructor has set
	/// _interop. addRef defaults to false.
	/// </summary>
	public StatesMarshal(nint interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		var vtable = Marshal.PtrToStructure<StatesVTable>(_interop.VTable);
		_getCountDelegate = Marshal.GetDelegateForFunctionPointer<GetCountDelegate>(vtable.GetCount);
		_getStateDelegate = Marshal.GetDelegateForFunctionPointer<GetStateDelegate>(vtable.GetState);
		_setStateDelegate = Marshal.GetDelegateForFunctionPointer<SetStateDelegate>(vtable.SetState);
		_getDataDelegate = Marshal.GetDelegateForFunctionPointer<GetDataDelegate>(vtable.GetData);
		_setDataDelegate = Marshal.GetDelegateForFunctionPointer<SetDataDelegate>(vtable.SetData);
	}

	public uint GetCount(out Errc ec) => _getCountDelegate(_interop.instance!, out ec);
	/// <summary>
	/// stateGroup is passed to native code unchanged, and nothing here checks it against GetCount.
	/// </summary>
	public ushort GetState(uint stateGroup, out Errc ec) => _getStateDelegate(_interop.instance!, stateGroup, out ec);
	public void SetState(uint stateGroup, ushort value, out Errc ec) => _setStateDelegate(_interop.instance!, stateGroup, value, out ec);
	public StringMarshal GetData(out Errc ec) => _getDataDelegate(_interop.instance!, out ec);
	public void SetData(string data, out Errc ec) => _setDataDelegate(_interop.instance!, data, out ec);

	public uint GetCount() { Errc ec; var value = GetCount(out ec); Errc.ThrowError(ec); return value; }
	public ushort GetState(uint stateGroup) { Errc ec; var value = GetState(stateGroup, out ec); Errc.ThrowError(ec); return value; }
	/// <summary>
	/// Setters without ec call the out-code form and hand its code to Errc.ThrowError. Getters do
	/// the same but return the value read before that call.
	/// </summary>
	public void SetState(uint stateGroup, ushort value) { Errc ec; SetState(stateGroup, value, out ec); Errc.ThrowError(ec); }
	public StringMarshal GetData() { Errc ec; var value = GetData(out ec); Errc.ThrowError(ec); return value; }
	public void SetData(string data) { Errc ec; SetData(data, out ec); Errc.ThrowError(ec); }

	/// <summary>
	/// Delegates for methods on the States virtual table.
	/// </summary>
	private Drasazo.Interop.StatesMethodsTable.GetCountDelegate _getCountDelegate;
	private Drasazo.Interop.StatesMethodsTable.GetStateDelegate _getStateDelegate;
	private Drasazo.Interop.StatesMethodsTable.SetStateDelegate _setStateDelegate;
	private Drasazo.Interop.StatesMethodsTable.GetDataDelegate _getDataDelegate;
	private Drasazo.Interop.StatesMethodsTable.SetDataDelegate _setDataDelegate;

}

/// <summary>
/// Forwards every States call from an Arg&lt;StatesMarshal&gt; to its marshalObject, in both the
/// throwing and the out-code form.
/// </summary>
public static class StatesMarshalArgExtensions
{
	public static uint GetCount(this Arg<StatesMarshal> arg) => arg.marshalObject.GetCount();
	public static uint GetCount(this Arg<StatesMarshal> arg, out Errc ec) => arg.marshalObject.GetCount(out ec);

	public static ushort GetState(this Arg<StatesMarshal> arg, uint stateGroup) => arg.marshalObject.GetState(stateGroup);
	public static ushort GetState(this Arg<StatesMarshal> arg, uint stateGroup, out Errc ec) => arg.marshalObject.GetState(stateGroup, out ec);

	public static void SetState(this Arg<StatesMarshal> arg, uint stateGroup, ushort value) => arg.marshalObject.SetState(stateGroup, value);
	public static void SetState(this Arg<StatesMarshal> arg, uint stateGroup, ushort value, out Errc ec) => arg.marshalObject.SetState(stateGroup, value, out ec);

	public static StringMarshal GetData(this Arg<StatesMarshal> arg) => arg.marshalObject.GetData();
	public static StringMarshal GetData(this Arg<StatesMarshal> arg, out Errc ec) => arg.marshalObject.GetData(out ec);

	public static void SetData(this Arg<StatesMarshal> arg, string data) => arg.marshalObject.SetData(data);
	public static void SetData(this Arg<StatesMarshal> arg, string data, out Errc ec) => arg.marshalObject.SetData(data, out ec);
}

/// <summary>
/// A custom marshaler for handling conversion between States and StatesMarshal.
/// </summary>
public class StatesMarshaler : ICustomMarshaler
{
	private static ICustomMarshaler marshaler = new StatesMarshaler();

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
	/// Accepts an Arg wrapper or a StatesMarshal. Any other type fails the cast, and null fails
	/// when InteropPtr is read.
	/// </summary>
	public nint MarshalManagedToNative(object managedObj)
	{
		if(managedObj is Arg<StatesMarshal> argStatesMarshal)
		{
			return argStatesMarshal.marshalObject.InteropPtr;
		}

		return ((StatesMarshal)managedObj).InteropPtr;
	}

	/// <summary>
	/// Wraps each native pointer in a new StatesMarshal with addRef left false, while the single
	/// instance from GetInstance serves every call regardless of cookie.
	/// </summary>
	public object MarshalNativeToManaged(nint pNativeData)
	{
		return new StatesMarshal(pNativeData);
	}
}

[Guid("A339093E-2DD2-3199-A77F-6A2D1356BD07")]
public interface IStatesGroup : IBase, IEnumerable<StateInfoMarshal>
{
	uint GetNumber(out Errc ec);
	StringMarshal GetTypeI(out Errc ec);
	int GetPriority(out Errc ec);
	StringMarshal GetName(out Errc ec);
	StatesGroupEnumeratorMarshal CreateEnumerator(out Errc ec);

	public static Guid Iid()
	{
		var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IStatesGroup), typeof(GuidAttribute));
		if(attr != null)
		{
			return Guid.Parse(attr.Value);
		}
		else
		{
			return Guid.Empty;
		}
	}

	/// <summary>
	/// foreach goes through here. CreateEnumerator is called and its error code dropped, so a
	/// failing native call shows up only through whatever enumerator comes back.
	/// </summary>
	IEnumerator<StateInfoMarshal> IEnumerable<StateInfoMarshal>.GetEnumerator()
	{
		Errc ec;
		return CreateEnumerator(out ec);
	}

	/// <summary>
	/// The non-generic form calls the generic GetEnumerator, so both take the same path.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

[Guid("3757E562-43A9-3F30-A484-7DBFDE0088ED")]
public interface IStatesGroupEnumerator : IBase, IEnumerator<StateInfoMarshal>
{
	void First(out Errc ec);
	void Next(out Errc ec);
	bool Eof(out Errc ec);
	/// <summary>
	/// The new modifier is needed because this method shares its name with the Current property
	/// inherited from IEnumerator.
	/// </summary>
	new StateInfoMarshal Current(out Errc ec);

	public static Guid Iid()
	{
		var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IStatesGroupEnumerator), typeof(GuidAttribute));
		if(attr != null)
		{
			return Guid.Parse(attr.Value);
		}
		else
		{
			return Guid.Empty;
		}
	}

	/// <summary>
	/// Both Current properties call the native Current every time they are read and ignore its
	/// error code.
	/// </summary>
	StateInfoMarshal IEnumerator<StateInfoMarshal>.Current
	{
		get
		{
			Errc ec;
			return Current(out ec);
		}
	}

	object IEnumerator.Current
	{
		get
		{
			Errc ec;
			return Current(out ec);
		}
	}

	/// <summary>
	/// Reset rewinds the native cursor with First and ignores the error code.
	/// </summary>
	void IEnumerator.Reset()
	{
		Errc ec;
		First(out ec);
	}

	/// <summary>
	/// The first MoveNext does not advance, so the cursor's starting position serves as the first
	/// item; later calls advance with Next and then test Eof. With two items: call one skips Next
	/// and returns true while Eof is false, call two runs Next and returns true, and call three
	/// runs Next and returns false once Eof reports the end.
	/// </summary>
	bool IEnumerator.MoveNext()
	{
		Errc ec;
		if(_currentCalled)
			Next(out ec);
		_currentCalled = true;
		return !Eof(out ec);
	}

	/// <summary>
	/// This is an abstract interface property, so each implementing class supplies the storage for
	/// the flag that MoveNext sets.
	/// </summary>
	bool _currentCalled { get; set; }
}
