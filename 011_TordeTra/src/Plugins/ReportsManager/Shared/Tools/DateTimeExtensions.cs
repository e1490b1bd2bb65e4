namespace TordeTra.Plugins.ReportsManager.Shared.Tools
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Seconds since the Unix epoch, as the report SQL's to_timestamp takes them. Local and
        /// Unspecified kinds are read as local time, as Drasazo's UnixTimestamp reads them.
        /// </summary>
        public static double ConvertToUnixTimestamp(this DateTime date) =>
            new DateTimeOffset(date).ToUnixTimeMilliseconds() / 1000d;
    }
}
