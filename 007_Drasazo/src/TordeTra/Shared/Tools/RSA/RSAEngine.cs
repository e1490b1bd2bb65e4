/*
 * Encrypts and decrypts with RSA and OAEP padding over raw BigInteger key numbers. RSAPrivateKey
 * takes n, e and d from a key pair that the platform RSA makes. RSAEngine pads and masks a block,
 * then raises it to e or d modulo n. Decrypt runs Encrypt's steps backwards, then checks the
 * leading byte and the label hash.
 */
using System.Numerics;
using System.Security.Cryptography;

namespace TordeTra.Shared.Tools.RSA;

public class RSAPrivateKey
{
    public BigInteger modulus; // n
    public BigInteger publicExponent; // e
    public BigInteger privateExponent; // d

    /// <summary>
    /// A new key pair of the given size in bits.
    /// </summary>
    public RSAPrivateKey(int bits)
    {
        using var rsa = System.Security.Cryptography.RSA.Create(bits);
        var p = rsa.ExportParameters(true);
        // ExportParameters gives unsigned big-endian byte arrays, and they are read the same way
        // here. The CRT values are dropped, so decryption uses d directly.
        modulus = new BigInteger(p.Modulus, true, true);
        publicExponent = new BigInteger(p.Exponent, true, true);
        privateExponent = new BigInteger(p.D, true, true);
    }
}

public static class Helper
{
    /// <summary>
    /// The value's lowest len bytes, least significant first.
    /// </summary>
    public static byte[] I2OSP(int value, int len) => BitConverter.GetBytes(value)[..len];
}

/// <summary>
/// RSA with OAEP padding (SHA-512, MGF1 of SHA-512) over the numbers of the key. A public-key
/// engine encrypts; a private-key engine also decrypts.
/// </summary>
public class RSAEngine
{
    public RSAPublicKey publicKey;
    private readonly RSAPrivateKey _privateKey;
    /// <summary>
    /// Modulus length in bytes, rounded up: a 2048-bit n gives (2048 + 7) / 8 = 256.
    /// </summary>
    private int K => (int)((publicKey.modulus.GetBitLength() + 7) / 8);

    public RSAEngine(RSAPublicKey key) => publicKey = key;

    public RSAEngine(RSAPrivateKey key) : this(new RSAPublicKey(key)) => _privateKey = key;

    public byte[] Encrypt(byte[] data, byte[] label, RSAEncryptionScheme scheme)
    {
        CheckScheme(scheme);
        int k = K, hLen = SHA512.HashSizeInBytes;
        // With k = 256 and hLen = 64, the limit is 256 - 128 - 2 = 126 bytes of message.
        if (data.Length > k - 2 * hLen - 2)
            throw new CryptographicException("Message too long.");

        // Data block of k - hLen - 1 bytes (191 for k = 256), laid out as the label hash, zero
        // padding, a 1 byte, then the message at the very end.
        var db = new byte[k - hLen - 1];
        SHA512.HashData(label ?? []).CopyTo(db, 0);
        db[db.Length - data.Length - 1] = 1;
        data.CopyTo(db, db.Length - data.Length);
        var seed = RandomNumberGenerator.GetBytes(hLen);
        // The data block is masked from the seed first, then the seed from the masked block;
        // Decrypt relies on this order to unmask them.
        Xor(db, Masking.MGF1(seed, db.Length, SHA512.HashData));
        Xor(seed, Masking.MGF1(db, hLen, SHA512.HashData));

        // em[0] stays 0, which keeps the number below n.
        var em = new byte[k];
        seed.CopyTo(em, 1);
        db.CopyTo(em, 1 + hLen);
        var c = BigInteger.ModPow(new BigInteger(em, true, true), publicKey.publicExponent, publicKey.modulus);
        return ToBytes(c, k);
    }

    public byte[] Decrypt(byte[] data, byte[] label, RSAEncryptionScheme scheme)
    {
        CheckScheme(scheme);
        if (_privateKey == null)
            throw new InvalidOperationException("Decrypting needs the private key.");
        int k = K, hLen = SHA512.HashSizeInBytes;
        var m = BigInteger.ModPow(new BigInteger(data, true, true), _privateKey.privateExponent, publicKey.modulus);
        var em = ToBytes(m, k);

        var seed = em[1..(1 + hLen)];
        var db = em[(1 + hLen)..];
        Xor(seed, Masking.MGF1(db, hLen, SHA512.HashData));
        Xor(db, Masking.MGF1(seed, db.Length, SHA512.HashData));

        // The 1 separator is sought only after the label hash.
        int one = Array.IndexOf(db, (byte)1, hLen);
        if (em[0] != 0 || one < 0 || !db[..hLen].SequenceEqual(SHA512.HashData(label ?? [])))
            throw new CryptographicException("Decryption error.");
        return db[(one + 1)..];
    }

    private static void CheckScheme(RSAEncryptionScheme scheme)
    {
        if (scheme != RSAEncryptionScheme.OAEP)
            throw new NotSupportedException($"{scheme} is not supported.");
    }

    private static void Xor(byte[] target, byte[] mask)
    {
        for (int i = 0; i < target.Length; i++)
            target[i] ^= mask[i];
    }

    private static byte[] ToBytes(BigInteger value, int length)
    {
        var bytes = value.ToByteArray(true, true);
        var result = new byte[length];
        // Left-pads with zeros to the given length; values here are below n, so they fit in k
        // bytes.
        bytes.CopyTo(result, length - bytes.Length);
        return result;
    }
}
