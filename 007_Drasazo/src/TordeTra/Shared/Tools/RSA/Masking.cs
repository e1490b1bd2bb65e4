/*
 * Stretches a seed to l bytes by hashing the seed plus a 4-byte counter and joining the digests,
 * e.g. l 40 with 32-byte digests uses counters 0 and 1 and keeps 40 of 64 bytes.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace TordeTra.Shared.Tools.RSA
{
    public class Masking
    {
        public static byte[] MGF1(byte[] seed, int l, Func<byte[], byte[]> hash_func)
        {
            List<byte> tmp = new List<byte>();
            int counter = 0;
            while (tmp.Count() < l)
            {
                var c = Helper.I2OSP(counter, 4);
                Array.Reverse(c);
                List<byte> data = new List<byte>(seed);
                data.AddRange(c);
                var hash = hash_func(data.ToArray());
                tmp.AddRange(hash);
                counter++;
            }
            return tmp.GetRange(0, l).ToArray();
        }
    }
}
