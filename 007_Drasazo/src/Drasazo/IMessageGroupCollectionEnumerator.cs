using System;
using System.Net.Http;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

[Guid("50A3EE09-AC5E-376D-BD33-87E4C452B9CB")]
public interface IMessageGroupCollectionEnumerator : IBase, IEnumerator<MessageGroupMarshal>
{
	
	public static Guid Iid()
	{
		GuidAttribute? attr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IMessageGroupCollectionEnumerator), typeof(GuidAttribute));
		return (attr is not null) ? Guid.Parse(attr.Value) : Guid.Empty;
	}
	
	void First(out Errc ec);
	
	void Next(out Errc ec);
	
	bool Eof(out Errc ec);
	
	MessageGroupMarshal Current(out Errc ec);
	
	/// <summary>
	/// Current and MoveNext set this flag and First clears it. MoveNext reads it to decide whether
	/// to advance before testing Eof.
	/// </summary>
	bool _currentCalled
	{
		get;
		set;
	}
	MessageGroupMarshal IEnumerator<MessageGroupMarshal>.Current
	{
		get
		{
			Errc ec;
			return Current(out ec);
		}
	}
	object? IEnumerator.Current
	{
		get
		{
			Errc ec;
			return Current(out ec);
		}
	}
	void IEnumerator.Reset()
	{
		Errc ec;
		First(out ec);
	}
	/// <summary>
	/// Right after First, MoveNext only tests Eof, so the first item is not skipped. Later calls
	/// advance whether or not Current was read. With A,B: true (A), read, then Next gives true
	/// (B).
	/// </summary>
	bool IEnumerator.MoveNext()
	{
		Errc ec;
		if (_currentCalled)
		{
			Next(out ec);
		}
		_currentCalled = true;
		return !Eof(out ec);
	}
}
