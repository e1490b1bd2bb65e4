/*
 * Decrypts an AES-CBC file and returns the JSON text it holds, for callers such as
 * CommonDrasazoEnvironment.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;

namespace TordeTra.Tools
{
    public class Helpers
    {
        /// <summary>
        /// A missing file throws FileNotFoundException. Every later failure, such as a wrong key
        /// size or a file length that is not a multiple of 16 under PaddingMode.None, becomes
        /// FormatException.
        /// </summary>
        [UnsupportedOSPlatform("browser")]
        public static string DecryptAESFile(string filePath, byte[] key, byte[]? iv = null)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(filePath + " file is missing");
            }

            try
            {
                using var aes = Aes.Create();
                aes.Key = key;
                if (iv == null)
                {
                    iv = new byte[16];
                    Array.Fill(iv, (byte)0x00);
                }

                var bytes = File.ReadAllBytes(filePath);
                var bytesEnc = aes.DecryptCbc(bytes, iv, PaddingMode.None);
                var res = Encoding.UTF8.GetString(bytesEnc);
                var offset = 0;
                if (res.StartsWith('\uFEFF'))
                {
                    offset = 1;
                }

                // Drops a leading BOM and any bytes after the last closing brace. Text with no
                // brace gives an empty string, or a FormatException when a BOM was present.
                res = res[offset..(res.LastIndexOf('}') + 1)];

                return res;
            }
            catch
            {
                throw new FormatException(filePath + " file is bad");
            }
        }
    }
}
