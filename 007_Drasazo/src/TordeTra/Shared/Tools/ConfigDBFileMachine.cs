/*
 * Builds a database connection string and company id in the constructor from an AES-encrypted JSON
 * file at the platform's ConfigDB path. The decrypted JSON maps onto the nested JConfigDB types,
 * and only the first dboptions entry becomes a connection string. When the decrypted data fails to
 * deserialize or has no dboptions, ConnectionString stays null and CompId stays Guid.Empty.
 */
using System;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using TordeTra.Shared.Tools;

namespace TordeTra.Shared.Tools;

[UnsupportedOSPlatform("browser")]
public class ConfigDBFileMachine
{
	public string? ConnectionString { get; set; }
	public Guid CompId { get; set; }

	public ConfigDBFileMachine()
	{
		string configDBFile = PlatformDrasazoEnvironment.Instance.ConfigDBFile;

		// The 32-byte key starts zeroed and the text's bytes are copied over its start, so every
		// byte past the text stays zero.
		var cryptoKey = new byte[32];
		Array.Fill<byte>(cryptoKey, 0);
		Encoding.Default.GetBytes("CONFIG_DB_KEY_PLACEHOLDER").CopyTo(cryptoKey, 0);
		
		if (Helpers.TryDeserialize<JConfigDB>(
			    TordeTra.Tools.Helpers.DecryptAESFile(configDBFile, cryptoKey), out var cfg, true)
		    && cfg != null && cfg.DBOptions != null)
		{
			// First takes whichever entry the dictionary enumerates first; an empty dboptions
			// object would make it throw.
			ConnectionString = MakeConnectionString(cfg.DBOptions.First().Value);
			CompId = cfg.CompId;
		}
	}

	private static string MakeConnectionString(JConfigDB.JDBOptions dbOptions)
	{
		return $"Host={dbOptions.IP};Port={dbOptions.Port};Username={dbOptions.Login};Password={dbOptions.Password};Database={dbOptions.Base}";
	}

	public class JConfigDB
	{
		[JsonPropertyName("comp_id")] public Guid CompId { get; set; }

		[JsonPropertyName("dbms")] public DBMSType DBMS { get; set; }

		[JsonPropertyName("dboptions")]
		public Dictionary<string, JDBOptions>? DBOptions { get; set; }

		public enum DBMSType
		{
			MSSQL,
			Postgres,
			SQLite
		}

		public class JDBOptions
		{
			[JsonPropertyName("base")] public string Base { get; set; } = "";

			[JsonPropertyName("ip")] public string IP { get; set; } = "";

			[JsonPropertyName("login")] public string Login { get; set; } = "";

			[JsonPropertyName("password")] public string Password { get; set; } = "";

			[JsonPropertyName("port")] public string Port { get; set; } = "";
		}
	}
}
