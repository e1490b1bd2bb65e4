/*
 * Declares the interop interface for a message group, read through getters for number, name,
 * description, color and font color, each reporting failure through an out Errc.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

[Guid("50374323-3589-34C3-97DA-8D753710E5FA")]
public interface IMessageGroup : IBase
{
	
	public static Guid Iid()
	{
		GuidAttribute? attr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IMessageGroup), typeof(GuidAttribute));
		return (attr is not null) ? Guid.Parse(attr.Value) : Guid.Empty;
	}
	
	int GetNumber(out Errc ec);
	
	StringMarshal GetName(out Errc ec);
	
	StringMarshal GetDescription(out Errc ec);
	
	int GetColor(out Errc ec);
	
	int GetFontColor(out Errc ec);
}
