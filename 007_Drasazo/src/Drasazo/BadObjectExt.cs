/*
 * Implements IObjectExt as an object whose every callback does nothing except set ec to the
 * client_bad_object_ext error. ObjectExtCollectionEnumerator.Current returns one of these,
 * converted through MakeInterop, when asked for an item past the end of its list. The caller still
 * gets an object back, alongside the error code.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class BadObjectExt : BaseInterfaceImpl, IObjectExt
{
	public BadObjectExt() : base(false) { }
	
	public void OnCreate(Arg<MsgMarshal> msg, out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
	}
	
	public void OnDelete(Arg<MsgMarshal> msg, out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
	}
	
	public void OnLoad(out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
	}
	
	public void OnMessage(Arg<MsgMarshal> msg, out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
	}
	
	public void OnRemoteMessage(Arg<MsgMarshal> msg, out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
	}
	
	public void OnUpdate(Arg<MsgMarshal> msg, out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
	}
	
	public void OnUpdateRights(Arg<MsgMarshal> msg, out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
	}
	
	public StringMarshal GetTypeI(out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
		// Returns an empty interop string, so callers still receive a value while ec carries the
		// error.
		return "".MakeInteropString();
	}
}
