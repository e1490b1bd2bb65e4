/*
 * Declares shared value types: an int-backed key code enumeration, a numbered value-type
 * enumeration, a flags enumeration, a disposable interface, and two byte-packed pointer structs.
 * There are no method bodies. Every enum member has an explicit number, so members can be
 * reordered without changing any value. The structs depend on sequential layout with no padding.
 */
namespace Drasazo;

/// <summary>
/// Several names share one value. key_return and key_enter are both 0x000D; key_print, key_sysreq
/// and key_comma are all 0x002C. key_insert and key_minus, key_delete and key_period, key_meta and
/// key_bracket_left, and key_f12 and key_brace_left also coincide, and key_any equals key_space.
/// Such aliases cannot both be case labels in one switch, and ToString on a shared value may return
/// any of its names.
/// </summary>
public enum HotKeys : int
{
    empty_key = 0x0000,
    key_escape = 0x0018,
    key_tab = 0x0009,
    key_backspace = 0x0008,
    key_return = 0x000D,
    key_enter = 0x000D,
    key_insert = 0x002D,
    key_delete = 0x002E,
    key_pause = 0x0013,
    key_print = 0x002C,
    key_sysreq = 0x002C,
    key_home = 0x0080,
    key_end = 0x0061,
    key_left = 0x0064,
    key_up = 0x0068,
    key_right = 0x0066,
    key_down = 0x0062,
    key_pageup = 0x0069,
    key_pagedown = 0x0063,
    key_control = 0x0011,
    key_alt = 0x0012,
    key_shift = 0x0010,
    key_meta = 0x005B,
    key_f1 = 0x0070,
    key_f2 = 0x0071,
    key_f3 = 0x0072,
    key_f4 = 0x0073,
    key_f5 = 0x0074,
    key_f6 = 0x0075,
    key_f7 = 0x0076,
    key_f8 = 0x0077,
    key_f9 = 0x0078,
    key_f10 = 0x0079,
    key_f11 = 0x007A,
    key_f12 = 0x007B,
    key_space = 0x0020,
    key_any = key_space,
    key_exclam = 0x0021,
    key_quote_dbl = 0x0022,
    key_number_sign = 0x0023,
    key_dollar = 0x0024,
    key_percent = 0x0025,
    key_ampersand = 0x0026,
    key_apostrophe = 0x0027,
    key_paren_left = 0x0028,
    key_paren_right = 0x0029,
    key_asterisk = 0x002A,
    key_plus = 0x002B,
    key_comma = 0x002C,
    key_minus = 0x002D,
    key_period = 0x002E,
    key_slash = 0x002F,
    key_0 = 0x0030,
    key_1 = 0x0031,
    key_2 = 0x0032,
    key_3 = 0x0033,
    key_4 = 0x0034,
    key_5 = 0x0035,
    key_6 = 0x0036,
    key_7 = 0x0037,
    key_8 = 0x0038,
    key_9 = 0x0039,
    key_colon = 0x003A,
    key_semicolon = 0x003B,
    key_less = 0x003C,
    key_equal = 0x003D,
    key_greater = 0x003E,
    key_question = 0x003F,
    key_at = 0x0040,
    key_a = 0x0041,
    key_b = 0x0042,
    key_c = 0x0043,
    key_d = 0x0044,
    key_e = 0x0045,
    key_f = 0x0046,
    key_g = 0x0047,
    key_h = 0x0048,
    key_i = 0x0049,
    key_j = 0x004A,
    key_k = 0x004B,
    key_l = 0x004C,
    key_m = 0x004D,
    key_n = 0x004E,
    key_o = 0x004F,
    key_p = 0x0050,
    key_q = 0x0051,
    key_r = 0x0052,
    key_s = 0x0053,
    key_t = 0x0054,
    key_u = 0x0055,
    key_v = 0x0056,
    key_w = 0x0057,
    key_x = 0x0058,
    key_y = 0x0059,
    key_z = 0x005A,
    key_bracket_left = 0x005B,
    key_backslash = 0x005C,
    key_bracket_right = 0x005D,
    key_ascii_circum = 0x005E,
    key_underscore = 0x005F,
    key_quote_left = 0x0060,
    key_brace_left = 0x007B,
    key_bar = 0x007C,
    key_brace_right = 0x007D,
    key_ascii_tilde = 0x007E,
}

/// <summary>
/// Only unknown_type is negative; the rest run from 0 to 19 without gaps. A cast from an int
/// outside -1..19 still compiles, but yields an unnamed value that Enum.IsDefined rejects.
/// </summary>
public enum TypesT : int
{
    unknown_type = -1,
    void_type = 0,
    bool_type = 1,
    int8_type = 2,
    uint8_type = 3,
    int16_type = 4,
    uint16_type = 5,
    int32_type = 6,
    uint32_type = 7,
    int64_type = 8,
    uint64_type = 9,
    float32_type = 10,
    float64_type = 11,
    string_type = 12,
    char_type = 13,
    uuid_type = 14,
    datetime_type = 15,
    time_type = 16,
    date_type = 17,
    buffer_type = 18,
    binary_type = 19,
}

/// <summary>
/// Because this is a flags enum, error (-1, all bits set) contains inactive:
/// DbFlags.error.HasFlag(DbFlags.inactive) is true. HasFlag(normal) is true for any value, since
/// normal is zero. Test for error by equality, not by bit.
/// </summary>
[System.Flags]
public enum DbFlags : int
{
    error = -1,
    normal = 0x00000000,
    inactive = 0x00000001,
}

/// <summary>
/// Implementers must supply Dispose as well as the two reference methods, each of which returns a
/// UInt32.
/// </summary>
public interface IBase : IDisposable
{
    public UInt32 AddReference();
    public UInt32 ReleaseReference();
}

/// <summary>
/// A single IntPtr with Pack = 1 makes the struct exactly pointer-sized (4 or 8 bytes), so it can
/// stand where one native pointer is expected.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct QWidget
{
    public IntPtr Ptr;
}

/// <summary>
/// Three consecutive IntPtr fields with no padding. In a 64-bit process In is at offset 0, Out at 8
/// and Audio at 16, 24 bytes in all.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct Spec
{
    public IntPtr In;
    public IntPtr Out;
    public IntPtr Audio;
}
