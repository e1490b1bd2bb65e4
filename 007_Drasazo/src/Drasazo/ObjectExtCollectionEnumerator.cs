/*
 * Managed cursor over a list shared with ObjectExtCollection, so items added later are visible to
 * it. _counter starts at 0; Next only increments it, and Eof is true once it reaches Count.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class ObjectExtCollectionEnumerator : BaseInterfaceImpl, IObjectExtCollectionEnumerator
{
	private List<ObjectExtMarshal> _objects;
	private int _counter;
	
	public ObjectExtCollectionEnumerator(List<ObjectExtMarshal> objects) : base(false)
	{
		_objects = objects;
	}
	
	public bool _currentCalled { get; set; }
	
	public ObjectExtMarshal Current(out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.success);
		// Past the end, returns a BadObjectExt with the client_bad_object_ext code. For example,
		// with two items and _counter at 2, Eof is true and Current takes this branch.
		if (_counter > (_objects.Count - 1))
		{
			ec = PlatformException.MakeError(PlatformException.Errors.client_bad_object_ext);
			return ((IObjectExt)new BadObjectExt()).MakeInterop();
		}
		return _objects[_counter];
	}
	
	public bool Eof(out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.success);
		return (_counter >= _objects.Count) ? true : false;
	}
	
	public void First(out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.success);
		_counter = 0;
	}
	
	public void Next(out Errc ec)
	{
		ec = PlatformException.MakeError(PlatformException.Errors.success);
		_counter++;
	}
}
