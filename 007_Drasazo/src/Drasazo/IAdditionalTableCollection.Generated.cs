/*
 * Declares a GUID-tagged collection interface that looks up or creates named tables, returned as
 * ParamsCollectionMarshal with an Errc out value. It also produces a native enumerator.
 * Enumeration walks the StringMarshal names through that enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Drasazo
{
[Guid("8725AC0E-5F34-3A4E-9083-1197FD8ED19C")]
public interface IAdditionalTableCollection : IBase, IEnumerable<StringMarshal> {

	public static new Guid Iid() 
	{
		var attr = (GuidAttribute?) Attribute.GetCustomAttribute(typeof(IAdditionalTableCollection), typeof(GuidAttribute));
		return attr != null ? Guid.Parse(attr.Value) : Guid.Empty;
	}

	ParamsCollectionMarshal GetAdditionalTable(string name, out Errc ec);
	ParamsCollectionMarshal CreateAdditionalTable(string name, out Errc ec);
	AdditionalTableCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

/// <summary>
/// foreach obtains a fresh enumerator on each call through CreateEnumerator, and any error code
/// from it is discarded.
/// </summary>
IEnumerator<StringMarshal> IEnumerable<StringMarshal>.GetEnumerator() 
{
	return this.CreateEnumerator(out _);
}

IEnumerator IEnumerable.GetEnumerator() 
{
	return this.GetEnumerator();
}

}
}
