namespace Drasazo
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Drasazo.Interop;

#pragma warning disable 108, 114, 1591

[Guid("7D05414B-8708-317A-B52E-9520A834A531")]
public  interface IObjectExtCollectionEnumerator :  IBase, IDisposable, IEnumerator<ObjectExtMarshal>
{
	public new static Guid Iid()
	{
		GuidAttribute? attrib = (GuidAttribute?) Attribute.GetCustomAttribute(typeof(IObjectExtCollectionEnumerator), typeof(GuidAttribute));
		if (attrib != null)
			return Guid.Parse(attrib.Value);
		return Guid.Empty;
	}

	void First(out Errc __ec);
	void Next(out Errc __ec);
	bool Eof(out Errc __ec);
	ObjectExtMarshal Current(out Errc __ec);

	/// <summary>
	/// Current sets this and First clears it. MoveNext advances only while it is set.
	/// </summary>
	public bool _currentCalled { set; get; }

	ObjectExtMarshal IEnumerator<ObjectExtMarshal>.Current
	{
		get
		{
			Errc Errcc;
			return Current(out Errcc);
		}
	}

	object? IEnumerator.Current
	{
		get
		{
			Errc Errcc;
			return Current(out Errcc);
		}
	}

	void IEnumerator.Reset()
	{
		Errc Errcc;
		First(out Errcc);
	}

	/// <summary>
	/// The first MoveNext does not advance, so a fresh enumerator must already sit on its first
	/// item. Each later MoveNext advances by one item.
	/// </summary>
	bool IEnumerator.MoveNext()
	{
		Errc Errcc;
		if (_currentCalled)
			Next(out Errcc);
		_currentCalled = true;
		return !Eof(out Errcc);
	}
}

}
