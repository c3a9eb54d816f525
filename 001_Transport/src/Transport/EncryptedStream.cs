/*
 * Wraps a Stream so that bytes written are XOR-ed through one Salsa20Cipher and bytes read through
 * a second one built from the same key. One cipher serves only the write path and the other only
 * the read path. A reader should therefore be a new instance on freshly opened data, read from the
 * start in order, as RunStreamDemo does. EncryptFileTo and DecryptFileTo put a 4-byte big-endian
 * length in front of a file's content and strip it off again.
 */
using System;
using System.IO;
using System.Text;
using App.Text;

namespace Transport
{
    internal class EncryptedStream
    {
        /// <summary>
        /// Only the two-argument constructor sets stream; every read and write method dereferences
        /// it.
        /// </summary>
        private Stream stream;
        private Salsa20Cipher encryptor;
        private Salsa20Cipher decryptor;
        /// <summary>
        /// Snapshots of CanRead and CanWrite taken at construction; the methods themselves check
        /// the stream's live properties.
        /// </summary>
        public bool IsReadable;
        public bool IsWritable;

        public EncryptedStream(string key)
        {
            encryptor = new Salsa20Cipher(key);
            decryptor = new Salsa20Cipher(key);
        }

        public EncryptedStream(Stream baseStream, string key)
        {
            encryptor = new Salsa20Cipher(key);
            decryptor = new Salsa20Cipher(key);
            stream = baseStream;
            IsReadable = baseStream.CanRead;
            IsWritable = baseStream.CanWrite;
        }

        /// <summary>
        /// Appends Environment.NewLine, encodes as ASCII (characters outside ASCII become '?'),
        /// encrypts into a new buffer and writes it. Nothing happens on a non-writable stream.
        /// ReadLine later ends at the '\n' and drops the '\r'.
        /// </summary>
        public void WriteLine(string text)
        {
            if (stream.CanWrite)
            {
                text += Environment.NewLine;
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                byte[] output = new byte[bytes.Length];
                encryptor.XorStream(ref output, ref bytes);
                stream.Write(output, 0, output.Length);
            }
        }

        public void WriteBytes(byte[] data)
        {
            if (stream.CanWrite)
            {
                byte[] output = new byte[data.Length];
                encryptor.XorStream(ref output, ref data);
                stream.Write(output, 0, output.Length);
            }
        }

        /// <summary>
        /// Encrypts and writes only the first count bytes of data.
        /// </summary>
        public void WriteBytesCount(byte[] data, int count)
        {
            if (stream.CanWrite)
            {
                byte[] output = new byte[count];
                encryptor.XorStream(ref output, ref data, count);
                stream.Write(output, 0, count);
            }
        }

        /// <summary>
        /// If Flush throws, Close is still attempted; an exception from that second Close
        /// propagates.
        /// </summary>
        public void CloseStream()
        {
            try
            {
                stream.Flush();
                stream.Close();
            }
            catch (Exception)
            {
                stream.Close();
            }
        }

