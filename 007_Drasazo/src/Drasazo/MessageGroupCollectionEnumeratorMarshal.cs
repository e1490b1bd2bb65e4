/*
 * Wraps a native message-group enumerator and binds its First, Next, Eof and Current vtable slots
 * to delegates in the constructor. Each operation has an out-Errc form that returns the native
 * code, and a plain form that hands the code to Errc.ThrowError.
 * IMessageGroupCollectionEnumerator.MoveNext consults the _currentCalled flag, which lets foreach
 * run over the native cursor.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class MessageGroupCollectionEnumeratorMarshal : BaseMarshal, IMessageGroupCollectionEnumerator
{
	private MessageGroupCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
	private MessageGroupCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
	private MessageGroupCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
	private MessageGroupCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;
	public bool _currentCalled { get; set; }
	
	public MessageGroupCollectionEnumeratorMarshal(nint interopPtr,
		bool addRef = false)
		: base(interopPtr, addRef)
	{
		var vtable = Marshal.PtrToStructure<MessageGroupCollectionEnumeratorVTable>(_interop.VTable);
		_firstDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupCollectionEnumeratorMethodsTable.FirstDelegate>(vtable.First);
		_nextDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupCollectionEnumeratorMethodsTable.NextDelegate>(vtable.Next);
		_eofDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupCollectionEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
		_currentDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupCollectionEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
	}
	
	public void First(out Errc ec)
	{
		// Cleared before the native call, so the next MoveNext tests Eof on the first item instead
		// of advancing past it.
		_currentCalled = false;
		_firstDelegate(_interop.instance, out ec);
	}
	
	public void First()
	{
		Errc ec;
		First(out ec);
		Errc.ThrowError(ec);
	}
	
	public void Next(out Errc ec) =>
		_nextDelegate(_interop.instance, out ec);
	
	public void Next()
	{
		Errc ec;
		Next(out ec);
		Errc.ThrowError(ec);
	}
	
	public bool Eof(out Errc ec) =>
		_eofDelegate(_interop.instance, out ec);
	
	public bool Eof()
	{
		Errc ec;
		bool result = Eof(out ec);
		Errc.ThrowError(ec);
		return result;
	}
	
	public MessageGroupMarshal Current(out Errc ec)
	{
		// Set even if the native call then fails, since it is assigned before the delegate runs.
		_currentCalled = true;
		return _currentDelegate(_interop.instance, out ec);
	}
	
	public MessageGroupMarshal Current()
	{
		Errc ec;
		MessageGroupMarshal result = Current(out ec);
		Errc.ThrowError(ec);
		return result;
	}
}
