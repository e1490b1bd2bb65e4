/*
 * Wraps a native object extension and forwards its type query and event notifications to native
 * code. The constructor copies the vtable once and binds eight function pointers as delegates;
 * every notification then calls its delegate with the native instance and the message taken out of
 * its Arg wrapper. Each operation comes as an out-error-code overload and an overload that checks
 * the code with Errc.ThrowError. A companion static class repeats every overload as extension
 * methods on Arg<ObjectExtMarshal>, each simply forwarding to the wrapped object.
 */
namespace Drasazo
{

using System;
using Drasazo.Interop;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

public class ObjectExtMarshal :  BaseMarshal,  IObjectExt
{

	/// <summary>
	/// One delegate per native vtable entry, each bound once in the constructor and reused on every
	/// call; this one, despite its name, holds the GetTypeI entry.
	/// </summary>
	private ObjectExtMethodsTable.GetTypeIDelegate _getTypeDelegate;
	private ObjectExtMethodsTable.OnMessageDelegate _onMessageDelegate;
	private ObjectExtMethodsTable.OnLoadDelegate _onLoadDelegate;
	private ObjectExtMethodsTable.OnCreateDelegate _onCreateDelegate;
	private ObjectExtMethodsTable.OnDeleteDelegate _onDeleteDelegate;
	private ObjectExtMethodsTable.OnUpdateDelegate _onUpdateDelegate;
	private ObjectExtMethodsTable.OnUpdateRightsDelegate _onUpdateRightsDelegate;
	private ObjectExtMethodsTable.OnRemoteMessageDelegate _onRemoteMessageDelegate;

	public  ObjectExtMarshal(IntPtr interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		// PtrToStructure copies the function table at construction, so later changes to the native
		// table do not reach these delegates.
		var vtable = Marshal.PtrToStructure<ObjectExtVTable>(_interop.VTable);
		_getTypeDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtMethodsTable.GetTypeIDelegate>(vtable.GetTypeI);
		_onMessageDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtMethodsTable.OnMessageDelegate>(vtable.OnMessage);
		_onLoadDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtMethodsTable.OnLoadDelegate>(vtable.OnLoad);
		_onCreateDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtMethodsTable.OnCreateDelegate>(vtable.OnCreate);
		_onDeleteDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtMethodsTable.OnDeleteDelegate>(vtable.OnDelete);
		_onUpdateDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtMethodsTable.OnUpdateDelegate>(vtable.OnUpdate);
		_onUpdateRightsDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtMethodsTable.OnUpdateRightsDelegate>(vtable.OnUpdateRights);
		_onRemoteMessageDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtMethodsTable.OnRemoteMessageDelegate>(vtable.OnRemoteMessage);
	}

	/// <inheritdoc/>
	public  StringMarshal GetTypeI(out Errc __ec)
	{
		// This overload does not check __ec; callers that need the failure must read it
		// themselves, while GetTypeI() below checks it for them.
		return _getTypeDelegate(_interop.instance, out __ec);
	}

	/// <inheritdoc/>
	public StringMarshal GetTypeI()
	{
		Errc __ec;
		var __ret = GetTypeI(out __ec);
		Errc.ThrowError(__ec);
		return __ret;
	}

	/// <inheritdoc/>
	public  void OnMessage(Arg<MsgMarshal> msg, out Errc __ec)
	{
		// msg.marshalObject unwraps the Arg, so the native side receives the message object rather
		// than the wrapper.
		_onMessageDelegate(_interop.instance, msg.marshalObject, out __ec);
	}

	/// <inheritdoc/>
	public void OnMessage(Arg<MsgMarshal> msg)
	{
		Errc __ec;
		OnMessage(msg, out __ec);
		Errc.ThrowError(__ec);
	}

	/// <inheritdoc/>
	public  void OnLoad(out Errc __ec)
	{
		// OnLoad carries no message, unlike the other notifications, so only the instance is
		// passed.
		_onLoadDelegate(_interop.instance, out __ec);
	}

	/// <inheritdoc/>
	public void OnLoad()
	{
		Errc __ec;
		OnLoad(out __ec);
		Errc.ThrowError(__ec);
	}

	/// <inheritdoc/>
	public  void OnCreate(Arg<MsgMarshal> msg, out Errc __ec)
	{
		// Create, delete, update and update-rights notifications all follow this same pattern: the
		// instance and the unwrapped message go to the matching delegate.
		_onCreateDelegate(_interop.instance, msg.marshalObject, out __ec);
	}

	/// <inheritdoc/>
	public void OnCreate(Arg<MsgMarshal> msg)
	{
		Errc __ec;
		OnCreate(msg, out __ec);
		Errc.ThrowError(__ec);
	}

	/// <inheritdoc/>
	public  void OnDelete(Arg<MsgMarshal> msg, out Errc __ec)
	{
		_onDeleteDelegate(_interop.instance, msg.marshalObject, out __ec);
	}

