/*
 * Wraps a native enumerator over object extensions, binding its First, Next, Eof and Current
 * functions from the vtable when constructed. Each operation has an overload that returns the
 * native error code and one that checks it via Errc.ThrowError. _currentCalled drives the MoveNext
 * of IObjectExtCollectionEnumerator: it starts false so the first MoveNext only checks Eof, and
 * after that MoveNext calls Next before checking Eof.
 */
namespace Drasazo
{

using System;
using Drasazo.Interop;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

public class ObjectExtCollectionEnumeratorMarshal :  BaseMarshal,  IObjectExtCollectionEnumerator
{

	private ObjectExtCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
	private ObjectExtCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
	private ObjectExtCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
	private ObjectExtCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

	public  ObjectExtCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		var vtable = Marshal.PtrToStructure<ObjectExtCollectionEnumeratorVTable>(_interop.VTable);
		_firstDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtCollectionEnumeratorMethodsTable.FirstDelegate>(vtable.First);
		_nextDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtCollectionEnumeratorMethodsTable.NextDelegate>(vtable.Next);
		_eofDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtCollectionEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
		_currentDelegate = Marshal.GetDelegateForFunctionPointer<ObjectExtCollectionEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
	}

	public bool _currentCalled { set; get; } = false;

	/// <inheritdoc/>
	public  void First(out Errc __ec)
	{
		// Clearing the flag before rewinding makes the next MoveNext report the first item instead
		// of stepping past it.
		_currentCalled = false;
		_firstDelegate(_interop.instance, out __ec);
	}

	/// <inheritdoc/>
	public void First()
	{
		Errc __ec;
		First(out __ec);
		Errc.ThrowError(__ec);
	}

	/// <inheritdoc/>
	public  void Next(out Errc __ec)
	{
		_nextDelegate(_interop.instance, out __ec);
	}

	/// <inheritdoc/>
	public void Next()
	{
		Errc __ec;
		Next(out __ec);
		Errc.ThrowError(__ec);
	}

	/// <inheritdoc/>
	public  bool Eof(out Errc __ec)
	{
		return _eofDelegate(_interop.instance, out __ec);
	}

	/// <inheritdoc/>
	public bool Eof()
	{
		Errc __ec;
		var __ret = Eof(out __ec);
		Errc.ThrowError(__ec);
		return __ret;
	}

	/// <inheritdoc/>
	public  ObjectExtMarshal Current(out Errc __ec)
	{
		// Reading the item also marks it as seen, so a MoveNext after this call advances even if
		// MoveNext was not called first.
		_currentCalled = true;
		return _currentDelegate(_interop.instance, out __ec);
	}

	/// <inheritdoc/>
	public ObjectExtMarshal Current()
	{
		Errc __ec;
		var __ret = Current(out __ec);
		Errc.ThrowError(__ec);
		return __ret;
	}
}

}
