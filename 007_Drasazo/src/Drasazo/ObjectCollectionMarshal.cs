/*
 * Wraps a native core-object collection, binding its CreateEnumerator function from the vtable at
 * construction; the out overload hands back the native error code, while the plain overload passes
 * it to Errc.ThrowError after the call.
 */
namespace Drasazo
{

using System;
using Drasazo.Interop;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

public class ObjectCollectionMarshal :  BaseMarshal,  IObjectCollection
{

	private ObjectCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

	public  ObjectCollectionMarshal(IntPtr interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		var vtable = Marshal.PtrToStructure<ObjectCollectionVTable>(_interop.VTable);
		_createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<ObjectCollectionMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
	}

	/// <inheritdoc/>
	public  ObjectCollectionEnumeratorMarshal CreateEnumerator(out Errc __ec)
	{
		return _createEnumeratorDelegate(_interop.instance, out __ec);
	}

	/// <inheritdoc/>
	public ObjectCollectionEnumeratorMarshal CreateEnumerator()
	{
		Errc __ec;
		var __ret = CreateEnumerator(out __ec);
		// ThrowError runs before the result is returned, so the caller gets the enumerator only
		// after that check.
		Errc.ThrowError(__ec);
		return __ret;
	}
}

}
