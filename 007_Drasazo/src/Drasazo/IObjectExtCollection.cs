/*
 * Describes a native collection of object extensions that can be added to and enumerated; foreach
 * over it goes through CreateEnumerator, whose enumerator yields ObjectExtMarshal items.
 */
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

[Guid("FA3024AD-3DED-3338-A418-99E57CD09143")]
public  interface IObjectExtCollection :  IBase, IDisposable, IEnumerable<ObjectExtMarshal>
{
	public new static Guid Iid()
	{
		GuidAttribute? attrib = (GuidAttribute?) Attribute.GetCustomAttribute(typeof(IObjectExtCollection), typeof(GuidAttribute));
		if (attrib != null)
			return Guid.Parse(attrib.Value);
		return Guid.Empty;
	}
		
	// <inheritdoc/>
	void AddObjectExt(Arg<ObjectExtMarshal> obj, out Errc __ec);
	// <inheritdoc/>
	ObjectExtCollectionEnumeratorMarshal CreateEnumerator(out Errc __ec);

	IEnumerator<ObjectExtMarshal> IEnumerable<ObjectExtMarshal>.GetEnumerator()
	{
		Errc Errcc;
		// The error code from CreateEnumerator is discarded, so foreach cannot see a creation
		// failure.
		return CreateEnumerator(out Errcc);
	}

	/// <summary>
	/// Resolves to the generic GetEnumerator, so both forms share one path.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}

}