        public void FlushStream()
        {
            try
            {
                stream.Flush();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sizes the buffer from the stream's total Length but reads from the current position, so
        /// it expects the position to be at 0. ReadExactly throws EndOfStreamException if fewer
        /// bytes remain. Returns null when the stream is not readable.
        /// </summary>
        public byte[] ReadAllBytes()
        {
            if (stream.CanRead)
            {
                int length = (int)stream.Length;
                byte[] buffer = new byte[length];
                byte[] output = new byte[length];
                stream.ReadExactly(buffer, 0, length);
                decryptor.XorStream(ref output, ref buffer);
                return output;
            }
            return null;
        }

        public byte[] ReadBytes(int count)
        {
            if (stream.CanRead)
            {
                byte[] buffer = new byte[count];
                byte[] output = new byte[count];
                stream.ReadExactly(buffer, 0, count);
                decryptor.XorStream(ref output, ref buffer);
                return output;
            }
            return null;
        }

        /// <summary>
        /// Reads and decrypts one byte at a time, so the decryptor consumes exactly this line's
        /// bytes and the next call continues in step. Decrypted bytes above 31 are appended as
        /// characters, byte 10 ends the line, and other control bytes such as 13 are dropped. At
        /// end of stream the text gathered so far is returned. Any exception returns null.
        /// </summary>
        public string ReadLine()
        {
            if (!stream.CanRead)
            {
                return null;
            }

            try
            {
                string line = StringTable.LookupString2();
                byte[] buffer = new byte[1];
                while (stream.Read(buffer, 0, 1) > 0)
                {
                    byte value = decryptor.Crypt(buffer[0]);
                    if (value > 31)
                    {
                        line = line + ((char)value).ToString();
                    }
                    else if (value == 10)
                    {
                        break;
                    }
                }
                return line;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Output is 4 length bytes, most significant first, followed by the content, all encrypted
        /// in one WriteBytes call. For a 300-byte file the prefix is 00 00 01 2C.
        /// FileMode.OpenOrCreate does not truncate, so old bytes past the new end of an existing
        /// destination remain. A missing source does nothing.
        /// </summary>
        public static void EncryptFileTo(string sourcePath, string destinationPath, string key)
        {
            if (File.Exists(sourcePath))
            {
                FileStream input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read);
                int length = (int)input.Length;
                byte[] buffer = new byte[length + 4];
                input.ReadExactly(buffer, 4, length);
                input.Close();
                buffer[0] = (byte)(length >> 24 & 255);
                buffer[1] = (byte)(length >> 16 & 255);
                buffer[2] = (byte)(length >> 8 & 255);
                buffer[3] = (byte)(length & 255);
                EncryptedStream output = new EncryptedStream(new FileStream(destinationPath, FileMode.OpenOrCreate, FileAccess.Write), key);
                output.WriteBytes(buffer);
                output.CloseStream();
            }
        }

        /// <summary>
        /// Decrypts the whole file, reads the big-endian length from the first four bytes and
        /// copies that many bytes starting at offset 4. The destination is created only when the
        /// stored length does not exceed the file size.
        /// </summary>
        public static void DecryptFileTo(string sourcePath, string destinationPath, string key)
        {
            if (File.Exists(sourcePath))
            {
                FileStream input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read);
                EncryptedStream reader = new EncryptedStream(input, key);
                byte[] data = reader.ReadBytes((int)input.Length);
                int length = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
                if (length <= input.Length)
                {
                    FileStream output = new FileStream(destinationPath, FileMode.Create, FileAccess.Write);
                    output.Write(data, 4, length);
                    output.Close();
                }
                reader.CloseStream();
            }
        }

        /// <summary>
        /// Round-trips two lines through a file, reading them back first line by line and then all
        /// at once. It then encrypts 13 bytes of a string into memory and reads them back. Each
        /// read opens a new EncryptedStream on freshly opened data, mirroring how the data was
        /// written from its start.
        /// </summary>
        public static void RunStreamDemo()
        {
            EncryptedStream writer = new EncryptedStream(new FileStream(StringTable.LookupString68(), FileMode.OpenOrCreate, FileAccess.Write), StringTable.LookupString69());
            writer.WriteLine(StringTable.LookupString70());
            writer.WriteLine(StringTable.LookupString71());
            writer.CloseStream();

            EncryptedStream reader = new EncryptedStream(new FileStream(StringTable.LookupString68(), FileMode.Open, FileAccess.Read), StringTable.LookupString69());
            string first = reader.ReadLine();
            string second = reader.ReadLine();
            Console.WriteLine(first);
            Console.WriteLine(second);
            reader.CloseStream();

            EncryptedStream allReader = new EncryptedStream(new FileStream(StringTable.LookupString68(), FileMode.Open, FileAccess.Read), StringTable.LookupString69());
            Console.WriteLine(Encoding.ASCII.GetString(allReader.ReadAllBytes()));
            allReader.CloseStream();

            MemoryStream memory = new MemoryStream();
            EncryptedStream memoryWriter = new EncryptedStream(memory, StringTable.LookupString69());
            byte[] bytes = Encoding.ASCII.GetBytes(StringTable.LookupString72());
            memoryWriter.WriteBytesCount(bytes, 13);
            memoryWriter.FlushStream();
            // ToArray copies the ciphertext before the writer is closed. The reader below wraps
            // that copy in its own MemoryStream.
            byte[] encrypted = memory.ToArray();
            memoryWriter.CloseStream();

            EncryptedStream memoryReader = new EncryptedStream(new MemoryStream(encrypted), StringTable.LookupString69());
            memoryReader.ReadBytes(13);
            memoryReader.CloseStream();
        }
    }
}
