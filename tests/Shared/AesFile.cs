using System.Security.Cryptography;
using System.Text;

namespace TordeTra.TestSupport;

/// <summary>
/// Writes a file in the AES form Helpers.DecryptAESFile reads, as the layout script writes it: CBC,
/// zero IV, no padding, the JSON padded with spaces to a multiple of 16 bytes; the key as the code
/// writes it, zero-filled to 32 bytes.
/// </summary>
public static class AesFile
{
    public static void Write(string path, string json, string key)
    {
        var k = new byte[32];
        Encoding.UTF8.GetBytes(key).CopyTo(k, 0);
        var length = Encoding.UTF8.GetByteCount(json);
        var bytes = Encoding.UTF8.GetBytes(json + new string(' ', (16 - length % 16) % 16));
        using var aes = Aes.Create();
        aes.Key = k;
        File.WriteAllBytes(path, aes.EncryptCbc(bytes, new byte[16], PaddingMode.None));
    }
}
