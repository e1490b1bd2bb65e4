/*
 * Check-selection modes that BaseElement and FastTreeViewItem consult when a checkbox changes.
 */
namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public enum CheckSelectMode
    {
        None = 0,
        Children = 1,
        All = 2
    }
}
