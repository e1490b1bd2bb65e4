/*
 * Exposes a native First/Next/Eof/Current cursor as a standard IEnumerator of StringMarshal. Every
 * Errc from the native calls is thrown away. A flag that implementers must provide tracks whether
 * MoveNext has run before.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Drasazo
{
[Guid("87F5DAEF-5EAC-3A1D-90A4-DBC426D43C1E")]
public interface IAdditionalTableCollectionEnumerator : IBase, IEnumerator<StringMarshal> {

	public static new Guid Iid() 
	{
		var attr = (GuidAttribute?) Attribute.GetCustomAttribute(typeof(IAdditionalTableCollectionEnumerator), typeof(GuidAttribute));
		return attr != null ? Guid.Parse(attr.Value) : Guid.Empty;
	}

	void First(out Errc ec);
	void Next(out Errc ec);
	bool Eof(out Errc ec);
	StringMarshal Current(out Errc ec);

StringMarshal IEnumerator<StringMarshal>.Current 
{
	get 
	{
		return Current(out var _);
	}
}

void IEnumerator.Reset() 
{
	First(out var _);
}

/// <summary>
/// The first MoveNext does not advance, so the item the cursor already points at is produced first.
/// Later calls invoke Next, and each call reports true while Eof is false.
/// </summary>
bool IEnumerator.MoveNext() 
{
	if(_currentCalled) Next(out var _);
	_currentCalled = true;
	return !Eof(out var _);
}

object IEnumerator.Current 
{
	get 
	{
		return Current(out var _);
	}
}

bool _currentCalled { get; set; }
}
}
