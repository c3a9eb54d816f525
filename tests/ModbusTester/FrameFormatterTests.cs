using App;
using ModbusTester.Views;
using Toolkit;
using Xunit;

namespace Tests.ModbusTesterApp
{
    public class FrameFormatterTests
    {
        private static byte[] Rtu(params byte[] body)
        {
            byte[] frame = new byte[body.Length + 2];
            body.CopyTo(frame, 0);
            Framing.AppendCrc(frame, body.Length);
            return frame;
        }

        [Fact]
        public void RequestAndReplyNameTheFunctionAndTheAddress()
        {
            string request = ModbusFrameFormatter.DescribeFrame(Rtu(1, 3, 0, 100, 0, 2), true, true);
            Assert.Contains(ModbusFrameFormatter.GetFunctionName(3), request);
            Assert.Contains("100", request);

            string reply = ModbusFrameFormatter.DescribeFrame(Rtu(1, 6, 0, 100, 0x12, 0x34), true, false);
            Assert.Contains(ModbusFrameFormatter.GetFunctionName(6), reply);
            Assert.Contains("100", reply);

            string tcp = ModbusFrameFormatter.DescribeFrame(new byte[] { 0, 9, 0, 0, 0, 6, 1, 16, 0, 200, 0, 2 }, false, true);
            Assert.Contains(ModbusFrameFormatter.GetFunctionName(16), tcp);
            Assert.Contains("200", tcp);
        }

        [Fact]
        public void DamagedCrcIsMarked()
        {
            byte[] frame = Rtu(1, 3, 0, 100, 0, 2);
            string marker = LanguageSettings.Localize(StringCache.bam(), StringCache.ban());
            Assert.DoesNotContain(marker, ModbusFrameFormatter.DescribeFrame(frame, true, true));
            frame[frame.Length - 1] ^= 0x40;
            Assert.Contains(marker, ModbusFrameFormatter.DescribeFrame(frame, true, true));
        }

        [Fact]
        public void ExceptionReplyNamesItsCode()
        {
            string reply = ModbusFrameFormatter.DescribeFrame(Rtu(1, 0x83, 2), true, false);
            Assert.Contains(ModbusFrameFormatter.GetExceptionName(2), reply);
            Assert.NotEqual(ModbusFrameFormatter.GetExceptionName(2), ModbusFrameFormatter.GetExceptionName(3));
        }
    }
}
