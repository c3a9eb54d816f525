using System.IO;
using System.Threading.Tasks;
using Tests.Modbus;
using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    public class SerialReaderTests
    {
        [Fact]
        public async Task ReadsLinesFromTheOtherEndOfAPtyAndWritesBytesItReads()
        {
            using (SocatLink link = SocatLink.PtyPair(out string first, out string second))
            {
                FileStream other = link.Own(new FileStream(second, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1));
                var reader = new SerialReader { QueueLines = true };
                Assert.True(reader.Open(first, 9600, "N", 8, "1"));
                link.Own(() => reader.Close());

                byte[] text = { (byte)'a', (byte)'b', 10, (byte)'c', 13, (byte)'d', (byte)'e', 13 };
                other.Write(text, 0, text.Length);
                other.Flush();
                // CR ends a line, LF is dropped.
                Assert.True(reader.WaitForLines(3000));
                Assert.Equal("abc", reader.DequeueLine());
                Assert.True(reader.WaitForLines(3000));
                Assert.Equal("de", reader.DequeueLine());

                Assert.True(reader.WriteBytes(new byte[] { 0x00, 0x7F, 0xFF, 0x0D }, 3));
                var received = new byte[3];
                Task<int> read = Task.Run(() =>
                {
                    int total = 0, n = 1;
                    while (total < 3 && n > 0) total += n = other.Read(received, total, 3 - total);
                    return total;
                });
                Assert.Same(read, await Task.WhenAny(read, Task.Delay(3000)));
                Assert.Equal(new byte[] { 0x00, 0x7F, 0xFF }, received);
            }
        }
    }
}
