/*
 * Managed collection of object extensions, exposed to native code through IObjectExtCollection.
 * Added items go into a list, and CreateEnumerator hands out an enumerator over that same list,
 * converted with MakeInterop.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class ObjectExtCollection : BaseInterfaceImpl, IObjectExtCollection
{
	private List<ObjectExtMarshal> _objects = new List<ObjectExtMarshal>();
	
	public ObjectExtCollection() : base(false) { }
	
	public void AddObjectExt(Arg<ObjectExtMarshal> obj, out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.success);
		_objects.Add((ObjectExtMarshal)obj);
	}
	
	public ObjectExtCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.success);
		return ((IObjectExtCollectionEnumerator)new ObjectExtCollectionEnumerator(_objects)).MakeInterop();
	}
}
