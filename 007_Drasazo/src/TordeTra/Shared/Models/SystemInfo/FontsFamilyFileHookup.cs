/*
 * Maps a font family name to its file under the JSON keys "family" and "file".
 */
using System.Text.Json.Serialization;

namespace TordeTra.Shared.Models.SystemInfo
{
	public class FontsFamilyFileHookup
	{
		[JsonPropertyName("family")]
		public string Family { get; set; } = string.Empty;

		[JsonPropertyName("file")]
		public string File { get; set; } = string.Empty;
	}
}
