/*
 * Wraps a native plugin-visual object behind ICmwPluginVisual by reading its function table once
 * and calling through it. The constructor runs base(interopPtr, addRef) first so that _interop is
 * ready, then reads the vtable struct at _interop.VTable and turns each slot into a managed
 * delegate kept in a field. Every later method invokes its delegate with _interop.instance as the
 * first argument. Each operation comes in two forms: one returns the native error code through an
 * out Errc, and the other passes that code to Errc.ThrowError. Extension methods offer the same
 * calls on Arg<CmwPluginVisualMarshal>, and CmwPluginVisualMarshaler converts between wrappers and
 * raw pointers for interop signatures.
 */
using System.Runtime.InteropServices;
using Drasazo;

namespace Components;

#region CmwPluginVisualMarshal
public class CmwPluginVisualMarshal : BaseMarshal, ICmwPluginVisual
{
	/// <summary>
	/// One cached delegate per vtable slot. Each is assigned only in the constructor and never
	/// reassigned, so a call does not repeat the pointer-to-delegate conversion.
	/// </summary>
	private Interop.CmwPluginVisualMethodsTable.GetRevisionDelegate _getRevisionDelegate;
	private Interop.CmwPluginVisualMethodsTable.GetVersionDelegate _getVersionDelegate;
	private Interop.CmwPluginVisualMethodsTable.OnExitVisualDelegate _onExitVisualDelegate;
	private Interop.CmwPluginVisualMethodsTable.OnApplyDelegate _onApplyDelegate;
	private Interop.CmwPluginVisualMethodsTable.OnDiscardDelegate _onDiscardDelegate;
	private Interop.CmwPluginVisualMethodsTable.OnMsgDelegate _onMsgDelegate;
	private Interop.CmwPluginVisualMethodsTable.OnQueryDataChangedDelegate _onQueryDataChangedDelegate;
	private Interop.CmwPluginVisualMethodsTable.OnVerificationDelegate _onVerificationDelegate;
	private Interop.CmwPluginVisualMethodsTable.OnSerializeDelegate _onSerializeDelegate;
	private Interop.CmwPluginVisualMethodsTable.OnDeserializeDelegate _onDeserializeDelegate;
	public CmwPluginVisualMarshal(IntPtr interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		// PtrToStructure copies the table into a managed struct, so the slots are read once here,
		// and later changes to that native memory are not seen by this wrapper.
		var interop = System.Runtime.InteropServices.Marshal.PtrToStructure<Interop.CmwPluginVisualVTable>(_interop.VTable);
		// The delegate type's signature must match the native function in the slot, since
		// GetDelegateForFunctionPointer cannot check it; a mismatch breaks arguments or results at
		// call time.
		_getRevisionDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.GetRevisionDelegate>(interop.GetRevision);
		_getVersionDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.GetVersionDelegate>(interop.GetVersion);
		_onExitVisualDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.OnExitVisualDelegate>(interop.OnExitVisual);
		_onApplyDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.OnApplyDelegate>(interop.OnApply);
		_onDiscardDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.OnDiscardDelegate>(interop.OnDiscard);
		_onMsgDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.OnMsgDelegate>(interop.OnMsg);
		_onQueryDataChangedDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.OnQueryDataChangedDelegate>(interop.OnQueryDataChanged);
		_onVerificationDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.OnVerificationDelegate>(interop.OnVerification);
		_onSerializeDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.OnSerializeDelegate>(interop.OnSerialize);
		_onDeserializeDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.CmwPluginVisualMethodsTable.OnDeserializeDelegate>(interop.OnDeserialize);
	}
	/// <summary>
	/// Error-code form: it does not inspect ec, and it returns whatever the native function
	/// produced even when ec reports a failure.
	/// </summary>
	public uint GetRevision(out Errc ec)
	{
		var returnAsIntPtr = _getRevisionDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	/// <summary>
	/// Throwing form: it calls the out-Errc overload and then passes ec to Errc.ThrowError before
	/// returning. Every overload below without an out Errc follows this same pattern.
	/// </summary>
	public uint GetRevision()
	{
		var returnAsIntPtr = GetRevision(out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}

	/// <summary>
	/// Returns the delegate's result as a StringMarshal wrapper, not as a System.String.
	/// </summary>
	public StringMarshal GetVersion(out Errc ec)
	{
		var returnAsIntPtr = _getVersionDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public StringMarshal GetVersion()
	{
		var returnAsIntPtr = GetVersion(out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}

	public void OnExitVisual(out Errc ec)
	{
		_onExitVisualDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
	}
	
	public void OnExitVisual()
	{
		OnExitVisual(out var ec);
		Errc.ThrowError(ec);
	}

	public void OnApply(out Errc ec)
	{
		_onApplyDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
	}
	
	public void OnApply()
	{
		OnApply(out var ec);
		Errc.ThrowError(ec);
	}

	public void OnDiscard(out Errc ec)
	{
		_onDiscardDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
	}
	
	public void OnDiscard()
	{
		OnDiscard(out var ec);
		Errc.ThrowError(ec);
	}


	/// <summary>
	/// Passes msg.marshalObject, the wrapped message, rather than the Arg itself, so the delegate's
	/// signature decides how it reaches native code.
	/// </summary>
	public void OnMsg
	(
		Arg<MsgMarshal> msg,
		out Errc ec
	)
	{
		_onMsgDelegate.Invoke
		(
			_interop.instance,
			msg.marshalObject,
			out ec
		);
	}

	public void OnMsg(Arg<MsgMarshal> msg)
	{
		OnMsg(msg, out var ec);
		Errc.ThrowError(ec);
	}

	/// <summary>
	/// The native bool is returned unchanged; in this overload a failure shows only in ec.
	/// </summary>
	public bool OnQueryDataChanged(out Errc ec)
	{
		var returnAsIntPtr = _onQueryDataChangedDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public bool OnQueryDataChanged()
	{
		var returnAsIntPtr = OnQueryDataChanged(out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}

	public bool OnVerification(out Errc ec)
	{
		var returnAsIntPtr = _onVerificationDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public bool OnVerification()
	{
		var returnAsIntPtr = OnVerification(out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}

	/// <summary>
	/// The Guid is converted with an explicit cast to GuidMarshal, the type the delegate takes,
	/// before the call.
	/// </summary>
	public CmSerializationMarshal OnSerialize
	(
		Guid id,
		out Errc ec
	)
	{
		var returnAsIntPtr = _onSerializeDelegate.Invoke
		(
			_interop.instance,
			(GuidMarshal)id,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public CmSerializationMarshal OnSerialize(Guid id)
	{
		var returnAsIntPtr = OnSerialize(id, out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}


	/// <summary>
	/// Uses the same Guid-to-GuidMarshal conversion as OnSerialize and unwraps serialization to its
	/// marshalObject.
	/// </summary>
	public void OnDeserialize
	(
		Guid id,
		Arg<CmSerializationMarshal> serialization,
		out Errc ec
	)
	{
		_onDeserializeDelegate.Invoke
		(
			_interop.instance,
			(GuidMarshal)id,
			serialization.marshalObject,
			out ec
		);
	}

	public void OnDeserialize(Guid id, Arg<CmSerializationMarshal> serialization)
	{
		OnDeserialize(id, serialization, out var ec);
		Errc.ThrowError(ec);
	}
}

/// <summary>
/// Lets code holding an Arg&lt;CmwPluginVisualMarshal&gt; call the wrapper directly. Each member
/// forwards to arg.marshalObject with the same arguments, so throwing and out-Errc behaviour match
/// the instance methods.
/// </summary>
public static class CmwPluginVisualMarshalArgExtensions
{
	public static uint GetRevision(this Arg<CmwPluginVisualMarshal> arg)
		=> arg.marshalObject.GetRevision();

	public static uint GetRevision(this Arg<CmwPluginVisualMarshal> arg, out Errc ec)
		=> arg.marshalObject.GetRevision(out ec);

	public static StringMarshal GetVersion(this Arg<CmwPluginVisualMarshal> arg)
		=> arg.marshalObject.GetVersion();

	public static StringMarshal GetVersion(this Arg<CmwPluginVisualMarshal> arg, out Errc ec)
		=> arg.marshalObject.GetVersion(out ec);

	public static void OnExitVisual(this Arg<CmwPluginVisualMarshal> arg)
		=> arg.marshalObject.OnExitVisual();

	public static void OnExitVisual(this Arg<CmwPluginVisualMarshal> arg, out Errc ec)
		=> arg.marshalObject.OnExitVisual(out ec);

	public static void OnApply(this Arg<CmwPluginVisualMarshal> arg)
		=> arg.marshalObject.OnApply();

	public static void OnApply(this Arg<CmwPluginVisualMarshal> arg, out Errc ec)
		=> arg.marshalObject.OnApply(out ec);

	public static void OnDiscard(this Arg<CmwPluginVisualMarshal> arg)
		=> arg.marshalObject.OnDiscard();

	public static void OnDiscard(this Arg<CmwPluginVisualMarshal> arg, out Errc ec)
		=> arg.marshalObject.OnDiscard(out ec);

	public static void OnMsg(this Arg<CmwPluginVisualMarshal> arg, Arg<MsgMarshal> msg)
		=> arg.marshalObject.OnMsg(msg);

	public static void OnMsg(this Arg<CmwPluginVisualMarshal> arg, Arg<MsgMarshal> msg, out Errc ec)
		=> arg.marshalObject.OnMsg(msg, out ec);

	public static bool OnQueryDataChanged(this Arg<CmwPluginVisualMarshal> arg)
		=> arg.marshalObject.OnQueryDataChanged();

	public static bool OnQueryDataChanged(this Arg<CmwPluginVisualMarshal> arg, out Errc ec)
		=> arg.marshalObject.OnQueryDataChanged(out ec);

	public static bool OnVerification(this Arg<CmwPluginVisualMarshal> arg)
		=> arg.marshalObject.OnVerification();

	public static bool OnVerification(this Arg<CmwPluginVisualMarshal> arg, out Errc ec)
		=> arg.marshalObject.OnVerification(out ec);

	public static CmSerializationMarshal OnSerialize(this Arg<CmwPluginVisualMarshal> arg, Guid id)
		=> arg.marshalObject.OnSerialize(id);

	public static CmSerializationMarshal OnSerialize(this Arg<CmwPluginVisualMarshal> arg, Guid id, out Errc ec)
		=> arg.marshalObject.OnSerialize(id, out ec);

	public static void OnDeserialize(this Arg<CmwPluginVisualMarshal> arg, Guid id, Arg<CmSerializationMarshal> serialization)
		=> arg.marshalObject.OnDeserialize(id, serialization);

	public static void OnDeserialize(this Arg<CmwPluginVisualMarshal> arg, Guid id, Arg<CmSerializationMarshal> serialization, out Errc ec)
		=> arg.marshalObject.OnDeserialize(id, serialization, out ec);
}
#endregion
#region CmwPluginVisualMarshaler
/// <summary>
/// ICustomMarshaler that turns a CmwPluginVisualMarshal, or an Arg holding one, into its native
/// pointer, and wraps native pointers coming back.
/// </summary>
public class CmwPluginVisualMarshaler : ICustomMarshaler
{
	/// <summary>
	/// One shared instance, which GetInstance hands out for every cookie value.
	/// </summary>
	private static ICustomMarshaler marshaler = new CmwPluginVisualMarshaler();

	public static ICustomMarshaler GetInstance(string cookie)
	{
		return marshaler;
	}

	#pragma warning disable IDE0060

	/// <summary>
	/// Both cleanup hooks are empty, so the marshaler releases and frees nothing after a call.
	/// </summary>
	public void CleanUpManagedData(object managedObj) { }
	#pragma warning restore IDE0060

	public void CleanUpNativeData(nint pNativeData) { }

	public int GetNativeDataSize()
	{
		// -1 is the size ICustomMarshaler expects for data that is not a value type.
		return -1;
	}

	public nint MarshalManagedToNative(object ManagedObj)
	{
		// An Arg is unwrapped first; any other object is cast to the wrapper, so a value of a
		// different type raises InvalidCastException.
		return (ManagedObj as Arg<CmwPluginVisualMarshal>)?.marshalObject.InteropPtr ?? ((CmwPluginVisualMarshal)ManagedObj).InteropPtr;
	}

	public object MarshalNativeToManaged(IntPtr pNativeData)
	{
		// Every native pointer gets a new wrapper, with addRef left at false.
		return new CmwPluginVisualMarshal(pNativeData);
	}
}
#endregion
