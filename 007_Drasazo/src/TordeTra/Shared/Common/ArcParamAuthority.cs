/*
 * Turns a JSON text of authority parameters into a list of ParamAuthorityEnum values.
 * GetAuthorityParams hands the string to Helpers.TryDeserialize, targeting the private
 * AuthorityParams shape, and copies its array into a new list.
 */
using TordeTra.Shared.Tools;
using System.Text.Json.Serialization;

namespace TordeTra.Shared.Common;

public static class ArcParamAuthority
{
    /// <summary>
    /// Every member except none is a distinct power of two, so values can be OR-ed into one Int64
    /// mask; for example arm | disarm gives 6.
    /// </summary>
    public enum ParamAuthorityEnum : Int64
    {
        none = 0,
        review = 1,
        arm = 2,
        disarm = 4,
        automatics_off = 8,
        automatics_on = 16,
        control_off = 32,
        control_on = 64,
        indication_test_off = 128,
        indication_test_on = 256,
        output_off = 512,
        output_on = 1024,
        rec_off = 2048,
        rec_on = 4096,
        restore_alarms = 8192,
        set_brightness = 16384,
        start = 32768,
        start_block = 65536,
        start_cancel = 131072,
        start_delay_increase = 262144,
        start_delay_reset = 524288,
        start_delay_stop = 1048576,
        test_off = 2097152,
        test_on = 4194304,
        keyboard_send_text = 8388608,
        sound_signal_reset = 16777216
    }

    /// <summary>
    /// Expects a JSON object whose "authority_param" key holds an array of enum values.
    /// </summary>
    class AuthorityParams
    {
        [JsonPropertyName("authority_param")]
        public ParamAuthorityEnum[] AuthorityParam { get; set; }
    };

    /// <summary>
    /// Returns an empty list, never null, when deserialization fails, yields null, or the array is
    /// missing.
    /// </summary>
    public static List<ParamAuthorityEnum> GetAuthorityParams(string value)
    {
        List<ParamAuthorityEnum> retVal = new();

        AuthorityParams? deserialized;
        if (Helpers.TryDeserialize<AuthorityParams>(value, out deserialized))
        {
            if (deserialized != null && deserialized.AuthorityParam != null)
            {
                retVal.AddRange(deserialized.AuthorityParam);
            }
        }

        return retVal;
    }
}
