namespace TordeTra.Shared.Models.Auth
{
	/// <summary>
	/// Holds an RSA public key as two strings, Module and PublicExponent. Both default to empty.
	/// </summary>
	public class RSAPKey
	{
		public string Module { get; set; } = "";
		public string PublicExponent { get; set; } = "";
	} // class RSAPKey
} // namespace TordeTra.Shared.Models.Auth
