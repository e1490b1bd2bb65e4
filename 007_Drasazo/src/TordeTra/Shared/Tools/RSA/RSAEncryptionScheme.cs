namespace TordeTra.Shared.Tools.RSA;

/// <summary>
/// Defines the padding scheme used for RSA encryption.
/// </summary>
public enum RSAEncryptionScheme
{
    /// <summary>
    /// Optimal Asymmetric Encryption Padding (OAEP). Default scheme, more secure and recommended.
    /// </summary>
    OAEP,

    /// <summary>
    /// The same OAEP scheme under the name that says its hash (SHA-512).
    /// </summary>
    OAEPwithSHA_512 = OAEP,

    /// <summary>
    /// PKCS#1 v1.5 padding. Used primarily with RSA Sign/Verify (not recommended for new encryption use).
    /// </summary>
    PKCS1v1_5
}
