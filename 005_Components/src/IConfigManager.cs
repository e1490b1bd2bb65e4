using System.Runtime.InteropServices;
using Drasazo;

namespace Components;

#region Interface IConfigManager

/// <summary>A configuration manager class which implements debugging support for plugins</summary>
[Guid("98732452-9B5B-39C6-A967-799B37BAD5CB")]
public interface IConfigManager : IBase, IDisposable
{
	
	/// <summary>Used from the plugin to send a message to the host</summary>
	/// <param name="msg">The message sent to the host</param>
	void SendMessageToPlugin (Arg<MsgMarshal> msg, out Errc ec);
	
	/// <summary>
	/// Used from the plugin to create a progress dialog and update it from the plugin. 
	/// The dialog should be closed (set to null) after it is not needed
	/// </summary>
	/// <returns>An abstract interface to the progress dialog</returns>
	CmProgressDialogMarshal CreateProgressDialog (out Errc ec);
	
	StringMarshal GetPluginCurrentName (out Errc ec);
	
	void SelectElement (string type, Guid id, string treeId, out Errc ec);

	/// <summary>
	/// Reads the interface's own GuidAttribute, so that attribute is the single source of this
	/// identifier. Guid.Empty comes back only if the attribute is removed.
	/// </summary>
	public static Guid Iid ()
	{
		var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IConfigManager), typeof(GuidAttribute));
		if (attribute != null)
			return Guid.Parse(attribute.Value);
		return Guid.Empty;
	}
}
#endregion




#region ConfigManagerMarshaler
public class ConfigManagerMarshaler : ICustomMarshaler
{
	/// <summary>
	/// Stateless shared instance. The cookie is ignored, so every parameter using this marshaler
	/// gets the same object.
	/// </summary>
	private static ICustomMarshaler marshaler = new ConfigManagerMarshaler ();

	public static ICustomMarshaler GetInstance (string cookie)
	{
		return marshaler;
	}

	#pragma warning disable IDE0060
	/// <summary>
	/// No cleanup is needed, because MarshalManagedToNative returns the wrapper's existing
	/// InteropPtr without allocating.
	/// </summary>
	public void CleanUpManagedData (object managedObj) { }
	#pragma warning restore IDE0060

	public void CleanUpNativeData (nint pNativeData) { }

	public int GetNativeDataSize ()
	{
		// -1 marks a reference type with no fixed native size.
		return -1;
	}

	public nint MarshalManagedToNative (object ManagedObj)
	{
		// An Arg is unwrapped first. Otherwise the object must be the wrapper itself, so null or
		// another type throws.
		return (ManagedObj as Arg<ConfigManagerMarshal>)?.marshalObject.InteropPtr ?? ((ConfigManagerMarshal)ManagedObj).InteropPtr;
	}

	public object MarshalNativeToManaged (IntPtr pNativeData)
	{
		// Wraps the incoming pointer with addRef left at its default of false.
		return new ConfigManagerMarshal (pNativeData);
	}
}
#endregion



 





#region ConfigManagerMarshal
public class ConfigManagerMarshal : BaseMarshal, IConfigManager
{
	private Interop.ConfigManagerMethodsTable.SendMessageToPluginDelegate _sendMessageToPluginDelegate; 
	private Interop.ConfigManagerMethodsTable.CreateProgressDialogDelegate _createProgressDialogDelegate; 
	private Interop.ConfigManagerMethodsTable.GetPluginCurrentNameDelegate _getPluginCurrentNameDelegate; 
	private Interop.ConfigManagerMethodsTable.SelectElementDelegate _selectElementDelegate; 
	public ConfigManagerMarshal(IntPtr interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		// Binds the four native slots to delegates once per wrapper. The vtable struct's field
		// order must match the native table, or calls reach the wrong function.
		var interop = System.Runtime.InteropServices.Marshal.PtrToStructure<Interop.ConfigManagerVTable>(_interop.VTable);
		_sendMessageToPluginDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ConfigManagerMethodsTable.SendMessageToPluginDelegate>(interop.SendMessageToPlugin); 
		_createProgressDialogDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ConfigManagerMethodsTable.CreateProgressDialogDelegate>(interop.CreateProgressDialog); 
		_getPluginCurrentNameDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ConfigManagerMethodsTable.GetPluginCurrentNameDelegate>(interop.GetPluginCurrentName); 
		_selectElementDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ConfigManagerMethodsTable.SelectElementDelegate>(interop.SelectElement); 
	}
	/// <summary>Used from the plugin to send a message to the host</summary>
	/// <param name="msg">The message sent to the host</param>
	public void SendMessageToPlugin 
	(
		Arg<MsgMarshal> msg,
		out Errc ec
	)
	{
		_sendMessageToPluginDelegate.Invoke
		(
			_interop.instance,
			msg.marshalObject,
			out ec
		);
	}
	
