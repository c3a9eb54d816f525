using System;
using System.IO;
using Toolkit;

namespace Transport
{
    /// <summary>
    /// Client side of the SecureChannel line and file channel, on a TcpConnection. Lines it sends
    /// are encrypted with Passphrase; files with AltKey when it is set, else with Passphrase.
    /// </summary>
    public class SecureSession
    {
        public enum Mode2
        {
            /// <summary>Plain lines from the server are accepted.</summary>
            Mixed = 0,
            /// <summary>Only encrypted lines from the server are accepted.</summary>
            Encrypted = 1
        }

        public delegate void NoticeHandler();
        public delegate void LineHandler(string line);
        public delegate void DataHandler(SecureSession session);

        /// <summary>Announced to the server as the first (encrypted) line, when not empty.</summary>
        public string PeerName = "";
        public string AltKey = "";
        public string Passphrase = "";
        public Mode2 Mode = Mode2.Mixed;

        /// <summary>Write error: a file that could not be sent.</summary>
        public NoticeHandler OnError;
        /// <summary>Read error: a line that could not be read (another passphrase, or a refused plain line).</summary>
        public NoticeHandler OnAuthenticated;
        public NoticeHandler OnConnected;
        public NoticeHandler OnDisconnected;
        public LineHandler OnLine;
        /// <summary>A data block arrived: CurrentName, PayloadBuffer, PayloadLength, LastLine.</summary>
        public DataHandler OnBinary;
        /// <summary>A file arrived and is stored at TempPath: FileName, FileLength, LastLine.</summary>
        public DataHandler OnFile;

        public byte[] PayloadBuffer = new byte[0];
        public int PayloadLength = 0;
        public string CurrentName = "";
        public string LastLine = "";
        public string FileName = "";
        public long FileLength = 0;
        public string TempPath = "";

        private TcpConnection link;

        public void Connect(string host, int port)
        {
            Disconnect();
            FrameReader reader = new FrameReader();
            reader.Line = OnLineRead;
            reader.Block = OnBlockRead;
            TcpConnection next = new TcpConnection();
            next.OnBufferReceived = (ref byte[] data, int count) => reader.Feed(data, count);
            next.OnConnected = () =>
            {
                if (PeerName.Length > 0)
                {
                    SendLine(PeerName);
                }
                Raise(OnConnected);
            };
            next.OnClosed = () => Raise(OnDisconnected);
            link = next;
            next.Connect(host, port);
        }

        public void Disconnect()
        {
            TcpConnection old = link;
            link = null;
            if (old != null)
            {
                old.Shutdown();
            }
        }

        /// <summary>Sends an encrypted line.</summary>
        public void SendLine(string text)
        {
            TcpConnection current = link;
            if (current != null)
            {
                lock (this)
                {
                    current.SendLine(FrameReader.Encrypt(Passphrase, text));
                }
            }
        }

        /// <summary>Asks the server for a file; it arrives through OnFile.</summary>
        public void RequestFile(string name)
        {
            TcpConnection current = link;
            if (current != null)
            {
                lock (this)
                {
                    current.SendLine("~G" + name);
                }
            }
        }

        /// <summary>Sends a file, encrypted with the file key.</summary>
        public void SendFile(string path)
        {
            TcpConnection current = link;
            if (current == null || !File.Exists(path))
            {
                Raise(OnError);
                return;
            }
            byte[] data = FrameReader.Crypt(FileKey(), File.ReadAllBytes(path));
            lock (this)
            {
                current.SendLine("~F" + data.Length + "|" + Path.GetFileName(path));
                current.SendBytes(ref data, 0, data.Length);
            }
        }

        private string FileKey()
        {
            return string.IsNullOrEmpty(AltKey) ? Passphrase : AltKey;
        }

        private void OnLineRead(string line)
        {
            string text = FrameReader.Decode(line, Passphrase, Mode == Mode2.Encrypted);
            if (text == null)
            {
                Raise(OnAuthenticated);
                return;
            }
            LastLine = text;
            LineHandler handler = OnLine;
            if (handler != null)
            {
                try { handler(text); }
                catch (Exception ex) { Logger.LogExceptionDetails("SecureSession line handler", ex); }
            }
        }

        private void OnBlockRead(char kind, string name, byte[] data)
        {
            if (kind == 'F')
            {
                string path = Path.GetTempFileName();
                File.WriteAllBytes(path, FrameReader.Crypt(FileKey(), data));
                FileName = name;
                FileLength = data.Length;
                TempPath = path;
                Raise(OnFile);
                return;
            }
            CurrentName = name;
            PayloadBuffer = FrameReader.Crypt(Passphrase, data);
            PayloadLength = data.Length;
            Raise(OnBinary);
        }

        private void Raise(NoticeHandler handler)
        {
            if (handler != null)
            {
                try { handler(); }
                catch (Exception ex) { Logger.LogExceptionDetails("SecureSession handler", ex); }
            }
        }

        private void Raise(DataHandler handler)
        {
            if (handler != null)
            {
                try { handler(this); }
                catch (Exception ex) { Logger.LogExceptionDetails("SecureSession handler", ex); }
            }
        }
    }
}
