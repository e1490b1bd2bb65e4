/*
 * Wraps a native message group and exposes its number, name, description, color and font color.
 * The constructor copies the vtable structure from _interop.VTable and turns each of five function
 * pointers into a delegate. Later calls therefore go straight to native code, with
 * _interop.instance as the first argument. Every getter comes in two forms: the out-Errc form
 * returns the native code untouched, while the plain form passes it to Errc.ThrowError before
 * returning. The extension class repeats both forms on Arg<MessageGroupMarshal> by forwarding to
 * marshalObject.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

public class MessageGroupMarshal : BaseMarshal, IMessageGroup
{
	private MessageGroupMethodsTable.GetNumberDelegate _getNumberDelegate;
	private MessageGroupMethodsTable.GetNameDelegate _getNameDelegate;
	private MessageGroupMethodsTable.GetDescriptionDelegate _getDescriptionDelegate;
	private MessageGroupMethodsTable.GetColorDelegate _getColorDelegate;
	private MessageGroupMethodsTable.GetFontColorDelegate _getFontColorDelegate;
	
	public MessageGroupMarshal(nint interopPtr,
		bool addRef = false)
		: base(interopPtr, addRef)
	{
		// Marshal.PtrToStructure copies the table, so the delegates bound below are fixed for the
		// lifetime of this wrapper.
		var vtable = Marshal.PtrToStructure<MessageGroupVTable>(_interop.VTable);
		_getNumberDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupMethodsTable.GetNumberDelegate>(vtable.GetNumber);
		_getNameDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupMethodsTable.GetNameDelegate>(vtable.GetName);
		_getDescriptionDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupMethodsTable.GetDescriptionDelegate>(vtable.GetDescription);
		_getColorDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupMethodsTable.GetColorDelegate>(vtable.GetColor);
		_getFontColorDelegate = Marshal.GetDelegateForFunctionPointer<MessageGroupMethodsTable.GetFontColorDelegate>(vtable.GetFontColor);
	}
	
	public int GetNumber(out Errc ec) =>
		_getNumberDelegate(_interop.instance, out ec);
	
	public int GetNumber()
	{
		Errc ec;
		// The result is captured before ThrowError, so it can be returned when the code reports
		// success.
		int result = GetNumber(out ec);
		Errc.ThrowError(ec);
		return result;
	}
	
	public StringMarshal GetName(out Errc ec) =>
		_getNameDelegate(_interop.instance, out ec);
	
	public StringMarshal GetName()
	{
		Errc ec;
		// Returns the native StringMarshal as received; no conversion to a managed string happens
		// here.
		StringMarshal result = GetName(out ec);
		Errc.ThrowError(ec);
		return result;
	}
	
	public StringMarshal GetDescription(out Errc ec) =>
		_getDescriptionDelegate(_interop.instance, out ec);
	
	public StringMarshal GetDescription()
	{
		Errc ec;
		StringMarshal result = GetDescription(out ec);
		Errc.ThrowError(ec);
		return result;
	}
	
	public int GetColor(out Errc ec) =>
		_getColorDelegate(_interop.instance, out ec);
	
	public int GetColor()
	{
		Errc ec;
		int result = GetColor(out ec);
		Errc.ThrowError(ec);
		return result;
	}
	
	public int GetFontColor(out Errc ec) =>
		_getFontColorDelegate(_interop.instance, out ec);
	
	public int GetFontColor()
	{
		Errc ec;
		int result = GetFontColor(out ec);
		Errc.ThrowError(ec);
		return result;
	}
}

public static class MessageGroupMarshalArgExtensions
{
	/// <summary>
	/// Errors surface through the plain GetNumber form; use the out overload below to inspect the
	/// code instead.
	/// </summary>
	public static int GetNumber(this Arg<MessageGroupMarshal> arg)
	{
		return arg.marshalObject.GetNumber();
	}
	
	public static int GetNumber(this Arg<MessageGroupMarshal> arg, out Errc ec)
	{
		return arg.marshalObject.GetNumber(out ec);
	}
	
	public static StringMarshal GetName(this Arg<MessageGroupMarshal> arg)
	{
		return arg.marshalObject.GetName();
	}
	
	public static StringMarshal GetName(this Arg<MessageGroupMarshal> arg, out Errc ec)
	{
		return arg.marshalObject.GetName(out ec);
	}
	
	public static StringMarshal GetDescription(this Arg<MessageGroupMarshal> arg)
	{
		return arg.marshalObject.GetDescription();
	}
	
	public static StringMarshal GetDescription(this Arg<MessageGroupMarshal> arg, out Errc ec)
	{
		return arg.marshalObject.GetDescription(out ec);
	}
	
	public static int GetColor(this Arg<MessageGroupMarshal> arg)
	{
		return arg.marshalObject.GetColor();
	}
	
	public static int GetColor(this Arg<MessageGroupMarshal> arg, out Errc ec)
	{
		return arg.marshalObject.GetColor(out ec);
	}
	
	public static int GetFontColor(this Arg<MessageGroupMarshal> arg)
	{
		return arg.marshalObject.GetFontColor();
	}
	
	public static int GetFontColor(this Arg<MessageGroupMarshal> arg, out Errc ec)
	{
		return arg.marshalObject.GetFontColor(out ec);
	}
}