	/// <summary>
	/// Throwing form that runs the out-ec overload, then hands ec to Errc.ThrowError.
	/// </summary>
	public void SendMessageToPlugin(Arg<MsgMarshal> msg)
	{
		SendMessageToPlugin(msg, out var ec);
		Errc.ThrowError(ec);
	}
	/// <summary>
	/// Used from the plugin to create a progress dialog and update it from the plugin. 
	/// The dialog should be closed (set to null) after it is not needed
	/// </summary>
	/// <returns>An abstract interface to the progress dialog</returns>
	public CmProgressDialogMarshal CreateProgressDialog 
	(
		out Errc ec
	)
	{
		// The dialog wrapper comes straight from the native call and is returned even when ec
		// reports a failure, so check ec first.
		var returnAsIntPtr = _createProgressDialogDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public CmProgressDialogMarshal CreateProgressDialog ()
	{
		var returnAsIntPtr = CreateProgressDialog ( out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}
	
	public StringMarshal GetPluginCurrentName 
	(
		out Errc ec
	)
	{
		var returnAsIntPtr = _getPluginCurrentNameDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public StringMarshal GetPluginCurrentName ()
	{
		var returnAsIntPtr = GetPluginCurrentName ( out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}
	
	public void SelectElement 
	(
		string type,
		Guid id,
		string treeId,
		out Errc ec
	)
	{
		// The strings type and treeId are converted by the delegate's own marshaling. The id is
		// converted to GuidMarshal for the native layout.
		_selectElementDelegate.Invoke
		(
			_interop.instance,
			type,
			(GuidMarshal)id,
			treeId,
			out ec
		);
	}
	
	public void SelectElement(string type, Guid id, string treeId)
	{
		SelectElement(type, id, treeId, out var ec);
		Errc.ThrowError(ec);
	}
}

/// <summary>
/// Extension forms for an Arg holding the wrapper. Each only unwraps marshalObject and calls the
/// matching overload.
/// </summary>
public static class ConfigManagerMarshalArgExtensions
{
	/// <summary>Used from the plugin to send a message to the host</summary>
	/// <param name="msg">The message sent to the host</param>
	public static void SendMessageToPlugin (this Arg<ConfigManagerMarshal> arg, Arg<MsgMarshal> msg)
		=> arg.marshalObject.SendMessageToPlugin(msg);
	/// <summary>Used from the plugin to send a message to the host</summary>
	/// <param name="msg">The message sent to the host</param>
	public static void SendMessageToPlugin (this Arg<ConfigManagerMarshal> arg, Arg<MsgMarshal> msg, out Errc ec)
		=> arg.marshalObject.SendMessageToPlugin(msg, out ec);
	/// <summary>
	/// Used from the plugin to create a progress dialog and update it from the plugin. 
	/// The dialog should be closed (set to null) after it is not needed
	/// </summary>
	/// <returns>An abstract interface to the progress dialog</returns>
	public static CmProgressDialogMarshal CreateProgressDialog (this Arg<ConfigManagerMarshal> arg)
		=> arg.marshalObject.CreateProgressDialog();
	/// <summary>
	/// Used from the plugin to create a progress dialog and update it from the plugin. 
	/// The dialog should be closed (set to null) after it is not needed
	/// </summary>
	/// <returns>An abstract interface to the progress dialog</returns>
	public static CmProgressDialogMarshal CreateProgressDialog (this Arg<ConfigManagerMarshal> arg, out Errc ec)
		=> arg.marshalObject.CreateProgressDialog(out ec);
	public static StringMarshal GetPluginCurrentName (this Arg<ConfigManagerMarshal> arg)
		=> arg.marshalObject.GetPluginCurrentName();
	public static StringMarshal GetPluginCurrentName (this Arg<ConfigManagerMarshal> arg, out Errc ec)
		=> arg.marshalObject.GetPluginCurrentName(out ec);
	public static void SelectElement (this Arg<ConfigManagerMarshal> arg, string type, Guid id, string treeId)
		=> arg.marshalObject.SelectElement(type, id, treeId);
	public static void SelectElement (this Arg<ConfigManagerMarshal> arg, string type, Guid id, string treeId, out Errc ec)
		=> arg.marshalObject.SelectElement(type, id, treeId, out ec);
}
#endregion
