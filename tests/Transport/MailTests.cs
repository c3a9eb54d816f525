using System.Diagnostics;
using Transport;
using Xunit;

namespace Tests.Transport
{
    public class MailTests
    {
        // Prints its port, then one line per delivered message: recipients|decoded subject.
        const string SmtpPeer = @"
import asyncore, smtpd, email, email.header, sys, warnings
warnings.simplefilter('ignore')
class S(smtpd.SMTPServer):
    def process_message(self, peer, mailfrom, rcpttos, data, **kw):
        m = email.message_from_bytes(data if isinstance(data, bytes) else data.encode())
        subj = str(email.header.make_header(email.header.decode_header(m['Subject'])))
        print(','.join(rcpttos) + '|' + subj, flush=True)
s = S(('127.0.0.1', 0), None, decode_data=False)
print(s.socket.getsockname()[1], flush=True)
asyncore.loop(timeout=0.2, count=300)
";

        [Fact]
        public void SmtpMailerAndMailQueueDeliverToTheLocalServer()
        {
            Process peer = LocalPeer.Python(SmtpPeer, out string portLine);
            try
            {
                int port = int.Parse(portLine);
                new SmtpMailer("127.0.0.1", port, "", "", false)
                    .SendWithAttachments("me@example.com", "a@example.com,b@example.com", "Report", "<b>hi</b>", null);
                Assert.Equal("a@example.com,b@example.com|Report", peer.StandardOutput.ReadLine());

                var queue = new MailQueue();
                Assert.True(queue.Configure("127.0.0.1", port, "", "", false));
                Assert.True(queue.Enqueue("c@example.com", "me@example.com", "Queued è", "body"));
                Assert.Equal("c@example.com|Queued è", peer.StandardOutput.ReadLine());
                queue.StopSending();
            }
            finally { if (!peer.HasExited) peer.Kill(); }
        }
    }
}
