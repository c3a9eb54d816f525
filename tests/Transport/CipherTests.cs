using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Transport;
using Xunit;

namespace Tests.Transport
{
    public class CipherTests
    {
        static string Hex(byte[] data) => string.Concat(data.Select(b => b.ToString("x2")));

        static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cipher-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ChaCha20KeystreamMatchesRfc8439Section242()
        {
            byte[] key = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
            byte[] nonce = { 0, 0, 0, 0, 0, 0, 0, 0x4a, 0, 0, 0, 0 };
            byte[] plain = Encoding.ASCII.GetBytes("Ladies and Gentlemen of the class of '99: If I could offer you only one tip for the future, sunscreen would be it.");
            byte[] output = new byte[plain.Length];

            new Salsa20Cipher(key, nonce, 1).XorStream(ref output, ref plain);

            Assert.Equal("6e2e359a2568f98041ba0728dd0d6981e97e7aec1d4360c20a27afccfd9fae0b"
                + "f91b65c5524733ab8f593dabcd62b3571639d624e65152ab8f530c359f0861d8"
                + "07ca0dbf500d6a6156a38e088a22b65e52bc514d16ccf806818ce91ab7793736"
                + "5af90bbf74a35be6b40b8eedf2785e42874d", Hex(output));
        }

        [Fact]
        public void TeaEncryptsTheZeroBlockUnderTheZeroKeyToThePublishedVector()
        {
            byte[] block = new byte[8];
            byte[] output = new byte[8];
            byte[] key = new byte[16];

            TeaCipher.EncryptBlock(ref block, ref output, ref key, 0);
            Assert.Equal("41ea3a0a94baa940", Hex(output));

            TeaCipher.DecryptBlock(ref output, ref output, ref key, 0);
            Assert.Equal(new byte[8], output);
        }

        [Fact]
        public void EncryptFileToAndDecryptFileToRoundTripAFile()
        {
            string dir = NewTempDir();
            string source = Path.Combine(dir, "plain.bin");
            string encrypted = Path.Combine(dir, "plain.enc");
            string decrypted = Path.Combine(dir, "plain.out");
            byte[] content = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(source, content);

            EncryptedStream.EncryptFileTo(source, encrypted, "file key");
            EncryptedStream.DecryptFileTo(encrypted, decrypted, "file key");

            Assert.NotEqual(content, File.ReadAllBytes(encrypted).Skip(4).ToArray());
            Assert.Equal(content, File.ReadAllBytes(decrypted));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EncryptedStreamWriteBytesCountWritesOnlyCountBytesThatReadBack()
        {
            MemoryStream memory = new MemoryStream();
            EncryptedStream writer = new EncryptedStream(memory, "stream key");
            writer.WriteBytesCount(Encoding.ASCII.GetBytes("first part, then the rest"), 10);
            writer.WriteLine("a line");
            byte[] written = memory.ToArray();

            EncryptedStream reader = new EncryptedStream(new MemoryStream(written), "stream key");
            Assert.Equal("first part", Encoding.ASCII.GetString(reader.ReadBytes(10)));
            Assert.Equal("a line", reader.ReadLine());
        }

        [Fact]
        public void StringCipherRoundTripsThroughHex()
        {
            string hex = StringCipher.EncryptText("secret", "Holding register 40001 = 1234");

            Assert.Matches("^[0-9A-F]+$", hex);
            Assert.Equal("Holding register 40001 = 1234", StringCipher.DecryptText("secret", hex));
        }

        [Fact]
        public void RsaHelperRoundTripsAndRejectsATamperedSignature()
        {
            string privateKey = "";
            string publicKey = "";
            RsaHelper.GenerateKeyPairAsStrings(1024, ref privateKey, ref publicKey);
            byte[] message = RsaHelper.EncodeUnicode("register 40001");

            byte[] encrypted = RsaHelper.Encrypt(RsaHelper.PublicKeyFromString(publicKey), ref message);
            Assert.Equal("register 40001", RsaHelper.DecodeUnicode(RsaHelper.Decrypt(RsaHelper.KeyFromString(privateKey), ref encrypted)));

            byte[] signature = RsaHelper.SignData(RsaHelper.KeyFromString(privateKey), ref message);
            RSAParameters publicParameters = RsaHelper.PublicKeyFromString(publicKey);
            Assert.True(RsaHelper.VerifySignature(publicParameters, ref message, ref signature));

            signature[5] ^= 0x01;
            Assert.False(RsaHelper.VerifySignature(publicParameters, ref message, ref signature));
        }

        [Fact]
        public void FileHasherEqualsMd5sum()
        {
            string dir = NewTempDir();
            string path = Path.Combine(dir, "data.bin");
            File.WriteAllBytes(path, Enumerable.Range(0, 5000).Select(i => (byte)(i % 251)).ToArray());

            Process md5sum = Process.Start(new ProcessStartInfo("md5sum", "\"" + path + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
            string expected = md5sum.StandardOutput.ReadToEnd().Split(' ')[0];
            md5sum.WaitForExit();

            Assert.Equal(expected, Hex(FileHasher.ComputeFileHash(path)));
            Directory.Delete(dir, true);
        }
    }
}
