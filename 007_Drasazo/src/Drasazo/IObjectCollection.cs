/*
 * Describes a native collection of core objects that declares one operation, CreateEnumerator, and
 * builds foreach support on top of it, so implementing classes get enumeration without extra code.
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

[Guid("30753B38-66C7-3943-B519-C4D614834D48")]
public  interface IObjectCollection :  IBase, IDisposable, IEnumerable<CoreObjectMarshal>
{
	public new static Guid Iid()
	{
		GuidAttribute? attrib = (GuidAttribute?) Attribute.GetCustomAttribute(typeof(IObjectCollection), typeof(GuidAttribute));
		if (attrib != null)
			return Guid.Parse(attrib.Value);
		return Guid.Empty;
	}

	ObjectCollectionEnumeratorMarshal CreateEnumerator(out Errc __ec);
		
	/// <summary>
	/// The error code is discarded, so foreach cannot see a failed enumerator creation.
	/// </summary>
	IEnumerator<CoreObjectMarshal> IEnumerable<CoreObjectMarshal>.GetEnumerator()
	{
		Errc Errcc;
		return CreateEnumerator(out Errcc);
	}

	IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}

}
