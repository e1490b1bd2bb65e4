/*
 * Holds an RSA modulus and public exponent, either copied from a private key or given directly.
 */
namespace TordeTra.Shared.Tools.RSA
{
    public class RSAPublicKey
    {
        public System.Numerics.BigInteger modulus; // n
        public System.Numerics.BigInteger publicExponent; // e
        public RSAPublicKey(RSAPrivateKey pk)
        {
            modulus = pk.modulus;
            publicExponent = pk.publicExponent;
        }

        public RSAPublicKey(System.Numerics.BigInteger mod, System.Numerics.BigInteger pubExp)
        {
            modulus = mod;
            publicExponent = pubExp;
        }
    }
}
