using Toolkit;
using Transport;
using Xunit;

namespace Tests.Modbus
{
    public class FrameCodecTests
    {
        [Fact]
        public void ResponseLengthWaitsForTheCountByteAndSizesEachReplyKind()
        {
            byte[] read = FrameCodec.BuildAddressValueRequest(FunctionCode.ReadHoldingRegisters, 0, 2);
            Assert.Equal(0, FrameCodec.GetResponseLength(read, new byte[253], 0));
            Assert.Equal(0, FrameCodec.GetResponseLength(read, new byte[] { 3 }, 1));
            Assert.Equal(6, FrameCodec.GetResponseLength(read, new byte[] { 3, 4 }, 2));
            Assert.Equal(2, FrameCodec.GetResponseLength(read, new byte[] { 0x83 }, 1));
            Assert.Equal(-1, FrameCodec.GetResponseLength(read, new byte[] { 0x41 }, 1));

            byte[] diagnostics = { 8, 0, 0, 1, 2, 3, 4 };
            Assert.Equal(7, FrameCodec.GetResponseLength(diagnostics, new byte[] { 8 }, 1));
            Assert.Equal(7, FrameCodec.GetResponseLength(new byte[] { 22, 0, 1, 0, 2, 0, 3 }, new byte[] { 22 }, 1));

            // Device identification: header of 7, then id, length and text per object.
            byte[] identification = { 43, 14, 1, 0x81, 0, 0, 2, 0, 3, 65, 66, 67, 1, 1, 68 };
            Assert.Equal(0, FrameCodec.GetResponseLength(new byte[] { 43, 14, 1, 0 }, identification, 6));
            Assert.Equal(0, FrameCodec.GetResponseLength(new byte[] { 43, 14, 1, 0 }, identification, 12));
            Assert.Equal(15, FrameCodec.GetResponseLength(new byte[] { 43, 14, 1, 0 }, identification, 14));
        }

        [Fact]
        public void CrcIsAppendedLowByteFirstAndADamagedFrameFails()
        {
            byte[] frame = { 1, 3, 0, 0, 0, 10, 0, 0 };
            Framing.AppendCrc(frame, 6);
            Assert.Equal(new byte[] { 1, 3, 0, 0, 0, 10, 0xC5, 0xCD }, frame);
            Assert.True(Framing.VerifyCrc(frame, 8));
            frame[3] ^= 1;
            Assert.False(Framing.VerifyCrc(frame, 8));
        }
    }
}
