/*
 * Wraps RSACryptoServiceProvider for key generation, PKCS#1 v1.5 encryption and SHA-256 PKCS#1
 * signing, and adds a text form for keys made of base64 fields joined by '|'. Every operation
 * builds a fresh provider, imports the given RSAParameters and disposes it, so no key state
 * carries over between calls. A pair exported by GenerateKeyPairAsStrings must be read back with
 * the matching parser: KeyFromString for the eight-field private string, PublicKeyFromString for
 * the two-field public one. The two Run methods trace that path: generate, encrypt with the public
 * key, decrypt with the private key.
 */
using System;
using System.Security.Cryptography;

namespace Transport
{
    /// <summary>
    /// asymmetric encryption using Rivest-Shamir-Adleman (RSA) algorithm
    /// </summary>
    public class RsaHelper
    {
        public static void GenerateKeyPair(int keySize, ref RSAParameters privateKey, ref RSAParameters publicKey)
        {
            // Both exports come from the same provider instance, so the two structures describe
            // one matching pair; true includes the private CRT fields, false yields only Exponent
            // and Modulus.
            using (var rsa = new RSACryptoServiceProvider(keySize))
            {
                privateKey = rsa.ExportParameters(true) ;
                publicKey = rsa.ExportParameters(false) ;
            }
        }

        public static void GenerateKeyPairAsStrings(int keySize, ref string privateKey, ref string publicKey)
        {
            using (var rsa = new RSACryptoServiceProvider(keySize))
            {
                RSAParameters privateParameters = rsa.ExportParameters(true) ;
                privateKey = KeyToString(privateParameters) ;
                RSAParameters publicParameters = rsa.ExportParameters(false) ;
                publicKey = PublicKeyToString(publicParameters) ;
            }
        }

