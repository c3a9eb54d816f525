using System.Linq;
using Transport;
using Xunit;

namespace Tests.Licence
{
    public class LicenseCheckerTests
    {
        [Fact]
        public void RequestCodeReadsBackTheGivenValuesAndThisMachinesFingerprint()
        {
            LicenseChecker checker = new LicenseChecker();
            byte[] fingerprint = checker.GetHostFingerprintBytes();

            string code = checker.ComputeLockCode(1, 2, 3456);
            Assert.Matches("^[0-9A-F]{128}$", code);

            byte[] values = checker.EncryptHexPayload(code);
            Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x02, 0x00, 0x00, 0x0D, 0x80 }, values.Take(8).ToArray());
            Assert.Equal(fingerprint, values.Skip(8).ToArray());

            BlockCipher block = new BlockCipher();
            Assert.Equal(values, block.DecodeAndDecrypt(block.EncodeBlock(1, 2, 3456)));
        }
    }
}
