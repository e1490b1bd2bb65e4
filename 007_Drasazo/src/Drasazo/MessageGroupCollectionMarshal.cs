/*
 * Wraps a native message-group collection whose only operation is CreateEnumerator, bound from the
 * vtable in the constructor. Through IMessageGroupCollection this makes the native collection
 * usable in foreach. The plain CreateEnumerator form hands the error code to Errc.ThrowError
 * before returning the enumerator.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class MessageGroupCollectionMarshal : BaseMarshal, IMessageGroupCollection
{
	private MessageGroupCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
	
	public MessageGroupCollectionMarshal(nint interopPtr,
		bool addRef = false)
		: base(interopPtr, addRef)
	{
		var vtable = Marshal.PtrToStructure<MessageGroupCollectionVTable>(_interop.VTable);
		_createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupCollectionMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
	}
	
	public MessageGroupCollectionEnumeratorMarshal CreateEnumerator(out Errc ec) =>
		_createEnumeratorDelegate(_interop.instance, out ec);
	
	public MessageGroupCollectionEnumeratorMarshal CreateEnumerator()
	{
		Errc ec;
		MessageGroupCollectionEnumeratorMarshal result = CreateEnumerator(out ec);
		Errc.ThrowError(ec);
		return result;
	}
}
