/*
 * JSON document shape with include names, a context string, arbitrary content and an array of
 * contexts.
 */
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace TordeTra.Shared.Models
{
	public class TRJSONObject
	{
		[JsonPropertyName("include")]
		public string[] Include { get; set; } = Array.Empty<string>();
		[JsonPropertyName("context")]
		public string Context { get; set; } = String.Empty;
		/// <summary>
		/// Content and Contexts stay null when the JSON omits them.
		/// </summary>
		[JsonPropertyName("content")]
		public JsonNode Content { get; set; }
		[JsonPropertyName("contexts")]
		public JsonArray Contexts { get; set; }
	} // class TRJSONObject
} // namespace TordeTra.Shared.Models
