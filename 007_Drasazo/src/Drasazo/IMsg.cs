/*
 * Declares the interop interface for a message. It has getters and setters for id, type, action,
 * status, user type, user id and flags, read-only access to message id, component ids and
 * parameters, and Clone for a copy. Every member reports failure through an out Errc rather than
 * an exception.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Drasazo.Interop;

namespace Drasazo;

[Guid("F34130B0-E8AA-344B-8F66-9428A7FF5235")]
public interface IMsg : IBase
{
	
	public static Guid Iid()
	{
		GuidAttribute? attr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IMsg), typeof(GuidAttribute));
		return (attr is not null) ? Guid.Parse(attr.Value) : Guid.Empty;
	}
	
	MsgParamsMarshal Params(out Errc ec);
	
	void SetId(Guid id, out Errc ec);
	
	void SetType(string type, out Errc ec);
	
	void SetAction(int action, out Errc ec);
	
	Guid GetId(out Errc ec);
	
	StringMarshal GetTypeI(out Errc ec);
	
	int GetAction(out Errc ec);
	
	Guid GetMessageId(out Errc ec);
	
	int GetStatus(out Errc ec);
	
	void SetStatus(int status, out Errc ec);
	
	void SetUserType(string type, out Errc ec);
	
	StringMarshal GetUserType(out Errc ec);
	
	Guid GetUserId(out Errc ec);
	
	void SetUserId(Guid userId, out Errc ec);
	
	Guid GetCompId(out Errc ec);
	
	Guid GetSrcCompId(out Errc ec);
	
	byte GetFlags(out Errc ec);
	
	void SetFlags(byte flags, out Errc ec);
	
	MsgMarshal Clone(out Errc ec);
}
