/*
 * Custom marshaler that converts between a native pointer and ManagedAssemblyTerminatorMarshal. It
 * shares one static instance for every call, whatever cookie is passed.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class ManagedAssemblyTerminatorMarshaler : ICustomMarshaler
{
	private static ICustomMarshaler marshaler = new ManagedAssemblyTerminatorMarshaler();

	public static ICustomMarshaler GetInstance(string cookie) => marshaler;
	
	public void CleanUpManagedData(object managedObj) { }
	
	public void CleanUpNativeData(nint pNativeData) { }
	
	public int GetNativeDataSize() => throw new NotImplementedException();
	
	/// <summary>
	/// Accepts either an Arg wrapper or the marshal itself; any other object fails the cast with
	/// InvalidCastException.
	/// </summary>
	public nint MarshalManagedToNative(object ManagedObj) =>
		(ManagedObj is Arg<ManagedAssemblyTerminatorMarshal> arg) ? arg.marshalObject.InteropPtr : ((ManagedAssemblyTerminatorMarshal)ManagedObj).InteropPtr;
	
	/// <summary>
	/// Wraps the pointer with addRef left false.
	/// </summary>
	public object MarshalNativeToManaged(nint pNativeData) =>
		new ManagedAssemblyTerminatorMarshal(pNativeData);
}
