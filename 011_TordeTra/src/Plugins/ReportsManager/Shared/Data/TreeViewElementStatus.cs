namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    /// <summary>
    /// Status carried in TreeViewPath.DataType; None (0) is a path with no check state.
    /// </summary>
    public enum TreeViewElementStatus : byte
    {
        None = 0
    }
}
