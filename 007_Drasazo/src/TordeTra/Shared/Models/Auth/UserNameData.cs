/*
 * MessagePack model of a user's Guid, name and admin flag, with positional keys.
 */
using MessagePack;
using System;

namespace TordeTra.Shared.Models.Auth
{
	[MessagePackObject]
	public class UserNameData
	{
		[Key(0)]
		public Guid Guid { get; set; }
		[Key(1)]
		public string Name { get; set; } = "";

		[Key(2)]
		public bool IsAdmin { get; set; } = false;
	} // class UserNameData
} // namespace TordeTra.Shared.Models.Auth
