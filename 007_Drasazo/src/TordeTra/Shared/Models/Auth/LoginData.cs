namespace TordeTra.Shared.Models.Auth
{
	/// <summary>
	/// Both fields default to empty strings, so a fresh instance never holds null.
	/// </summary>
	public class LoginData
	{
		public string Login { get; set; } = "";
		public string Password { get; set; } = "";
	} // class LoginData
} // namespace TordeTra.Shared.Models.Auth
