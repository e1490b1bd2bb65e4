/*
 * Binds a JSON object with content, include, context and contexts keys through System.Text.Json.
 * Include and Context stay empty when their keys are absent.
 */
using System;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace TordeTra.Tools.TR
{
    public class TRJSONObject
    {
        [JsonPropertyName("content")]
        public JsonNode Content { get; set; }

        [JsonPropertyName("include")]
        public string[] Include { get; set; } = Array.Empty<string>();

        [JsonPropertyName("context")]
        public string Context { get; set; } = String.Empty;

        [JsonPropertyName("contexts")]
        public JsonArray Contexts { get; set; }
    }
}
