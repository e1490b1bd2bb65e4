/*
 * Custom marshaler for MessageGroupCollectionMarshal. GetInstance returns one shared static
 * instance, and managed objects or their Arg wrappers go out as InteropPtr. Native pointers come
 * back wrapped with addRef false.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class MessageGroupCollectionMarshaler : ICustomMarshaler
{
	private static ICustomMarshaler marshaler = new MessageGroupCollectionMarshaler();

	public static ICustomMarshaler GetInstance(string cookie) => marshaler;
	
	public void CleanUpManagedData(object managedObj) { }
	
	public void CleanUpNativeData(nint pNativeData) { }
	
	public int GetNativeDataSize() => throw new NotImplementedException();
	
	/// <summary>
	/// Any other type throws InvalidCastException at the cast.
	/// </summary>
	public nint MarshalManagedToNative(object ManagedObj) =>
		(ManagedObj is Arg<MessageGroupCollectionMarshal> arg) ? arg.marshalObject.InteropPtr : ((MessageGroupCollectionMarshal)ManagedObj).InteropPtr;
	
	public object MarshalNativeToManaged(nint pNativeData) =>
		new MessageGroupCollectionMarshal(pNativeData);
}
