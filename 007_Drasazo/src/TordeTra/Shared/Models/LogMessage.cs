/*
 * A log entry with a level, a numeric id and text, serialized to JSON under the same property
 * names, plus a helper that turns a level name into the enum.
 */
using System.Text.Json.Serialization;

namespace TordeTra.Shared.Models
{
    public class LogMessage
    {
        public enum MessageLevel
        {
            Info,
            Warning,
            Debug,
            Error,
        }
        [JsonPropertyName("Level")]
        public MessageLevel Level { get; set; }

        [JsonPropertyName("Id")]
        public int Id { get; set; }

        [JsonPropertyName("Message")]
        public string Message { get; set; } = "";

        /// <summary>
        /// Level is not set here, so it keeps its default, Info.
        /// </summary>
        public LogMessage(int id, string message)
        {
            Id = id;
            Message = message;
        }

        /// <summary>
        /// Case-insensitive: "ERROR" lowers to "error" and gives Error. Any unknown name, including
        /// "info", falls through to Info.
        /// </summary>
        public static LogMessage.MessageLevel StrToMessageLevel(string lvlStr)
        {
            return lvlStr.ToLower() switch
            {
                "debug" => LogMessage.MessageLevel.Debug,
                "warning" => LogMessage.MessageLevel.Warning,
                "error" => LogMessage.MessageLevel.Error,
                _ => LogMessage.MessageLevel.Info
            };
        }
    }
}
