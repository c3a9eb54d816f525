/*
 * Encrypts text with AES and converts the result to and from hex strings. EncryptBytes and
 * DecryptBytes build the key and the IV the same way, so text from EncryptText can be read back by
 * DecryptText when given the same key argument. RunDemo prints one encryption and its decryption.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using App.Text;
using Toolkit;

namespace Transport
{
    public class StringCipher
    {
        public static byte[] EncryptBytes(string key, string text)
        {
            // This instance only supplies the IV length; the IV text from the string table is cut
            // to that many characters and ASCII-encoded.
            Aes sizing = Aes.Create();
            string ivText = StringTable.LookupString16();
            ivText = ivText.Substring(0, sizing.IV.Length);
            byte[] iv = Encoding.ASCII.GetBytes(ivText);

            using (Aes aes = Aes.Create())
            {
                // The key argument is extended with a table string and cut to KeySize / 8
                // characters, so each character becomes one key byte and any characters past that
                // length are ignored.
                string keyText = key + StringTable.LookupString17();
                keyText = keyText.Substring(0, aes.KeySize / 8);
                aes.Key = Encoding.ASCII.GetBytes(keyText);
                aes.IV = iv;

                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                using (MemoryStream output = new MemoryStream())
                {
                    using (CryptoStream crypto = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the writer closes the crypto stream, which writes the final
                        // padded block. The output is read only after that, so the returned array
                        // is complete.
                        using (StreamWriter writer = new StreamWriter(crypto))
                        {
                            writer.Write(text);
                        }
                        return output.ToArray();
                    }
                }
            }
        }

        public static string EncryptText(string key, string text)
        {
            return ValueConverter.BytesToHex(EncryptBytes(key, text));
        }

        public static string DecryptBytes(string key, byte[] data)
        {
            Aes sizing = Aes.Create();
            string ivText = StringTable.LookupString16();
            ivText = ivText.Substring(0, sizing.IV.Length);
            byte[] iv = Encoding.ASCII.GetBytes(ivText);

            using (Aes aes = Aes.Create())
            {
                string keyText = key + StringTable.LookupString17();
                keyText = keyText.Substring(0, aes.KeySize / 8);
                aes.Key = Encoding.ASCII.GetBytes(keyText);
                aes.IV = iv;

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (MemoryStream input = new MemoryStream(data))
                {
                    using (CryptoStream crypto = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(crypto))
                        {
                            // Decryption runs as the reader pulls from the crypto stream, and the
                            // whole result comes back as one string.
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
        }

        public static string DecryptText(string key, string hex)
        {
            // The hex text is turned back into bytes first; DecryptBytes then rebuilds the same
            // key and IV that EncryptBytes used.
            byte[] data = ValueConverter.ParseHexBytes(hex);
            return DecryptBytes(key, data);
        }

        public static void RunDemo()
        {
            string key = StringTable.LookupString18();
            string text = StringTable.LookupString19();
            string encrypted = EncryptText(key, text);
            Console.WriteLine(encrypted);
            Console.WriteLine(DecryptText(key, encrypted));
        }
    }
}
