/*
 * Custom marshaler for MessageGroupMarshal. It sends an Arg wrapper or a bare marshal out as its
 * interop pointer, and wraps incoming pointers in a new wrapper without adding a reference.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class MessageGroupMarshaler : ICustomMarshaler
{
	private static ICustomMarshaler marshaler = new MessageGroupMarshaler();

	public static ICustomMarshaler GetInstance(string cookie) => marshaler;
	
	public void CleanUpManagedData(object managedObj) { }
	
	public void CleanUpNativeData(nint pNativeData) { }
	
	public int GetNativeDataSize() => throw new NotImplementedException();
	
	public nint MarshalManagedToNative(object ManagedObj) =>
		(ManagedObj is Arg<MessageGroupMarshal> arg) ? arg.marshalObject.InteropPtr : ((MessageGroupMarshal)ManagedObj).InteropPtr;
	
	public object MarshalNativeToManaged(nint pNativeData) =>
		new MessageGroupMarshal(pNativeData);
}
