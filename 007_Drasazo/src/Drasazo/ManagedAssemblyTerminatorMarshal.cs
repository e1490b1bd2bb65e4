/*
 * Wraps a native terminator object behind IManagedAssemblyTerminator. The constructor reads the
 * native vtable once and binds its Terminate slot to a delegate. Terminate(out ec) calls that
 * delegate with the native instance, and Terminate() passes the code to Errc.ThrowError. The
 * extension methods let an Arg wrapper call either form directly.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class ManagedAssemblyTerminatorMarshal : BaseMarshal, IManagedAssemblyTerminator
{
	private ManagedAssemblyTerminatorMethodsTable.TerminateDelegate _terminateDelegate;
	
	public ManagedAssemblyTerminatorMarshal(nint interopPtr,
		bool addRef = false)
		: base(interopPtr, addRef)
	{
		var vtable = Marshal.PtrToStructure<ManagedAssemblyTerminatorVTable>(_interop.VTable);
		_terminateDelegate = Marshal.GetDelegateForFunctionPointer<ManagedAssemblyTerminatorMethodsTable.TerminateDelegate>(vtable.Terminate);
	}
	
	public void Terminate(out Errc ec) =>
		_terminateDelegate(_interop.instance, out ec);
	
	public void Terminate()
	{
		Errc ec;
		Terminate(out ec);
		Errc.ThrowError(ec);
	}
}

public static class ManagedAssemblyTerminatorMarshalArgExtensions
{
	public static void Terminate(this Arg<ManagedAssemblyTerminatorMarshal> arg)
	{
		arg.marshalObject.Terminate();
	}
	
	public static void Terminate(this Arg<ManagedAssemblyTerminatorMarshal> arg, out Errc ec)
	{
		arg.marshalObject.Terminate(out ec);
	}
}
