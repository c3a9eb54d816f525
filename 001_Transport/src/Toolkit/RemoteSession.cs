using System;
using System.Collections.Generic;
using System.IO;

namespace Toolkit
{
    public class RemoteSession
    {
        public const string ApplicationId = "AID2025";

        public RecordTable Values = new RecordTable();

        public string RemoteRoot = ""; // Encryption password.

        private bool pollEnabled = false;

        public string LocalRoot = ""; // Root directory

        public Transport.SecureChannel Host = new Transport.SecureChannel();


        private class SessionState
        {

            public bool Active = false; // Logged in

            public ProfileStore Profile = new ProfileStore(); // Login 
            public int MessageCount = 0; // Messages in
            public bool PollRunning = false; // Check alive
            public string CurrentFile = ""; // UserID


        }


        public RemoteSession()
        {
        }



        public delegate void OutputHandler(int HopsocketID, string MessageOut);
        public OutputHandler OutputSink;

        public void Connect(int port)
        {

            Connect(port, default(Transport.SecureChannel.SecurityMode), false);
        }
        public void Connect(int port, Transport.SecureChannel.SecurityMode mode)
        {

            Connect(port, mode, false);
        }
        public void Connect(int port, Transport.SecureChannel.SecurityMode mode, bool startPolling)
        {
            pollEnabled = startPolling;

            Host.LineReceived = new Transport.SecureChannel.LineReceivedHandler(OnLineReceived);
            Host.SessionStarted = new Transport.SecureChannel.SessionStartHandler(OnSessionStarted);
            Host.SessionEnded = OnSessionEnded;
            Host.Authenticated = OnAuthenticated;
            Host.Failed = OnFailed;
            Host.HandshakeStarted = OnHandshakeStarted;
            Host.KeyReceived = OnKeyReceived;

            Host.Opened = OnOpened;
            Host.Closed = OnClosed;


            if (string.IsNullOrEmpty(RemoteRoot))
            {
                RemoteRoot = IniConfig.Get("Default", "Encryptionprefix");
            }
            Host.Passphrase = RemoteRoot;
            Host.Mode = mode;
            Host.Start(port);
            Logger.LogDebugWithColor("Starting with Mixed Async threaded mode...", 50, 150, 255);
        }






        public void Disconnect()
        {
            Host.Stop();
            Logger.LogDebugWithColor("Starting in Mixed Async threaded mode...", 50, 150, 255);
        }




        public string DescribePeers()
        {
            string SendBack = "";

            for (int x = 0; x < 1024; x++)
            {

                Transport.ConnectionSession v = Host.Engine.GetClient(x);
                if (v != null)
                {

                    SessionState h = (SessionState)v.userState;

                    if (h != null)
                    {
                        SendBack += "" + v.retryCount + "|" + v.banner + "|" + v.target;
                        SendBack += "|" + h.CurrentFile + "|XTR";


                        if (v.isReady)
                        {
                            SendBack += "|Conns";
                        }
                        else
                        {
                            SendBack += "|NC";
                        }
                        if (v.isSending)
                        {
                            SendBack += "|Active";
                        }
                        else
                        {
                            SendBack += "|NAct";
                        }
                        SendBack += "\r\n";
                    }
                }
            }
            return SendBack;
        }





        private void OnLineReceived(Transport.ConnectionSession H, string Msg) // Response to remote client received
        {
            Logger.LogErrorWithColor("SOCKET:" + H.retryCount + ":Response received:" + Msg, 50, 150, 255);
            HandleLine(H, Msg);
        }

        private void OnSessionStarted(Transport.ConnectionSession H) // Client Connection
        {
            Logger.LogDebugWithColor("NEWCLIENT:" + H.retryCount + ":New connecting object created", 50, 150, 255);
            H.isSending = false;
            SessionState hopCOM0 = new SessionState();
            H.userState = hopCOM0;
            hopCOM0.Active = false;
            H.isSending = false;
            StartPollWorker(H);
        }

        private void OnSessionEnded(Transport.ConnectionSession H) // Client Disconnection
        {
            Logger.LogDebugWithColor("BYECLIENT:" + H.retryCount + ":Disconnected from host", 50, 150, 255);
            H.isSending = false;
            SessionState hopCOM1 = (SessionState)H.userState;
            hopCOM1.Active = false;
            hopCOM1.PollRunning = false;
        }



        private void OnAuthenticated(Transport.ConnectionSession H)
        {
            Logger.LogDebugWithColor("SOCKETREADERROR:" + H.retryCount + ":Socket read error:" + H.password, 50, 150, 255);
        }