        public static byte[] Encrypt(RSAParameters key, ref byte[] data)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // ImportParameters replaces the provider's own key, so the effective key size
                // follows the imported Modulus.
                rsa.ImportParameters(key) ;
                // false selects PKCS#1 v1.5 padding, which caps the plaintext at the modulus
                // length minus 11 bytes: for a 1024-bit key that is 128 - 11 = 117 bytes, and
                // longer data throws CryptographicException.
                return rsa.Encrypt(data, false) ;
            }
        }

        public static byte[] Decrypt(RSAParameters key, ref byte[] data)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(key) ;
                // Needs the private fields; a key holding only Exponent and Modulus cannot
                // decrypt.
                return rsa.Decrypt(data, false) ;
            }
        }

        public static byte[] SignData(RSAParameters key, ref byte[] data)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(key) ;
                // Hashes data with SHA-256 and signs the digest with PKCS#1 v1.5 padding;
                // VerifySignature must use the same hash and padding pair to accept it.
                return rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1) ;
            }
        }

        public static bool VerifySignature(RSAParameters key, ref byte[] data, ref byte[] signature)
        {
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportParameters(key) ;
                    return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1) ;
                }
            } catch (Exception)
            {
                // Any exception, such as a malformed key or a null signature, is reported as a
                // failed verification, so callers cannot tell bad input from a bad signature.
                return false ;
            }
        }

        /// <summary>
        /// convert the private parameters to a base64 encoded string
        /// </summary>
        public static string KeyToString(RSAParameters key)
        {
            string p = Convert.ToBase64String(key.P) ;
            string q = Convert.ToBase64String(key.Q) ;
            string d = Convert.ToBase64String(key.D) ;
            string dp = Convert.ToBase64String(key.DP) ;
            string dq = Convert.ToBase64String(key.DQ) ;
            string inverseQ = Convert.ToBase64String(key.InverseQ) ;
            string exponent = Convert.ToBase64String(key.Exponent) ;
            string modulus = Convert.ToBase64String(key.Modulus) ;

            // The field order is fixed because KeyFromString reads the parts by index; base64
            // never contains '|', so the later split is unambiguous.
            return p + "|" + q + "|" + d + "|" + dp + "|" + dq + "|" + inverseQ + "|" + exponent + "|" + modulus ;
        }

        /// <summary>
        /// convert the base64 encoded private parameters back to an RSAParameters structure
        /// </summary>
        public static RSAParameters KeyFromString(string text)
        {
            // Expects the eight-field layout of KeyToString; fewer parts throw
            // IndexOutOfRangeException, extra parts are ignored, and bad base64 throws
            // FormatException.
            string[] parts = text.Split('|') ;

            RSAParameters key = new RSAParameters() ;
            key.P = Convert.FromBase64String(parts[0]) ;
            key.Q = Convert.FromBase64String(parts[1]) ;
            key.D = Convert.FromBase64String(parts[2]) ;
            key.DP = Convert.FromBase64String(parts[3]) ;
            key.DQ = Convert.FromBase64String(parts[4]) ;
            key.InverseQ = Convert.FromBase64String(parts[5]) ;
            key.Exponent = Convert.FromBase64String(parts[6]) ;
            key.Modulus = Convert.FromBase64String(parts[7]) ;

            return key ;
        }

        /// <summary>
        /// convert the public parameters to a base64 encoded string
        /// </summary>
        public static string PublicKeyToString(RSAParameters key)
        {
            string exponent = Convert.ToBase64String(key.Exponent) ;
            string modulus = Convert.ToBase64String(key.Modulus) ;
            return exponent + "|" + modulus ;
        }

        /// <summary>
        /// convert the base64 encoded public parameters back to an RSAParameters structure
        /// </summary>
        public static RSAParameters PublicKeyFromString(string text)
        {
            // Reads Exponent then Modulus, the order PublicKeyToString writes; an eight-field
            // private string would have its P and Q taken as exponent and modulus, so the two
            // formats must not be mixed.
            string[] parts = text.Split('|') ;

            RSAParameters key = new RSAParameters() ;
            key.Exponent = Convert.FromBase64String(parts[0]) ;
            key.Modulus = Convert.FromBase64String(parts[1]) ;

            return key ;
        }

        public static string DecodeUnicode(byte[] data)
        {
            // Encoding.Unicode is UTF-16 little-endian, two bytes per character, and must pair
            // with EncodeUnicode.
            return System.Text.Encoding.Unicode.GetString(data) ;
        }

        public static byte[] EncodeUnicode(string text)
        {
            return System.Text.Encoding.Unicode.GetBytes(text) ;
        }

        public static void RunRoundTrip()
        {
            // RSA 1024
            string private_key = "";
            string public_key = "";

            // generate the key parameters
            GenerateKeyPairAsStrings(1024, ref private_key, ref public_key) ;

            Console.WriteLine("Private key: " + private_key) ;
            Console.WriteLine("Public key: " + public_key) ;

            // encrypting with the public key
            string clear_text = "Hello World!";
            Console.WriteLine("Clear text is: " + clear_text) ;
            byte[] clear_bytes = EncodeUnicode(clear_text) ;
            // "Hello World!" is 12 characters, so 24 UTF-16 bytes, well inside the 117-byte limit
            // for a 1024-bit key.
            byte[] encrypted_bytes = Encrypt(PublicKeyFromString(public_key), ref clear_bytes) ;

            // decrypting with the private key
            string decrypted_text = DecodeUnicode(Decrypt(KeyFromString(private_key), ref encrypted_bytes)) ;
            Console.WriteLine("Decrypted text is: " + decrypted_text) ;
        }

        public static void RunPublicKeyRoundTrip()
        {
            string private_key = "";
            string public_key = "";

            // generate the key parameters
            GenerateKeyPairAsStrings(1024, ref private_key, ref public_key) ;

            Console.WriteLine("Private key: " + private_key) ;
            Console.WriteLine("Public key: " + public_key) ;

            // message to encrypt
            string message = "Hello World!";
            Console.WriteLine("Clear text is: " + message) ;
            byte[] message_bytes = EncodeUnicode(message) ;

            // encrypting with the public key
            byte[] encrypted_bytes = Encrypt(PublicKeyFromString(public_key), ref message_bytes);

            // decrypting with the private key
            string decrypted_text = DecodeUnicode(Decrypt(KeyFromString(private_key), ref encrypted_bytes)) ;
            Console.WriteLine("Decrypted text is: " + decrypted_text) ;
        }
    }
}
