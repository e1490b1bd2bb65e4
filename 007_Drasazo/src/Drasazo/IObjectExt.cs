namespace Drasazo
{
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Drasazo.Interop;

#pragma warning disable 108, 114, 1591

/// <summary>
/// An extension object that receives a core object's notifications. Every member reports failure
/// through an Errc out parameter instead of throwing.
/// </summary>
[Guid("DBE7FC7C-A19F-3C56-981B-3E5183069845")]
public  interface IObjectExt :  IBase, IDisposable
{
	/// <summary>
	/// Reads the interface id from the Guid attribute above, and returns Guid.Empty only if that
	/// attribute is absent.
	/// </summary>
	public new static Guid Iid()
	{
		GuidAttribute? attrib = (GuidAttribute?) Attribute.GetCustomAttribute(typeof(IObjectExt), typeof(GuidAttribute));
		if (attrib != null)
			return Guid.Parse(attrib.Value);
		return Guid.Empty;
	}
		
	/// <summary>
	///  Gets a typename of the object instance.
	/// </summary>
	StringMarshal GetTypeI(out Errc __ec);
	/// <summary>
	///  Dispatches a message, received by the corresponding core object.
	/// </summary>
	void OnMessage(Arg<MsgMarshal> msg, out Errc __ec);
	/// <summary>
	///  Informs about, that the core object's content has been loaded completely.
	/// </summary>
	void OnLoad(out Errc __ec);
	/// <summary>
	///  Dispatches the create notification, received by the corresponding core object.
	/// </summary>
	void OnCreate(Arg<MsgMarshal> msg, out Errc __ec);
	/// <summary>
	///  Dispatches the delete notification, received by the corresponding core object.
	/// </summary>
	void OnDelete(Arg<MsgMarshal> msg, out Errc __ec);
	/// <summary>
	///  Dispatches the update notification, received by the corresponding core object.
	/// </summary>
	void OnUpdate(Arg<MsgMarshal> msg, out Errc __ec);
	/// <summary>
	///  Dispatches the update rights notification, received by the corresponding core object.
	/// </summary>
	void OnUpdateRights(Arg<MsgMarshal> msg, out Errc __ec);
	/// <summary>
	///  Dispatches a message received remotely by the corresponding core object.
	/// </summary>
	void OnRemoteMessage(Arg<MsgMarshal> msg, out Errc __ec);
}

}
