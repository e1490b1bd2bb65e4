/*
 * Wraps a native collection of object extensions: the constructor binds CreateEnumerator and
 * AddObjectExt from the vtable, each is exposed with an out error code and as an overload checked
 * by Errc.ThrowError, and a static extension class lets callers invoke AddObjectExt directly on an
 * Arg wrapper.
 */
namespace Drasazo
{

using System;
using Drasazo.Interop;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

public class ObjectExtCollectionMarshal :  BaseMarshal,  IObjectExtCollection
{

	private ObjectExtCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
	private ObjectExtCollectionMethodsTable.AddObjectExtDelegate _addObjectExtDelegate;

	public  ObjectExtCollectionMarshal(IntPtr interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		var vtable = Marshal.PtrToStructure<ObjectExtCollectionVTable>(_interop.VTable);
		_createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtCollectionMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
		_addObjectExtDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtCollectionMethodsTable.AddObjectExtDelegate>(vtable.AddObjectExt);
	}

	/// <inheritdoc/>
	public  ObjectExtCollectionEnumeratorMarshal CreateEnumerator(out Errc __ec)
	{
		return _createEnumeratorDelegate(_interop.instance, out __ec);
	}

	/// <inheritdoc/>
	public ObjectExtCollectionEnumeratorMarshal CreateEnumerator()
	{
		Errc __ec;
		var __ret = CreateEnumerator(out __ec);
		Errc.ThrowError(__ec);
		return __ret;
	}

	/// <inheritdoc/>
	public  void AddObjectExt(Arg<ObjectExtMarshal> obj, out Errc __ec)
	{
		// Only the wrapped marshal object is passed to native code; the Arg wrapper itself is not
		// forwarded.
		_addObjectExtDelegate(_interop.instance, obj.marshalObject, out __ec);
	}

	/// <inheritdoc/>
	public void AddObjectExt(Arg<ObjectExtMarshal> obj)
	{
		Errc __ec;
		AddObjectExt(obj, out __ec);
		Errc.ThrowError(__ec);
	}
}

/// <summary>
/// Forwards to the wrapped ObjectExtCollectionMarshal, so an incoming Arg can be used without
/// unwrapping it first.
/// </summary>
public static class ObjectExtCollectionMarshalArgExtensions
{
	/// <inheritdoc/>
	public static void AddObjectExt(this Arg<ObjectExtCollectionMarshal> arg, Arg<ObjectExtMarshal> obj)
	{
		// The overload without an out code is chosen here, so the error code goes through
		// ThrowError.
		arg.marshalObject.AddObjectExt(obj);
	}

	/// <inheritdoc/>
	public static void AddObjectExt(this Arg<ObjectExtCollectionMarshal> arg, Arg<ObjectExtMarshal> obj, out Errc __ec)
	{
		arg.marshalObject.AddObjectExt(obj, out __ec);
	}
}

}
