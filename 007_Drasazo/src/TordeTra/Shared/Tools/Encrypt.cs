/*
 * Hashes passwords with PBKDF2 and makes salts from random text; reproducing a hash needs the same
 * stored salt string.
 */
using System;
using System.Linq;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;

namespace TordeTra.Shared.Tools;

public class Encrypt
{
	[UnsupportedOSPlatform("browser")]
	public static string PasswordSecretAlgorithm(string password, string salt)
	{
		// SHA-256 with 100000 iterations and 32 output bytes gives a 64-character uppercase hex
		// string.
		string res = Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 100000, HashAlgorithmName.SHA256, 32));
		return res;
	}
	

	[UnsupportedOSPlatform("browser")]
	public static string GenerateSalt()
	{
		var res = Helpers.CreateMD5(RandomString(128));
		return res;
	}
	private static string RandomString(int length)
	{
		const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
		// Each character is picked independently with the cryptographic generator, so repeats are
		// allowed.
		return new string(Enumerable.Repeat(chars, length)
			.Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
	}
}
