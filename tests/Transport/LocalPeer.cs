using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Tests.Transport
{
    /// <summary>Free ports, raw HTTP requests and local peer processes for the Transport tests.</summary>
    static class LocalPeer
    {
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "http-peer-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Sends one request with Connection: close and returns the whole reply as Latin-1 text.</summary>
        public static string Http(int port, string requestLine, string headers = "", byte[] body = null)
        {
            using var client = new TcpClient("127.0.0.1", port);
            return Exchange(client.GetStream(), port, requestLine, headers, body);
        }

        public static string Exchange(Stream s, int port, string requestLine, string headers = "", byte[] body = null)
        {
            string head = requestLine + " HTTP/1.1\r\nHost: 127.0.0.1:" + port + "\r\nUser-Agent: local-peer\r\nConnection: close\r\n" + headers
                + (body != null ? "Content-Length: " + body.Length + "\r\n" : "") + "\r\n";
            byte[] h = Encoding.ASCII.GetBytes(head);
            s.Write(h, 0, h.Length);
            if (body != null) s.Write(body, 0, body.Length);
            var mem = new MemoryStream();
            s.ReadTimeout = 10000;
            try { s.CopyTo(mem); } catch (IOException) { }
            return Encoding.GetEncoding(28591).GetString(mem.ToArray());
        }

        /// <summary>Starts python3 with a script; the first line it prints is returned (e.g. the port it bound).</summary>
        public static Process Python(string script, out string firstLine)
        {
            string file = Path.Combine(TempDir(), "peer.py");
            File.WriteAllText(file, script);
            var p = Process.Start(new ProcessStartInfo("python3", "-u \"" + file + "\"")
            { RedirectStandardOutput = true, UseShellExecute = false, RedirectStandardError = true });
            firstLine = p.StandardOutput.ReadLine();
            return p;
        }
    }
}