        private void OnFailed(Transport.ConnectionSession H)
        {
            Logger.LogDebugWithColor("SOCKETWRITEERROR:" + H.retryCount + ":Socket write error:" + H.password, 50, 150, 255);
        }

        private void OnHandshakeStarted(Transport.ConnectionSession H)
        {
            string FilePath = H.password;
            Logger.LogDebugWithColor("FILEREAD:" + H.retryCount + ":Preparations of streaming send for file:" + H.password, 50, 150, 255);
            ProfileStore u = SettingStore.FindSetting(FilePath);
            if (u != null)
            {
                H.userName = u.Secret;
            }
            else
            {
                Logger.LogDebugWithColor("FILEERROR:" + H.retryCount + ":Cannot transmit file as it does not appear to exist:" + H.password, 50, 150, 255);
            }
        }

        private void OnKeyReceived(Transport.ConnectionSession H)
        {
            string FilePath = H.password;
            Logger.LogDebugWithColor("FILEREAD:" + H.retryCount + ":Preparations of streaming receive for file:" + H.password, 50, 150, 255);

            ProfileStore u = SettingStore.FindSetting(FilePath);
            if (u != null)
            {
                H.hostName = u.Secret;
            }
            else
            {
                Logger.LogDebugWithColor("FILEERROR:" + H.retryCount + ":Cannot receive file as it does not seem to exist:" + H.password, 50, 150, 255);
            }
        }

        private void OnOpened(Transport.ConnectionSession H)
        {
        }

        private void OnClosed(Transport.ConnectionSession H)
        {
        }



        private void StartPollWorker(Transport.ConnectionSession H)

        {

            PollWorker hopCOM2 = new PollWorker();
            hopCOM2.Peer = H;
            hopCOM2.Owner = this;
            hopCOM2.State = (SessionState)hopCOM2.Peer.userState;

            if (pollEnabled)
            {
                System.Threading.Thread fd = new System.Threading.Thread(hopCOM2.Poll);
                fd.Start();
            }
        }

        private sealed class PollWorker
        {

            public SessionState State;
            public Transport.ConnectionSession Peer;
            public RemoteSession Owner;
            internal void Poll()
            {
                State.PollRunning = true;


                Logger.LogDebugWithColor("THREAD" + Peer.retryCount + ":Thread for IP Online check commenced", 50, 150, 255);
                int ReceiveMessageCnt = 0;



                int timeoutSecs = IniConfig.GetInt("IIDIPON", 5);

                while (State.PollRunning)
                {

                    System.Threading.Thread.Sleep(1000);
                    try
                    {
                        if (Peer.isSending)
                        {
                            Owner.SendLineTo(Peer.retryCount, "READ?");
                        }


                        ReceiveMessageCnt++;
                        if (ReceiveMessageCnt > timeoutSecs)
                        {
                            ReceiveMessageCnt = 0;
                            if (State.MessageCount == 0)
                            {
                                Owner.Host.Engine.DisconnectClientSafely(Peer.retryCount, "FORCLOSE");
                            }
                            State.MessageCount = 0;
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.LogDebugException("THREAD" + Peer.retryCount + ":Exception in thread callback ", ex);
                    }
                }
                Logger.LogDebugWithColor("THREAD" + Peer.retryCount + ":Thread for IP Online check finished", 50, 150, 255);
            }
        }



        /// <summary>
        /// Send string to all live connections
        /// </summary>
        /// <param name="MessageOut"></param>
        public void SendText(string MessageOut)
        {
            lock (this.Host)
            {
                this.Host.SendEncryptedLine(MessageOut);
            }
        }

        /// <summary>
        /// Send string to one live connection
        /// </summary>
        /// <param name="MessageOut"></param>
        public void SendTextTo(string MessageOut, int HopsocketID)
        {
            lock (this.Host)
            {
                this.Host.SendEncryptedChannelLine(HopsocketID, MessageOut);
            }
        }

        private void SendLineTo(int id, string text)
        {
            lock (this.Host)
            {
                this.Host.SendLine(id, text);
            }
        }

        private void SendStringTo(int id, string text)
        {
            lock (this.Host)
            {
                this.Host.SendString(id, text);
            }
        }
        private void SendBytesTo(int id, ref byte[] data, int offset, int count)
        {
            lock (this.Host)
            {
                this.Host.SendBytes(id, ref data, offset, count);
            }
        }



