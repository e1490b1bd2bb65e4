/*
 * A preset that stores a tree selection as a SelectedList of TreeViewPath entries.
 */
namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public class FastTreePreset : BasePreset
    {
        public SelectedList<TreeViewPath> SelectedList { get; set; } = new SelectedList<TreeViewPath>();

        public FastTreePreset() : base() { }
    }
}
