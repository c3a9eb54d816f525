using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Transport;
using Xunit;

namespace Tests.Transport
{
    public class SecureChannelTests
    {
        internal static T Take<T>(BlockingCollection<T> queue, Func<T, bool> match)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (queue.TryTake(out T item, end - DateTime.Now > TimeSpan.Zero ? end - DateTime.Now : TimeSpan.Zero))
            {
                if (match(item)) return item;
            }
            throw new TimeoutException("nothing matching arrived");
        }

        class Server : MessageController
        {
            public readonly BlockingCollection<ConnectionSession> Sessions = new BlockingCollection<ConnectionSession>();
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
            public readonly BlockingCollection<byte[]> Data = new BlockingCollection<byte[]>();
            public readonly BlockingCollection<string> ReadErrors = new BlockingCollection<string>();
            public override void OnMessage(ConnectionSession session) { base.OnMessage(session); Sessions.Add(session); }
            public override void OnText(ConnectionSession session, string text) { Lines.Add(text); }
            public override void OnStart(ConnectionSession session) { ReadErrors.Add(session.password); }
            // a file is coming: accept it with the key both sides know
            public override void OnFailure(ConnectionSession session) { session.hostName = "file-key"; }
            // a file is asked for: send it with that key
            public override void OnError(ConnectionSession session) { session.userName = "file-key"; }
            public override void OnSend(ConnectionSession session) { Data.Add(session.pendingBytes.Take(session.pendingLength).ToArray()); }
        }

        class Client : ConnectionController
        {
            public readonly ManualResetEventSlim Connected = new ManualResetEventSlim();
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
            public readonly BlockingCollection<int> ReadErrors = new BlockingCollection<int>();
            public readonly BlockingCollection<byte[]> Files = new BlockingCollection<byte[]>();
            public override void OnFinished() { Connected.Set(); }
            public override void OnText(string text) { Lines.Add(text); }
            public override void OnAborted() { ReadErrors.Add(1); }
            public override void OnDataSent(SecureSession session) { Files.Add(File.ReadAllBytes(session.TempPath)); File.Delete(session.TempPath); }
        }

        static T Inner<T>(object controller, string name)
        {
            return (T)controller.GetType().BaseType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller);
        }

        static void Run(string clientPassphrase, Action<Server, Client, ConnectionSession> check)
        {
            int port = LocalPeer.FreePort();
            Server server = new Server();
            Client client = new Client();
            server.Send(port, SecureChannel.SecurityMode.Mixed, "pass-one");
            try
            {
                client.Connect("", "file-key", SecureSession.Mode2.Mixed, clientPassphrase, "127.0.0.1", port);
                Assert.True(client.Connected.Wait(10000));
                ConnectionSession session = Take(server.Sessions, s => true);
                check(server, client, session);
            }
            finally
            {
                client.Disconnect();
                server.Stop();
            }
        }

        [Fact]
        public void LinesGoBothWaysAndFilesArriveWholeBothWays()
        {
            Run("pass-one", (server, client, session) =>
            {
                Inner<SecureSession>(client, "session").SendLine("hello server");
                Assert.Equal("hello server", Take(server.Lines, l => true));

                Inner<SecureChannel>(server, "channel").SendEncryptedChannelLine(session.retryCount, "hello client");
                Assert.Equal("hello client", Take(client.Lines, l => true));

                string dir = Path.Combine(Path.GetTempPath(), "channel-files-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                byte[] content = new byte[200000];
                new Random(9).NextBytes(content);
                File.WriteAllBytes(Path.Combine(dir, "data.bin"), content);
                Inner<SecureSession>(client, "session").SendFile(Path.Combine(dir, "data.bin"));
                Assert.Equal(content, Take(server.Data, d => true));

                byte[] held = new byte[150000];
                new Random(4).NextBytes(held);
                File.WriteAllBytes(Path.Combine(dir, "held.bin"), held);
                Inner<SecureSession>(client, "session").RequestFile(Path.Combine(dir, "held.bin"));
                Assert.Equal(held, Take(client.Files, f => true));
                Directory.Delete(dir, true);
            });
        }

        [Fact]
        public void AnotherPassphraseDoesNotReadBack()
        {
            Run("pass-two", (server, client, session) =>
            {
                Inner<SecureSession>(client, "session").SendLine("hello server");
                Take(server.ReadErrors, e => true);
                Inner<SecureChannel>(server, "channel").SendEncryptedChannelLine(session.retryCount, "hello client");
                Take(client.ReadErrors, e => true);
                Assert.Empty(server.Lines);
                Assert.Empty(client.Lines);
            });
        }
    }
}
