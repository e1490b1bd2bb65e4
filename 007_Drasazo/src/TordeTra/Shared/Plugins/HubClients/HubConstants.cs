/*
 * Maps each hub type to its lowercase name, for example Globalv2 to "globalhubv2". A value outside
 * the enum gives an empty string.
 */
namespace TordeTra.Shared.Plugins.HubClients
{
    public static class HubConstants
    {
        public enum HubTypes
        {
            Global,
            WebCore,
            Globalv2
        }
        public static string HubTypeToString(HubTypes hubType) =>
            hubType switch
            {
                HubTypes.Global => "globalhub",
                HubTypes.WebCore => "webcorehub",
                HubTypes.Globalv2 => "globalhubv2",
                _ => "",
            };
    }
}
