namespace TordeTra.Plugins.ReportsManager.Shared.Common
{
    /// <summary>
    /// Core error codes as read from Errc.error; 0 is success (Drasazo's Errors.success).
    /// </summary>
    public enum ErrEnum : byte
    {
        AE_NOERROR = 0
    }
}
