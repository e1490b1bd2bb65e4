/*
 * MessagePack model of login data; integer keys fix field order on the wire.
 */
using MessagePack;

namespace TordeTra.Shared.Models.Auth
{
	[MessagePackObject]
	public class LoginArcData
	{
		[Key(0)]
		public Guid UserId { get; set; } = Guid.Empty;
		[Key(1)]
		public string Fullname { get; set; } = "";
		[Key(2)]
		public string Password { get; set; } = "";
	} // class LoginArcData
} // namespace TordeTra.Shared.Models.Auth
