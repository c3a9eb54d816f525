using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Toolkit;

namespace Transport
{
    /// <summary>
    /// Line and file channel on a TcpServer, shared by the server (SecureChannel) and the client
    /// (SecureSession). Everything travels as lines ended by CR LF:
    ///   text            a plain line
    ///   ~L hex          a line encrypted with the passphrase (StringCipher)
    ///   ~B count|name   followed by count bytes of data (Salsa20Cipher, passphrase)
    ///   ~F count|name   followed by count bytes of a file (Salsa20Cipher, the file's key)
    ///   ~G name         a request for a file
    /// A line encrypted with another passphrase does not decrypt and is refused as a read error.
    /// </summary>
    public class SecureChannel
    {
        public enum SecurityMode
        {
            /// <summary>Plain lines are accepted, and SendLine/SendString send plain text.</summary>
            Mixed = 0,
            /// <summary>Only encrypted lines are accepted, and every line is sent encrypted.</summary>
            Encrypted = 1
        }

        public delegate void LineReceivedHandler(ConnectionSession session, string line);
        public delegate void SessionStartHandler(ConnectionSession session);

        /// <summary>A line arrived (decrypted when it was encrypted); session.version holds it too.</summary>
        public LineReceivedHandler LineReceived;
        public SessionStartHandler SessionStarted;
        public SessionStartHandler SessionEnded;
        /// <summary>Read error: a line or block that could not be read; session.password says why.</summary>
        public SessionStartHandler Authenticated;
        /// <summary>Write error: a file that could not be sent; session.password says why.</summary>
        public SessionStartHandler Failed;
        /// <summary>
        /// A file is asked for (session.password = its name). The handler sets session.userName to
        /// the key it is sent with; without a key it is not sent.
        /// </summary>
        public SessionStartHandler HandshakeStarted;
        /// <summary>
        /// A file is coming (session.password = its name). The handler sets session.hostName to
        /// the key it was sent with; without a key it is refused.
        /// </summary>
        public SessionStartHandler KeyReceived;
        /// <summary>Data or a file arrived: session.path, pendingBytes, pendingLength, version.</summary>
        public SessionStartHandler Opened;
        /// <summary>A file was sent: session.remoteAddress (name), bytesSent, version, localAddress (path).</summary>
        public SessionStartHandler Closed;

        public string Passphrase = "";
        public SecurityMode Mode = SecurityMode.Mixed;
        public TcpServer Engine = new TcpServer();

        private readonly Dictionary<ConnectionSession, FrameReader> readers = new Dictionary<ConnectionSession, FrameReader>();

        public void Start(int port)
        {
            Engine.ClientAccepted = OnAccepted;
            Engine.ClientDisconnected = OnDisconnected;
            Engine.DataReceived = OnData;
            Engine.StartOnPort(port);
        }

        public void Stop()
        {
            Engine.Stop();
        }

        private void OnAccepted(ConnectionSession session)
        {
            FrameReader reader = new FrameReader();
            reader.Line = line => OnLine(session, line);
            reader.Block = (kind, name, data) => OnBlock(session, kind, name, data);
            lock (readers)
            {
                readers[session] = reader;
            }
            Raise(SessionStarted, session);
        }

        private void OnDisconnected(ConnectionSession session)
        {
            lock (readers)
            {
                readers.Remove(session);
            }
            Raise(SessionEnded, session);
        }

        private void OnData(ConnectionSession session, ref byte[] data, int count)
        {
            FrameReader reader;
            lock (readers)
            {
                readers.TryGetValue(session, out reader);
            }
            if (reader != null)
            {
                reader.Feed(data, count);
            }
        }

        private void OnLine(ConnectionSession session, string line)
        {
            string text = FrameReader.Decode(line, Passphrase, Mode == SecurityMode.Encrypted);
            if (text == null)
            {
                session.password = line.StartsWith("~L") ? "line does not decrypt" : "plain line refused";
                Raise(Authenticated, session);
                return;
            }
            if (line.StartsWith("~G"))
            {
                SendFile(session, text);
                return;
            }
            session.version = text;
            LineReceivedHandler handler = LineReceived;
            if (handler != null)
            {
                try { handler(session, text); }
                catch (Exception ex) { Logger.LogExceptionDetails("SecureChannel line handler", ex); }
            }
        }

        private void OnBlock(ConnectionSession session, char kind, string name, byte[] data)
        {
            string key = Passphrase;
            if (kind == 'F')
            {
                session.password = name;
                session.hostName = "";
                Raise(KeyReceived, session);
                key = session.hostName;
                if (string.IsNullOrEmpty(key))
                {
                    session.password = "file refused: " + name;
                    Raise(Authenticated, session);
                    return;
                }
            }
            session.path = name;
            session.pendingBytes = FrameReader.Crypt(key, data);
            session.pendingLength = data.Length;
            Raise(Opened, session);
        }