	/// <inheritdoc/>
	public void OnDelete(Arg<MsgMarshal> msg)
	{
		Errc __ec;
		OnDelete(msg, out __ec);
		Errc.ThrowError(__ec);
	}

	/// <inheritdoc/>
	public  void OnUpdate(Arg<MsgMarshal> msg, out Errc __ec)
	{
		_onUpdateDelegate(_interop.instance, msg.marshalObject, out __ec);
	}

	/// <inheritdoc/>
	public void OnUpdate(Arg<MsgMarshal> msg)
	{
		Errc __ec;
		OnUpdate(msg, out __ec);
		Errc.ThrowError(__ec);
	}

	/// <inheritdoc/>
	public  void OnUpdateRights(Arg<MsgMarshal> msg, out Errc __ec)
	{
		_onUpdateRightsDelegate(_interop.instance, msg.marshalObject, out __ec);
	}

	/// <inheritdoc/>
	public void OnUpdateRights(Arg<MsgMarshal> msg)
	{
		Errc __ec;
		OnUpdateRights(msg, out __ec);
		Errc.ThrowError(__ec);
	}

	/// <inheritdoc/>
	public  void OnRemoteMessage(Arg<MsgMarshal> msg, out Errc __ec)
	{
		// Remote messages use a separate vtable entry from OnMessage, so the two kinds of message
		// are dispatched through different delegates.
		_onRemoteMessageDelegate(_interop.instance, msg.marshalObject, out __ec);
	}

	/// <inheritdoc/>
	public void OnRemoteMessage(Arg<MsgMarshal> msg)
	{
		Errc __ec;
		OnRemoteMessage(msg, out __ec);
		Errc.ThrowError(__ec);
	}
}

/// <summary>
/// Extensions to allow calling methods of IObjectExt with incoming arg marshal objects.
/// </summary>
public static class ObjectExtMarshalArgExtensions
{
	/// <inheritdoc/>
	public static StringMarshal GetTypeI(this Arg<ObjectExtMarshal> arg)
	{
		// Calls the overload that checks the code through ThrowError; the out variant below
		// returns the code instead.
		return arg.marshalObject.GetTypeI();
	}

	/// <inheritdoc/>
	public static StringMarshal GetTypeI(this Arg<ObjectExtMarshal> arg, out Errc __ec)
	{
		return arg.marshalObject.GetTypeI(out __ec);
	}

	/// <inheritdoc/>
	public static void OnMessage(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg)
	{
		arg.marshalObject.OnMessage(msg);
	}

	/// <inheritdoc/>
	public static void OnMessage(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg, out Errc __ec)
	{
		arg.marshalObject.OnMessage(msg, out __ec);
	}

	/// <inheritdoc/>
	public static void OnLoad(this Arg<ObjectExtMarshal> arg)
	{
		// Notifications without a message, such as OnLoad, take only the Arg being extended.
		arg.marshalObject.OnLoad();
	}

	/// <inheritdoc/>
	public static void OnLoad(this Arg<ObjectExtMarshal> arg, out Errc __ec)
	{
		arg.marshalObject.OnLoad(out __ec);
	}

	/// <inheritdoc/>
	public static void OnCreate(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg)
	{
		arg.marshalObject.OnCreate(msg);
	}

	/// <inheritdoc/>
	public static void OnCreate(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg, out Errc __ec)
	{
		arg.marshalObject.OnCreate(msg, out __ec);
	}

	/// <inheritdoc/>
	public static void OnDelete(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg)
	{
		arg.marshalObject.OnDelete(msg);
	}

	/// <inheritdoc/>
	public static void OnDelete(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg, out Errc __ec)
	{
		arg.marshalObject.OnDelete(msg, out __ec);
	}

	/// <inheritdoc/>
	public static void OnUpdate(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg)
	{
		arg.marshalObject.OnUpdate(msg);
	}

	/// <inheritdoc/>
	public static void OnUpdate(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg, out Errc __ec)
	{
		arg.marshalObject.OnUpdate(msg, out __ec);
	}

	/// <inheritdoc/>
	public static void OnUpdateRights(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg)
	{
		arg.marshalObject.OnUpdateRights(msg);
	}

	/// <inheritdoc/>
	public static void OnUpdateRights(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg, out Errc __ec)
	{
		arg.marshalObject.OnUpdateRights(msg, out __ec);
	}

	/// <inheritdoc/>
	public static void OnRemoteMessage(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg)
	{
		arg.marshalObject.OnRemoteMessage(msg);
	}

	/// <inheritdoc/>
	public static void OnRemoteMessage(this Arg<ObjectExtMarshal> arg, Arg<MsgMarshal> msg, out Errc __ec)
	{
		arg.marshalObject.OnRemoteMessage(msg, out __ec);
	}
}

}
