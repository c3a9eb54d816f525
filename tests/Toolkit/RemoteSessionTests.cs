using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Tests.Transport;
using Toolkit;
using Transport;
using Xunit;

namespace Tests.Toolkit
{
    public class RemoteSessionTests
    {
        class Peer
        {
            public readonly SecureSession Link = new SecureSession();
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
            public readonly BlockingCollection<byte[]> Data = new BlockingCollection<byte[]>();
            public readonly ManualResetEventSlim Connected = new ManualResetEventSlim();

            public Peer(string passphrase, int port)
            {
                Link.Passphrase = passphrase;
                Link.OnLine = Lines.Add;
                Link.OnBinary = s => Data.Add(s.PayloadBuffer.Take(s.PayloadLength).ToArray());
                Link.OnConnected = Connected.Set;
                Link.Connect("127.0.0.1", port);
                Assert.True(Connected.Wait(10000));
            }

            public string Ask(string line, string answerPrefix)
            {
                Link.SendLine(line);
                return SecureChannelTests.Take(Lines, l => l.StartsWith(answerPrefix));
            }
        }

        static void Run(Action<RemoteSession, Peer, string> check)
        {
            string root = Path.Combine(Path.GetTempPath(), "remote-root-" + Guid.NewGuid().ToString("N"));
            int port = LocalPeer.FreePort();
            RemoteSession service = new RemoteSession { RemoteRoot = "pass-remote", LocalRoot = root + Path.DirectorySeparatorChar };
            service.Connect(port);
            Peer peer = null;
            try
            {
                peer = new Peer("pass-remote", port);
                check(service, peer, root);
            }
            finally
            {
                if (peer != null) peer.Link.Disconnect();
                service.Disconnect();
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        static string Login(Peer peer, string secret)
        {
            ProfileStore client = new ProfileStore { Secret = secret };
            client.Generate();
            return peer.Ask("LOGIN1|alice|" + client.Salt + "|" + client.Token, "EOF");
        }

        [Fact]
        public void OnlyALoginWithTheRightTokenListsTheFolderAndFetchesTheFile()
        {
            ProfileStore profile = ProfileStore.Instance();
            profile.Account = "alice";
            profile.Secret = "alice-secret";
            profile.SetValue("SHARE", "FTPDIR");
            Run((service, peer, root) =>
            {
                Directory.CreateDirectory(Path.Combine(root, "SHARE", "docs"));
                byte[] content = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(Path.Combine(root, "SHARE", "docs", "a.bin"), content);

                Assert.Equal("FTPUPERR1:SHARE|docs|NotAllowed", peer.Ask("FTPUP2|SHARE|docs", "FTPUP"));
                Login(peer, "wrong-secret");
                Assert.Equal("FTPUPERR1:SHARE|docs|NotAllowed", peer.Ask("FTPUP2|SHARE|docs", "FTPUP"));

                Login(peer, "alice-secret");
                Assert.Equal("FTPUPERR1:OTHER|docs|NotAllowed", peer.Ask("FTPUP2|OTHER|docs", "FTPUP"));
                Assert.Equal("FTPUPSTART:SHARE|docs", peer.Ask("FTPUP2|SHARE|docs", "FTPUP"));
                string listed = SecureChannelTests.Take(peer.Lines, l => true);
                Assert.StartsWith("FTPUPR1:SHARE|docs|a.bin|", listed);
                Assert.EndsWith("|5000", listed);
                Assert.Equal("FTPUPEND:SHARE|docs", SecureChannelTests.Take(peer.Lines, l => true));

                Assert.Equal("FTPUP1:SHARE|docs|a.bin|5000", peer.Ask("FTPUP1|SHARE|docs|a.bin", "FTPUP"));
                Assert.Equal(content, SecureChannelTests.Take(peer.Data, d => true));
            });
        }

        [Fact]
        public void RecordLinesSetAndReadEachKind()
        {
            Run((service, peer, root) =>
            {
                Assert.Equal("SUCCESSN0:0:pump:", peer.Ask("FTPSD1|0|pump", "SUCCESS"));
                Assert.Equal("SUCCESSL0:1:42:", peer.Ask("FTPFI1|1|42", "SUCCESS"));
                Assert.Equal("SUCCESSD0:2:1.5:", peer.Ask("FTPDD1|2|1.5", "SUCCESS"));
                Assert.Equal("SUCCESSDATE1:3:2025-01-02 03:04:05:", peer.Ask("FTPFD1|3|2025-01-02 03:04:05", "SUCCESS"));

                Assert.Equal("pump", service.GetText(0));
                Assert.Equal(42, service.GetInt(1));
                Assert.Equal(1.5, service.GetNumber(2));
                Assert.Equal(new DateTime(2025, 1, 2, 3, 4, 5), ValueConverter.ParseDateTimeFlexible(service.GetText(3)));

                peer.Link.SendLine("FTPDIR|0|3");
                Assert.Equal("IDIGET:0||pump", SecureChannelTests.Take(peer.Lines, l => l.StartsWith("IDIGET")));
                Assert.Equal("IDIGET:3||2025-01-02 03:04:05", SecureChannelTests.Take(peer.Lines, l => l.StartsWith("IDIGET")));
            });
        }
    }
}
