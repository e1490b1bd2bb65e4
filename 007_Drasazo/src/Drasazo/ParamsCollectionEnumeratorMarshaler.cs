/*
 * Converts between native interface pointers and ParamsCollectionEnumeratorMarshal wrappers for
 * interop calls, using one shared marshaler instance. Managed values go out as their InteropPtr,
 * and native pointers come back wrapped in a new marshal object.
 */
using System.Runtime.InteropServices;

namespace Drasazo;

/// <summary>
/// A custom marshaler for handling enumerator of ParamsCollection interface.
/// </summary>
public class ParamsCollectionEnumeratorMarshaler : ICustomMarshaler
{
	private static ICustomMarshaler marshaler = new ParamsCollectionEnumeratorMarshaler();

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

	public nint MarshalManagedToNative(object managedObj)
	{
		// An Arg wrapper is unwrapped first. Any other type fails the cast below, and null throws
		// when InteropPtr is read.
		if(managedObj is Arg<ParamsCollectionEnumeratorMarshal> argParamsCollectionEnumeratorMarshal)
		{
			return argParamsCollectionEnumeratorMarshal.marshalObject.InteropPtr;
		}

		return ((ParamsCollectionEnumeratorMarshal)managedObj).InteropPtr;
	}

	public object MarshalNativeToManaged(nint pNativeData)
	{
		return new ParamsCollectionEnumeratorMarshal(pNativeData);
	}
}