        private void HandleLine(Transport.ConnectionSession session, string line)
        {

            int hsid = session.retryCount;

            SessionState hs = (SessionState)session.userState;


            if (OutputSink != null)
            {
                OutputSink(hsid, line);
            }

            string[] tk = line.Split('|');
            if (tk.Length > 0)
            {
                if (tk[0] == "READ?")
                {
                    hs.MessageCount++;
                }
                else if (tk[0] == "FTPDIR" || tk[0] == "FTPFIL")
                {
                    for (int k = 1; k < tk.Length; k++)
                    {
                        int ii = ValueConverter.ParseInt(tk[k]);
                        if (ii < this.Values.GetRecords().Count)
                        {
                            this.SendLineTo(hsid, "IDIGET:" + this.Values.GetRecord(ii));
                        }
                    }
                }
                else if (tk[0] == "FTPSD1" || tk[0] == "FTPFI1" || tk[0] == "FTPDD1" || tk[0] == "FTPFD1")
                {
                    string Results = this.Values.ApplyRecordLine(tk);
                    if (Results.Length > 0)
                    {
                        this.SendTextTo(Results, hsid);
                    }
                }
                else if (tk[0] == "FTPDRL" || tk[0] == "FTPFRL")
                {
                    this.SendStringTo(hsid, this.Values.Serialize());
                }
                else if (tk[0] == "LOGIN1" || tk[0] == "FTPLG1")
                {
                    if (tk.Length > 1)
                    {
                        hs.CurrentFile = tk[1];
                        hs.Active = true;
                        // LOGIN1|account|salt|token: the profile and its rights go with a token
                        // made from the profile's secret (ProfileStore.Generate on the client).
                        ProfileStore profile = ProfileStore.Instance();
                        if (tk.Length > 3 && tk[1] == profile.Account && ProfileStore.HashCredentials(tk[2], profile.Secret) == tk[3])
                        {
                            hs.Profile = profile;
                        }
                        this.SendStringTo(hsid, this.Values.Serialize());
                        session.isSending = true;

                        Logger.LogDebugWithColor("LOGIN:" + hsid.ToString() + ":Connection is logged in for user:" + hs.CurrentFile, 50, 150, 255);

                    }
                }
                else if (line == "FTPRLH" || line == "FTPRL1")
                {
                    this.SendStringTo(hsid, this.DescribePeers());
                }
                else if (line == "BYESOCKET" || line == "BYE1")
                {
                    this.Host.Engine.DisconnectClientSafely(hsid, "FORCLOSE");
                }


                else if (tk[0] == "FTPUP2")
                {
                    if (tk.Length > 2)
                    {

                        string srcPath = tk[1].Trim().ToUpper();
                        string destPath = tk[2].Trim();
                        string destPathForDir = destPath;


                        srcPath = srcPath.Replace("/", Path.DirectorySeparatorChar.ToString());
                        srcPath = srcPath.Replace("\\", Path.DirectorySeparatorChar.ToString());
                        srcPath = srcPath.Replace("//", Path.DirectorySeparatorChar.ToString());


                        destPath = destPath.Replace("//", Path.DirectorySeparatorChar.ToString());
                        if (destPath.StartsWith("/") || destPath.StartsWith("\\"))
                        {
                            destPath = destPath.Substring(1);
                        }
                        destPath = destPath.Replace("/", Path.DirectorySeparatorChar.ToString());
                        destPath = destPath.Replace("\\", Path.DirectorySeparatorChar.ToString());

                        if (destPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        {
                            destPath = destPath.Substring(0, destPath.Length - 1);
                        }

                        if (hs.Active && hs.Profile.GetValue(srcPath).Contains("FTPDIR"))
                        {

                            string DirPath = LocalRoot + srcPath + Path.DirectorySeparatorChar + destPath;


                            if (IsInsideFolder(LocalRoot + srcPath, DirPath) && Directory.Exists(DirPath))
                            {
                                string[] Files = Directory.GetFiles(DirPath);
                                string[] Dirs = Directory.GetDirectories(DirPath);


                                this.SendLineTo(hsid, "FTPUPSTART:" + srcPath + "|" + destPathForDir);
                                for (int di = 0; di < Dirs.Length; di++)
                                {
                                    FileInfo fi2 = new FileInfo(Dirs[di]);
                                    string dd = ValueConverter.DateTimeToStringVariantB(fi2.LastWriteTime);
                                    string dpn = Path.GetFileName(Dirs[di]);

                                    this.SendLineTo(hsid, "FTPUPRUND1:" + srcPath + "|" + destPathForDir + "|RoutePages" + "|" + dpn + "|" + dd + "|RoutePages" + "|");

                                    string[] df = Directory.GetFiles(Dirs[di]);
                                    for (int di2 = 0; di2 < df.Length; di2++)
                                    {
                                        FileInfo fi3 = new FileInfo(df[di2]);
                                        string dd2 = ValueConverter.DateTimeToStringVariantB(fi3.LastWriteTime);
                                        long dfs = fi3.Length;
                                        string dfn = Path.GetFileName(df[di2]);
                                        this.SendLineTo(hsid, "FTPUPRUND2:" + srcPath + "|" + destPathForDir + "|RoutePages" + "|" + dpn + Path.DirectorySeparatorChar + dfn + "|" + dd2 + "|" + dfs);
                                    }
                                }

                                for (int fi = 0; fi < Files.Length; fi++)
                                {
                                    FileInfo fi2 = new FileInfo(Files[fi]);
                                    string dd = ValueConverter.DateTimeToStringVariantB(fi2.LastWriteTime);
                                    long dfs = fi2.Length;
                                    string fn = Path.GetFileName(Files[fi]);
                                    this.SendLineTo(hsid, "FTPUPR1:" + srcPath + "|" + destPathForDir + "|" + fn + "|" + dd + "|" + dfs);
                                }

                                this.SendLineTo(hsid, "FTPUPEND:" + srcPath + "|" + destPathForDir);
                            }
                            else
                            {
                                this.SendLineTo(hsid, "FTPUPERR1:" + srcPath + "|" + destPathForDir + "|PathNotFound");
                            }
                        }
                        else
                        {
                            this.SendLineTo(hsid, "FTPUPERR1:" + srcPath + "|" + destPathForDir + "|NotAllowed");
                        }
                    }
                }
                else if (tk[0] == "FTPUP1")
                {
                    if (tk.Length > 3)
                    {
                        string srcPath = tk[1].Trim();
                        string srcPath2 = srcPath.Replace("/", Path.DirectorySeparatorChar.ToString());
                        srcPath2 = srcPath2.Replace("\\", Path.DirectorySeparatorChar.ToString());
                        srcPath2 = srcPath2.Replace("//", Path.DirectorySeparatorChar.ToString());

                        string destPath = tk[2].Trim();

                        string destPath2 = destPath.Replace("//", Path.DirectorySeparatorChar.ToString());
                        if (destPath2.StartsWith("/") || destPath2.StartsWith("\\"))
                        {
                            destPath2 = destPath2.Substring(1);
                        }
                        destPath2 = destPath2.Replace("/", Path.DirectorySeparatorChar.ToString());
                        destPath2 = destPath2.Replace("\\", Path.DirectorySeparatorChar.ToString());


                        if (destPath2.Length > 0)
                        {
                            destPath2 = destPath2 + Path.DirectorySeparatorChar;
                        }

                        string fileName = tk[3].Trim();

                        string fileName2 = fileName.Replace("/", Path.DirectorySeparatorChar.ToString());
                        fileName2 = fileName2.Replace("\\", Path.DirectorySeparatorChar.ToString());
                        fileName2 = fileName2.Replace("//", Path.DirectorySeparatorChar.ToString());

                        if (hs.Active && hs.Profile.GetValue(srcPath).Contains("FTPDIR"))
                        {
                            string destPath3 = LocalRoot + srcPath2 + Path.DirectorySeparatorChar + destPath2 + fileName2;

                            if (IsInsideFolder(LocalRoot + srcPath2, destPath3) && File.Exists(destPath3))
                            {
                                FileInfo fi = new FileInfo(destPath3);

                                this.SendLineTo(hsid, "FTPUP1:" + srcPath + "|" + destPath + "|" + fileName + "|" + fi.Length);
                                byte[] filebytes = File.ReadAllBytes(destPath3);
                                this.SendBytesTo(hsid, ref filebytes, 0, filebytes.Length);

                            }
                            else
                            {
                                this.SendLineTo(hsid, "FTPUPERR2:" + srcPath + "|" + destPath + "|" + fileName + "|FILE_NOTEXIST");
                            }
                        }
                        else
                        {
                            this.SendLineTo(hsid, "FTPUPERR2:" + srcPath + "|" + destPath + "|" + fileName + "|NOT_ALLOWED");
                        }
                    }
                    else
                    {
                        this.SendLineTo(hsid, "FTPUPBAD");
                    }
                }
                else if (tk[0] == "FTPDN1")
                {
                    if (tk.Length > 4)
                    {
                        string srcPath = tk[1].Trim();

                        string destPath = tk[2].Trim();

                        string destPath2 = destPath.Replace("//", Path.DirectorySeparatorChar.ToString());
                        if (destPath2.StartsWith("/") || destPath2.StartsWith("\\"))
                        {
                            destPath2 = destPath2.Substring(1);
                        }
                        destPath2 = destPath2.Replace("/", Path.DirectorySeparatorChar.ToString());
                        destPath2 = destPath2.Replace("\\", Path.DirectorySeparatorChar.ToString());


                        if (destPath2.Length > 0)
                        {
                            destPath2 = destPath2 + Path.DirectorySeparatorChar;
                        }
                        string fileName = tk[3].Trim();
                        string fileName2 = fileName.Replace("/", Path.DirectorySeparatorChar.ToString());
                        fileName2 = fileName2.Replace("\\", Path.DirectorySeparatorChar.ToString());
                        fileName2 = fileName2.Replace("//", Path.DirectorySeparatorChar.ToString());

                        int i1 = ValueConverter.ParseInt(tk[4]);

                        if (hs.Active && hs.Profile.GetValue(srcPath).Contains("FTPFIL"))
                        {
                            this.SendLineTo(hsid, "FTPDN1:" + srcPath + "|" + destPath + "|" + fileName + "|" + i1);
                        }
                        else
                        {
                            this.SendLineTo(hsid, "FTPUPERR2:" + srcPath + "|" + destPath + "|" + fileName + "|NOT_ALLOWED");
                        }
                    }
                    else
                    {
                        this.SendLineTo(hsid, "FTPDNBAD");
                    }
                }
                else if (tk[0] == "FTPDEL1")
                {
                    if (tk.Length == 5)
                    {
                        string srcPath = tk[1].Trim();
                        string srcPath2 = srcPath.Replace("/", Path.DirectorySeparatorChar.ToString());
                        srcPath2 = srcPath2.Replace("\\", Path.DirectorySeparatorChar.ToString());
                        srcPath2 = srcPath2.Replace("//", Path.DirectorySeparatorChar.ToString());

                        string destPath = tk[2].Trim();

                        string destPath2 = destPath.Replace("//", Path.DirectorySeparatorChar.ToString());
                        if (destPath2.StartsWith("/") || destPath2.StartsWith("\\"))
                        {
                            destPath2 = destPath2.Substring(1);
                        }
                        destPath2 = destPath2.Replace("/", Path.DirectorySeparatorChar.ToString());
                        destPath2 = destPath2.Replace("\\", Path.DirectorySeparatorChar.ToString());


                        if (destPath2.Length > 0)
                        {
                            destPath2 = destPath2 + Path.DirectorySeparatorChar;
                        }

                        string fileName = tk[3].Trim();
                        string fileName2 = fileName.Replace("/", Path.DirectorySeparatorChar.ToString());
                        fileName2 = fileName2.Replace("\\", Path.DirectorySeparatorChar.ToString());
                        fileName2 = fileName2.Replace("//", Path.DirectorySeparatorChar.ToString());

                        int i1 = ValueConverter.ParseInt(tk[4]);
                        if (hs.Active && hs.Profile.GetValue(srcPath).Contains("FTPFIL"))
                        {
                            Logger.LogDebugWithColor("--> " + fileName2 + " == " + i1, 50, 150, 255);
                            string DirPath = LocalRoot + srcPath2 + Path.DirectorySeparatorChar + destPath2;
                            if (IsInsideFolder(LocalRoot + srcPath2, DirPath) && !Directory.Exists(DirPath))
                            {
                                Directory.CreateDirectory(DirPath);
                            }
                        }
                        else
                        {
                            this.SendLineTo(hsid, "FTPUPERR2:" + srcPath + "|" + destPath + "|" + fileName + "|NOT_ALLOWED");
                            Logger.LogDebugWithColor("FTPFI2BAD" + fileName2 + " == " + i1, 50, 150, 255);
                        }
                    }
                    else
                    {
                        this.SendLineTo(hsid, "FTPUPBAD");
                        Logger.LogDebugWithColor("FTPFI1BAD", 50, 150, 255);
                    }
                }
            }
        }


        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                string sep = Path.DirectorySeparatorChar.ToString();
                string baseFull = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder.Length > 0 ? folder : "."));
                string full = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path.Length > 0 ? path : "."));
                string prefix = baseFull.EndsWith(sep) ? baseFull : baseFull + sep;
                return full == baseFull || full.StartsWith(prefix, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }


        public Record FindItem(int index, string value)
        {
            Record io3 = this.Values.EnsureRecord(index, value);
            this.SendText("Host number set to " + io3);
            return io3;
        }


        public Record GetItem(int index)
        {
            Record ik4 = this.Values.EnsureRecord(index, "");
            this.SendText("Host number DETAIL " + ik4);
            return ik4;
        }

        public void ClearItem(int index)
        {
            this.Values.EnsureRecords(index);
        }

        public bool SetDate(int index, DateTime value)
        {
            if (this.Values.SetDate(index, value))
            {
                this.SendText("SUCCESSDATE1:" + index + ":" + ValueConverter.DateTimeToStringVariantD(value) + ":");
                return true;
            }
            else
            {
                return false;
            }

        }

        public bool SetNumber(int index, double value)
        {
            if (this.Values.SetDouble(index, value))
            {
                this.SendText("SUCCESSD0:" + index + ":" + ValueConverter.DoubleToStringDot(value) + ":");
                return true;
            }
            else
            {
                return false;
            }

        }
        public bool SetText(int index, string value)
        {
            if (this.Values.SetText(index, value))
            {
                this.SendText("SUCCESSN0:" + index + ":" + value + ":");
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool SetInt(int index, int value)
        {
            if (this.Values.SetInt(index, value))
            {
                this.SendText("SUCCESSL0:" + index + ":" + value + ":");
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IncrementValue(int index)
        {
            int cu = this.Values.GetInt(index) + 1;
            if (this.Values.SetInt(index, cu))
            {
                this.SendText("SUCCESSL07:" + index + ":" + cu + ":");
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool SetLong(int index, long value)
        {
            if (this.Values.SetLong(index, value))
            {
                this.SendText("SUCCESSO0:" + index + ":" + value + ":");
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool SetFlag(int index, bool value)
        {
            int cu = 0;
            if (value)
            {
                cu = 1;
            }
            if (this.Values.SetInt(index, cu))
            {
                this.SendText("SUCCESSB0:" + index + ":" + cu + ":");
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool[] SetNumbers(int[] indexes, double[] values)
        {
            bool[] do2 = this.Values.SetDoubles(indexes, values);


            for (int x = 0; x < indexes.Length; x++)
            {
                if (do2[x])
                {
                    this.SendText("SUCCESSD01:" + indexes[x] + ":" + ValueConverter.DoubleToStringDot(values[x]) + ":");
                }
            }

            return do2;
        }


        public string GetText(int index)
        {
            return this.Values.GetText(index);
        }

        public int GetInt(int index)
        {
            return this.Values.GetInt(index);
        }

        public bool HasValue(int index)
        {
            if (this.Values.GetInt(index) > 0)
            {
                return true;
            }
            return false;
        }


        public double GetNumber(int index)
        {
            return this.Values.GetDouble(index);
        }

        public long GetLong(int index)
        {
            return this.Values.GetLong(index);
        }


        public string GetTextOrDefault(int index, string key)
        {
            return this.Values.GetAttribute(index, key);
        }

        public bool SetValueWithKey(int index, string key, string value)
        {
            return this.Values.SetAttribute(index, key, value);
        }

        public bool ContainsText(int index, string text)
        {
            return this.Values.ParseAttributes(index, text);
        }

        public bool MatchValue(int index, string key)
        {
            return this.Values.RemoveAttribute(index, key);
        }

        public void SetItemFlag(int index, int flag, bool value)
        {
            this.Values.SetFlag(index, flag, value);
        }

        public bool ExistsInRange(int index, int flag)
        {
            return this.Values.HasFlag(index, flag);
        }

    }




    /// <summary>
    /// AID Config Singleton 
    /// </summary>
    public class ProfileStore
    {
        // Singleton
        private static ProfileStore instance;

        private string account = "";
        private string secret = "";

        public string Salt = ""; // Key sent to de/encryption
        public string Token = ""; // Encrypted key 

        private bool active = false;

        private SortedList<string, string> values = new SortedList<string, string>();

        public static ProfileStore Instance()
        {

            if (instance == null)
            {
                instance = new ProfileStore();
            }

            return instance;
        }


        public ProfileStore()
        {
        }


        public string Account
        {
            get { return account; }
            set { this.account = value; }
        }

        public string Secret
        {
            get { return this.secret; }
            set { this.secret = value; }
        }

        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }


        public override string ToString()
        {
            string p = "";

            p += "" + this.account;

            return p;
        }



        public string GetValue(string key)
        {

            if (values.ContainsKey(key))
            {
                return values[key];
            }
            return "";
        }


        public void SetValue(string key, string value)
        {

            if (values.ContainsKey(key))
            {
                values[key] = value;
            }
            else
            {
                values.Add(key, value);

            }
        }

        public void Clear()
        {

            values.Clear();
        }


        public SortedList<string, string> GetEntries()
        {

            return values;
        }




        public static string HashCredentials(string hexValue, string password)
        {
            // Encrypt the plain key
            string KeyOriginal = password + "RANKAID2005";
            KeyOriginal = KeyOriginal.Substring(0, 16);
            byte[] KeyCoder = new byte[16];
            for (int x = 0; x < 16; x++)
            {
                KeyCoder[x] = (byte)KeyOriginal[x];
            }
            byte[] as2 = ValueConverter.HexStringToBytes(hexValue);
            byte[] ev = new byte[8];
            Transport.TeaCipher.EncryptBlock(ref as2, ref ev, ref KeyCoder, 0);
            return ValueConverter.BytesToHex(ev);
        }



        public void Generate()
        {

            // Create the cryptor password and convert to byte array

            string KeyOriginal = this.Secret + "RANKAID2005";
            KeyOriginal = KeyOriginal.Substring(0, 16);
            byte[] KeyCoder = new byte[16];
            for (int x = 0; x < 16; x++)
            {
                KeyCoder[x] = (byte)KeyOriginal[x];
            }


            // Create the key to protect and convert to byte array


            byte[] ByteToProtect = new byte[8];
            RandomUtil.FillRandomBytes(ref ByteToProtect);

            this.Salt = ValueConverter.BytesToHex(ByteToProtect);
            byte[] as2 = new byte[8];
            Transport.TeaCipher.EncryptBlock(ref ByteToProtect, ref as2, ref KeyCoder, 0);

            this.Token = ValueConverter.BytesToHex(as2);
        }

        public string GetSalt()
        {
            return this.Salt;
        }

        public string GetToken()
        {
            return this.Token;
        }


    }

    /// <summary>
    /// AID Def Table
    /// </summary>
    public class ItemRegistry
    {
        private SortedList<string, CommandMessage> items = new SortedList<string, CommandMessage>();


        public SortedList<string, CommandMessage> GetItems()
        {
            return items;
        }


        public string Describe()
        {
            lock (this.items)
            {
                string SendBack = "sr=\r\n";

                foreach (KeyValuePair<string, CommandMessage> jf in items)
                {
                    CommandMessage d = jf.Value;
                    SendBack += "" + d + "\r\n";
                }

                SendBack += "eo";

                return SendBack;
            }
        }


        public CommandMessage Get(string name)
        {
            if (items.ContainsKey(name))
            {
                return items[name];
            }
            return null;
        }

        public CommandMessage GetAt(int index)
        {

            if (items.Count > index)
            {
                return items.Values[index];
            }
            return null;
        }

        public CommandMessage Create(string name)
        {
            lock (this.items)
            {
                CommandMessage io4 = new CommandMessage(name);
                items.Add(name, io4);
                return io4;
            }
        }

        public void CreateRange(int first, int last)
        {
            lock (this.items)
            {
                for (int x = first; x <= last; x++)
                {
                    string as2 = "Host" + string.Format("{0:000}", x);
                    CommandMessage d = new CommandMessage(as2);
                    items.Add(as2, d);
                }
            }
        }


        public void CreateRangeWith(int first, int last, string encoding)
        {
            lock (this.items)
            {
                for (int x = first; x <= last; x++)
                {
                    string as2 = "Host" + string.Format("{0:000}", x);
                    CommandMessage d = new CommandMessage(as2, encoding);
                    items.Add(as2, d);
                }
            }
        }



        /**
		 * Add a default typed host or replace an existing host with this object
		 */

        public CommandMessage Put(CommandMessage item)
        {
            lock (this.items)
            {
                string as2 = item.GetCommandName();

                if (items.ContainsKey(as2))
                {
                    items[as2] = item;
                }
                else
                {
                    items.Add(as2, item);
                }
                return item;
            }
        }

        public bool Remove(string name)
        {
            lock (this.items)
            {
                if (items.ContainsKey(name))
                {
                    items.Remove(name);
                    return true;
                }
            }
            return false;
        }

        public void Clear()
        {
            lock (this.items)
            {
                items.Clear();
            }
        }

        public bool Contains(string name)
        {
            lock (this.items)
            {
                if (items.ContainsKey(name))
                {
                    return true;
                }
            }
            return false;
        }


        public bool Apply(string[] parts)
        {
            lock (this.items)
            {
                CommandMessage io4 = this.Get(parts[1]);
                if (io4 == null)
                {
                    io4 = new CommandMessage(parts[1]);
                    this.Put(io4);

                }
                return io4.ApplyArguments(parts);
            }
        }




    }

    /// <summary>
    /// AID Set Table
    /// </summary>
    public class PairFile
    {
        private static List<KeyExchange> entries = new List<KeyExchange>();

        private static string fileName = "d:\\setup.aid.iis";


        public static bool ContainsName(string name)
        {

            for (int x = 0; x < entries.Count; x++)
            {
                if (entries[x].Label == name)
                {
                    return true;
                }
            }

            return false;
        }


        public static KeyExchange FindEntry(string name)
        {

            for (int x = 0; x < entries.Count; x++)
            {
                if (entries[x].Label == name)
                {
                    return entries[x];
                }
            }

            return null;
        }

        public static void SetEntry(string name, string value)
        {
            lock (entries)
            {
                KeyExchange io4 = FindEntry(name);
                if (io4 == null)
                {
                    io4 = new KeyExchange();
                    io4.Label = name;
                    entries.Add(io4);
                }
                if (io4.KeyMaterial != value)
                {
                    io4.KeyMaterial = value;
                }
            }
        }


        public static bool SetEntryFromParts(string[] parts)
        {
            bool fu = false;
            lock (entries)
            {
                string as2 = parts[1];
                string ev = parts[2];
                KeyExchange io4 = FindEntry(as2);
                if (io4 == null)
                {
                    io4 = new KeyExchange();
                    io4.Label = as2;
                    entries.Add(io4);
                    fu = true;
                }
                if (io4.KeyMaterial != ev)
                {
                    io4.KeyMaterial = ev;
                    fu = true;
                }
            }
            return fu;
        }

        public static string Serialize()
        {
            lock (entries)
            {
                string SendBack = "sr=\r\n";
                for (int x = 0; x < entries.Count; x++)
                {
                    SendBack += "set|" + entries[x].Label + "\r\n";
                }
                SendBack += "EOF";
                return SendBack;
            }
        }





        public static bool Load()
        {
            return PairFile.LoadFile(PairFile.fileName);
        }

        public static bool LoadFile(string path)
        {
            if (File.Exists(path))
            {
                PairFile.fileName = path;

                try
                {
                    StreamReader istr = new StreamReader(path);
                    string iline = "";
                    while ((iline = istr.ReadLine()) != null)
                    {
                        PairFile.SetEntryFromParts(iline.Split('|'));
                    }

                    istr.Close();

                    Logger.LogMessage("SETSFILE:Loaded settings file with " + PairFile.entries.Count + " lines");
                    return true;

                }
                catch (Exception e)
                {
                    Logger.LogErrorTagged(e.Message);
                    Logger.LogErrorTagged(e.StackTrace);
                    Logger.LogMessage("SETSFILE:Error opening OR reading settings file:" + path);
                    return false;

                }

            }
            else
            {
                Logger.LogMessage("*NOSETSFILE:Cannot find setting file to load:" + path + " try SetSettingsFileName");
                return false;
            }

        }




        public static bool Save()
        {
            return PairFile.SaveFile(PairFile.fileName);
        }

        public static bool SaveFile(string path)
        {
            lock (entries)
            {
                try
                {
                    StreamWriter ostr = new StreamWriter(path);
                    for (int x = 0; x < entries.Count; x++)
                    {
                        ostr.WriteLine("set|" + entries[x].Label + "|" + entries[x].KeyMaterial);
                    }
                    ostr.Close();
                    Logger.LogMessage("SETSFILE:Successfully saved " + entries.Count + " lines");
                    return true;

                }
                catch (Exception e)
                {
                    Logger.LogErrorTagged(e.Message);
                    Logger.LogErrorTagged(e.StackTrace);
                    Logger.LogMessage("SETSFILE:OERROR opening OR saving settings file:" + path);
                    return false;
                }
            }
        }



    }



}
