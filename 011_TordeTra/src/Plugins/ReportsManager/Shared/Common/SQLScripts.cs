/*
 * Holds a fixed query that reads number, description and color from the message_groups table, and
 * a static array of six type names.
 */
using System.Linq;
using System.Text.Unicode;

namespace TordeTra.Plugins.ReportsManager.Shared.Common
{
    public class SQLScripts
    {
        public const string GET_MESSAGE_GROUPS_INFO = "select number, description, color from \"message_groups\"";

        public static string[] NON_OBJECT_TYPES = { "core", "web_core", "shell", "config_manager", "alarm_window", "user" };
    }
}