        /// <summary>Answers a file request: the file goes out only with the key the handler gave.</summary>
        private void SendFile(ConnectionSession session, string name)
        {
            session.password = name;
            session.userName = "";
            Raise(HandshakeStarted, session);
            string key = session.userName;
            if (string.IsNullOrEmpty(key) || !File.Exists(name))
            {
                session.password = "file not sent: " + name;
                Raise(Failed, session);
                return;
            }
            byte[] data = File.ReadAllBytes(name);
            SendBlock(session.retryCount, 'F', Path.GetFileName(name), key, data, 0, data.Length);
            session.remoteAddress = Path.GetFileName(name);
            session.bytesSent = data.Length;
            session.localAddress = Path.GetFullPath(name);
            Raise(Closed, session);
        }

        private void Raise(SessionStartHandler handler, ConnectionSession session)
        {
            if (handler != null)
            {
                try { handler(session); }
                catch (Exception ex) { Logger.LogExceptionDetails("SecureChannel handler", ex); }
            }
        }

        private void SendBlock(int id, char kind, string name, string key, byte[] data, int offset, int count)
        {
            byte[] block = new byte[count];
            Array.Copy(data, offset, block, 0, count);
            block = FrameReader.Crypt(key, block);
            lock (this)
            {
                Engine.SendLine(id, "~" + kind + count + "|" + name);
                Engine.SendBytes(id, ref block, 0, count);
            }
        }

        /// <summary>Sends an encrypted line to every connected client.</summary>
        public void SendEncryptedLine(string text)
        {
            lock (this)
            {
                Engine.BroadcastLine(FrameReader.Encrypt(Passphrase, text));
            }
        }

        public void SendEncryptedChannelLine(int id, string text)
        {
            lock (this)
            {
                Engine.SendLine(id, FrameReader.Encrypt(Passphrase, text));
            }
        }

        public void SendLine(int id, string text)
        {
            if (Mode == SecurityMode.Encrypted)
            {
                SendEncryptedChannelLine(id, text);
            }
            else
            {
                lock (this)
                {
                    Engine.SendLine(id, text);
                }
            }
        }

        /// <summary>Sends text as it is (no line end added); encrypted as one line in Encrypted mode.</summary>
        public void SendString(int id, string text)
        {
            if (Mode == SecurityMode.Encrypted)
            {
                SendEncryptedChannelLine(id, text);
            }
            else
            {
                lock (this)
                {
                    Engine.SendText(id, text);
                }
            }
        }

        /// <summary>Sends data as one block, encrypted with the passphrase.</summary>
        public void SendBytes(int id, ref byte[] data, int offset, int count)
        {
            SendBlock(id, 'B', "", Passphrase, data, offset, count);
        }
    }

    /// <summary>
    /// Splits the received bytes of one link into lines and blocks, and holds the channel's
    /// encryption: lines through StringCipher, blocks through Salsa20Cipher.
    /// </summary>
    internal sealed class FrameReader
    {
        public Action<string> Line;
        public Action<char, string, byte[]> Block;

        private readonly List<byte> line = new List<byte>();
        private byte[] block;
        private int filled;
        private char kind;
        private string name;

        public void Feed(byte[] data, int count)
        {
            int position = 0;
            while (position < count)
            {
                if (block != null)
                {
                    int take = Math.Min(count - position, block.Length - filled);
                    Array.Copy(data, position, block, filled, take);
                    filled += take;
                    position += take;
                    if (filled == block.Length)
                    {
                        EndBlock();
                    }
                    continue;
                }
                byte value = data[position++];
                if (value != 10)
                {
                    line.Add(value);
                    continue;
                }
                if (line.Count > 0 && line[line.Count - 1] == 13)
                {
                    line.RemoveAt(line.Count - 1);
                }
                string text = Encoding.UTF8.GetString(line.ToArray());
                line.Clear();
                if (text.StartsWith("~B") || text.StartsWith("~F"))
                {
                    int bar = text.IndexOf('|');
                    kind = text[1];
                    name = bar < 0 ? "" : text.Substring(bar + 1);
                    block = new byte[Math.Max(0, ValueConverter.ParseInt(bar < 0 ? text.Substring(2) : text.Substring(2, bar - 2)))];
                    filled = 0;
                    if (block.Length == 0)
                    {
                        EndBlock();
                    }
                }
                else
                {
                    Line(text);
                }
            }
        }

        private void EndBlock()
        {
            byte[] done = block;
            block = null;
            Block(kind, name, done);
        }

        public static string Encrypt(string key, string text)
        {
            return "~L" + ValueConverter.BytesToHex(StringCipher.EncryptBytes(key, text));
        }

        /// <summary>
        /// The text of a received line: an encrypted line decrypted, a request without its tag, a
        /// plain line as it is unless only encrypted lines count. Null when it cannot be read.
        /// </summary>
        public static string Decode(string line, string key, bool encryptedOnly)
        {
            if (line.StartsWith("~L"))
            {
                try
                {
                    return StringCipher.DecryptBytes(key, ValueConverter.ParseHexBytes(line.Substring(2)));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            if (line.StartsWith("~G"))
            {
                return line.Substring(2);
            }
            return encryptedOnly ? null : line;
        }

        /// <summary>Encrypts or decrypts a block (the same XOR with the key's stream).</summary>
        public static byte[] Crypt(string key, byte[] data)
        {
            byte[] output = new byte[data.Length];
            new Salsa20Cipher(key ?? "").XorStream(ref output, ref data);
            return output;
        }
    }
}
