using Transport;
using Xunit;

namespace Tests.Licence
{
    public class DongleTests
    {
        [Fact]
        public void DongleChecksRefuseWithoutTheDongle()
        {
            Assert.False(DongleService.VerifyDongleRecord(1, 2, 3));
            Assert.Null(DongleService.SafeReadDefaultBlock());
        }
    }
}
