using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using Transport;
using Xunit;

namespace Tests.Transport
{
    [Collection("http")]
    public class HttpServerTests
    {
        static (SocketServer server, int port, string root) StartServer()
        {
            int port = LocalPeer.FreePort();
            string root = Path.Combine(LocalPeer.TempDir(), "www");
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "a.txt"), "0123456789");
            File.WriteAllText(Path.Combine(root, "..", "secret.txt"), "secret");
            DomainMapper.AddMapping("127.0.0.1:" + port, root);
            return (new SocketServer(port), port, root);
        }

        [Fact]
        public async Task StaticFileWithRangesAndTheDotDotGuard()
        {
            var (server, port, _) = StartServer();
            try
            {
                string full = LocalPeer.Http(port, "GET /a.txt");
                Assert.StartsWith("HTTP/1.1 200 OK\r\n", full);
                Assert.Contains("Content-Type: text/plain\r\n", full);
                Assert.EndsWith("\r\n\r\n0123456789", full);

                string part = LocalPeer.Http(port, "GET /a.txt", "Range: bytes=2-4\r\n");
                Assert.StartsWith("HTTP/1.1 206 ", part);
                Assert.Contains("Content-Range: bytes 2-4/10\r\n", part);
                Assert.EndsWith("\r\n\r\n234", part);

                Assert.StartsWith("HTTP/1.1 416 ", LocalPeer.Http(port, "GET /a.txt", "Range: bytes=10-\r\n"));
                string escape = LocalPeer.Http(port, "GET /../secret.txt");
                Assert.StartsWith("HTTP/1.1 404 ", escape);
                Assert.DoesNotContain("secret", escape);
            }
            finally { await server.DisposeAsync(); }
        }

        [Fact]
        public async Task RegisteredHandlerGetsQueryFormAndMultipartAndTooLargeBodyGets413()
        {
            var (server, port, _) = StartServer();
            server.GetLimits().Register("/form", s =>
            {
                string parts = "";
                foreach (MimePart p in s.DeferredItems) parts += p.Name + ":" + p.FileName + ":" + p.GetContentText() + ";";
                s.SendBinaryPayload(200, "OK", "text/plain", "q=" + s.Variables.GetValue("q") + " a=" + s.Variables.GetValue("a") + " files=" + parts);
                return true;
            });
            ClientSession.PerTypeLimits["/form/small"] = 8;
            try
            {
                string get = LocalPeer.Http(port, "GET /form?q=x%20y");
                Assert.EndsWith("q=x y a= files=", get);

                string post = LocalPeer.Http(port, "POST /form", "Content-Type: application/x-www-form-urlencoded\r\n", Encoding.ASCII.GetBytes("a=1&q=2"));
                Assert.EndsWith("q=2 a=1 files=", post);

                string multipart = "--XyZ\r\nContent-Disposition: form-data; name=\"a\"\r\n\r\nfield\r\n"
                    + "--XyZ\r\nContent-Disposition: form-data; name=\"up\"; filename=\"f.bin\"\r\nContent-Type: application/octet-stream\r\n\r\nfile body\r\n--XyZ--\r\n";
                string mp = LocalPeer.Http(port, "POST /form", "Content-Type: multipart/form-data; boundary=XyZ\r\n", Encoding.ASCII.GetBytes(multipart));
                Assert.EndsWith("q= a=field files=up:f.bin:file body;", mp);

                string big = LocalPeer.Http(port, "POST /form/small", "Content-Type: text/plain\r\n", new byte[9]);
                Assert.StartsWith("HTTP/1.1 413 ", big);
            }
            finally { await server.DisposeAsync(); }
        }

        [Fact]
        public async Task SecureServerServesTheSameGetOverTls()
        {
            int port = LocalPeer.FreePort();
            string dir = LocalPeer.TempDir();
            string root = Path.Combine(dir, "www");
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "a.txt"), "over tls");
            DomainMapper.AddMapping("127.0.0.1:" + port, root);
            string pfx = Path.Combine(dir, "c.pfx");
            Run("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -days 1 -subj /CN=localhost", dir);
            Run("openssl", "pkcs12 -export -in c.pem -inkey k.pem -out c.pfx -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1", dir);

            var server = new SecureServer(port, pfx, "pw");
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                using var tls = new SslStream(client.GetStream(), false, (a, b, c, d) => true);
                tls.AuthenticateAsClient("localhost");
                string reply = LocalPeer.Exchange(tls, port, "GET /a.txt");
                Assert.StartsWith("HTTP/1.1 200 OK\r\n", reply);
                Assert.EndsWith("\r\n\r\nover tls", reply);
            }
            finally { await server.DisposeAsync(); }
        }

        static void Run(string file, string args, string dir)
        {
            var p = Process.Start(new ProcessStartInfo(file, args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true });
            p.StandardError.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }
    }
}
