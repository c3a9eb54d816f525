using System.Diagnostics;
using Transport;
using Xunit;

namespace Tests.Transport
{
    [Collection("http")]
    public class AccessTests
    {
        [Fact]
        public async Task AccessGuardAnswers401Then403ThenLetsAValidTokenPass()
        {
            int port = LocalPeer.FreePort();
            var store = new TokenStore();
            AuthToken reader = store.Issue("alice", 0b01, "api", null);
            AuthToken writer = store.Issue("bob", 0b11, "api", null);
            var server = new SocketServer(port);
            server.GetLimits().Register("/write", s =>
            {
                if (!AccessGuard.TryAuthorize(s, store, 0b10, true, out AuthToken t)) return true;
                s.SendBinaryPayload(200, "OK", "text/plain", "hello " + t.Subject());
                return true;
            });
            try
            {
                string none = LocalPeer.Http(port, "GET /write");
                Assert.StartsWith("HTTP/1.1 401 ", none);
                Assert.Contains("Content-Type: application/json\r\n", none);
                Assert.StartsWith("HTTP/1.1 403 ", LocalPeer.Http(port, "GET /write", "Authorization: Bearer " + reader.Value() + "\r\n"));
                Assert.EndsWith("hello bob", LocalPeer.Http(port, "GET /write", "Authorization: Bearer " + writer.Value() + "\r\n"));
                Assert.EndsWith("hello bob", LocalPeer.Http(port, "GET /write", "Cookie: x=1; " + AccessGuard.CookieName + "=" + writer.Value() + "\r\n"));
            }
            finally { await server.DisposeAsync(); }
        }

        [Fact]
        public void PasswordHasherVerifiesItsOwnHashAndRejectsAWrongPassword()
        {
            PasswordHasher.Iterations = 1000; // the lowest count a hash may carry; 600000 takes seconds under Mono
            string hash = PasswordHasher.HashPassword("correct horse");
            Assert.True(PasswordHasher.VerifyPassword("correct horse", hash));
            Assert.False(PasswordHasher.VerifyPassword("correct house", hash));
            Assert.False(PasswordHasher.NeedsRehash(hash));
        }

        [Fact]
        public void RateLimiterLocksOutAfterTheLimitAndResetClearsTheUser()
        {
            var limiter = new RateLimiter();
            limiter.IpMaxFailures(3);
            for (int i = 0; i < 2; i++) limiter.RecordFailure("10.0.0.1", "eve");
            Assert.False(limiter.IsLockedOut("10.0.0.1", "eve", out _));
            limiter.RecordFailure("10.0.0.1", "eve");
            Assert.True(limiter.IsLockedOut(null, "EVE", out int seconds));
            Assert.InRange(seconds, 1, 15 * 60);
            limiter.ResetIpFailures("10.0.0.1", "eve");
            Assert.False(limiter.IsLockedOut("10.0.0.1", "eve", out _));
        }
    }
}
