/*
 * Holds the filter settings for the events report: a date range, two option flags, the selected
 * objects and actions, and a per-object check state keyed by object Guid. ToString renders the
 * flags, dates and selected values one per line, and leaves out ObjTimes.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;

namespace Events
{
    public class ParamsModel
    {
        public DateTime DateBegin { get; set; }
        public DateTime DateEnd { get; set; }
        public bool IsExtendedReport { get; set; } = false;
        public bool IncludeDemoEvents { get; set; } = false;

        public SelectedList<Guid> Objects { get; set; } = new();
        public SelectedList<string> Actions { get; set; } = new();
        /// <summary>
        /// Keyed by object Guid and starts empty, so an object with no entry has no stored check
        /// state.
        /// </summary>
        public Dictionary<Guid, ObjTime> ObjTimes { get; set; } = new();

        public class ObjTime
        {
            public ObjTime(int checkCounter, bool @checked, CheckSelectMode checkSelectMode)
            {
                CheckCounter = checkCounter;
                Checked = @checked;
                CheckSelectMode = checkSelectMode;
            }

            /// <summary>
            /// Leaves Checked false, CheckCounter zero and CheckSelectMode at its type's default.
            /// </summary>
            public ObjTime()
            {
            }

            public int CheckCounter { get; set; }
            public bool Checked { get; set; } = false;
            public CheckSelectMode CheckSelectMode { get; set; }
        }

        public override string ToString()
        {
            System.Text.StringBuilder result = new();
            result.AppendLine($"IsExtendedReport: {IsExtendedReport}");
            result.AppendLine($"IncludeDemoEvents: {IncludeDemoEvents}");
            result.AppendLine($"DateBegin: {DateBegin}");
            result.AppendLine($"DateEnd: {DateEnd}");
            // Joins Values with a comma and a space, so two guids a and b give "a, b"; an empty
            // list leaves only the label on the line.
            result.AppendLine($"Objects: {string.Join(", ", Objects.Values)}");
            result.AppendLine($"Actions: {string.Join(", ", Actions.Values)}");
            return result.ToString();
        }
    }
}
