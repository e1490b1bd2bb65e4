/*
 * Declares the interop interface for a collection of message groups. It becomes usable in foreach
 * by creating a native enumerator through CreateEnumerator.
 */
using System;
using System.Net.Http;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

[Guid("BFEA7506-648C-3866-95A8-1AEE13AFB56E")]
public interface IMessageGroupCollection : IBase, IEnumerable<MessageGroupMarshal>
{
	
	public static Guid Iid()
	{
		GuidAttribute? attr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IMessageGroupCollection), typeof(GuidAttribute));
		return (attr is not null) ? Guid.Parse(attr.Value) : Guid.Empty;
	}
	
	MessageGroupCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);
	
	IEnumerator<MessageGroupMarshal> IEnumerable<MessageGroupMarshal>.GetEnumerator()
	{
		Errc ec;
		// foreach sees only the returned enumerator, because ec is not passed on from here.
		return CreateEnumerator(out ec);
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
