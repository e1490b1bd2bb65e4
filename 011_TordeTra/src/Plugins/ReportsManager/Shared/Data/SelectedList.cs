/*
 * A list of values plus a list of partly checked values. Include defaults to false in the empty
 * constructor but to true in the list constructor, which stores the given list itself.
 */
using System.Collections.Generic;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public class SelectedList<T>
    {
        public bool Include { get; set; } = false;
        public List<T> Values { get; set; }
        public List<T> PartlyChecked { get; set; } = new List<T>();

        public SelectedList()
        {
            Values = new List<T>();
        }

        public SelectedList(List<T> values, bool include = true)
        {
            Values = values;
            Include = include;
        }
    }
}
