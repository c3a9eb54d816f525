using System;
using System.Diagnostics;
using System.IO.Ports;
using Clients;
using Toolkit;
using Transport;
using Xunit;

namespace Tests.Modbus
{
    /// <summary>
    /// Serial links on a socat pty pair; Mono opens a pty only with the stand-in stubs/ptymodem.c
    /// preloaded (tests/Directory.Build.targets sees to that).
    /// </summary>
    public class RtuSerialTests
    {
        [Fact]
        public void RtuMasterReadsAndWritesServerSessionOverAPtyPair()
        {
            using (SocatLink link = SocatLink.PtyPair(out string masterSide, out string slaveSide))
            {
                var store = new DataStore(100, 100, 100, 100);
                ServerSession slave = link.Own(new ServerSession(new SerialPortStream(slaveSide, 19200), store, 7));
                RtuMaster master = link.Own(new RtuMaster(new SerialPortStream(masterSide, 19200)));
                slave.Start();
                master.WriteSingleRegister(7, 12, 0x0A0B);
                Assert.Equal(0x0A0B, store.ReadHoldingRegister(12));
                store.WriteCoil(3, true);
                Assert.Equal(new bool[] { false, false, false, true }, master.ReadCoils(7, 0, 4));
            }
        }

        [Fact]
        public void FrameWithADamagedCrcIsNotAnsweredAndTheMasterTimesOut()
        {
            using (SocatLink link = SocatLink.PtyPair(out string masterSide, out string slaveSide))
            {
                var store = new DataStore(100, 100, 100, 100);
                ServerSession slave = link.Own(new ServerSession(new SerialPortStream(slaveSide, 19200), store, 7));
                RtuMaster master = link.Own(new RtuMaster(new DamagingConnection(new SerialPortStream(masterSide, 19200))) { Timeout = 300 });
                slave.Start();
                Assert.Throws<ValidationException>(() => master.ReadHoldingRegisters(7, 0, 1));
                // Retries = 2: three frames, each refused for its CRC.
                Assert.Equal(3, slave.State.Counters.BusCommunicationErrorCount);
                Assert.Equal(0, slave.State.Counters.ServerMessageCount);
            }
        }

        [Fact]
        public void ConnectionStringSetsParityDataBitsAndStopBitsOnThePort()
        {
            using (SocatLink link = SocatLink.PtyPair(out string first, out string second))
            {
                SerialPortStream stream = link.Own(SerialPortStream.FromConnectionString(" " + first + " , 4800 , even , 7 , two "));
                Assert.Equal(4800, stream.BytesAvailable);
                Assert.Equal(Parity.Even.ToString(), stream.Port.Parity);
                Assert.Equal(7, stream.Port.DataBits);
                // A pty keeps 8 bits without parity whatever it is told, but it keeps the stop bits.
                Assert.Contains(" cstopb ", Stty(first));
            }
            Assert.Throws<ArgumentException>(() => SerialPortStream.FromConnectionString("/dev/null,9600,mark"));
            Assert.Throws<ArgumentException>(() => SerialPortStream.FromConnectionString("/dev/null,9600,N,8,3"));
        }

        /// <summary>
        /// The line settings the kernel holds for the pty.
        /// </summary>
        private static string Stty(string device)
        {
            var start = new ProcessStartInfo("stty", "-F " + device + " -a") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return " " + text.Replace('\n', ' ').Replace(';', ' ') + " ";
            }
        }

        /// <summary>
        /// Flips a bit in the last byte (the CRC) of every frame written.
        /// </summary>
        private sealed class DamagingConnection : IConnection
        {
            private readonly IConnection inner;

            public DamagingConnection(IConnection inner) { this.inner = inner; }

            public int BytesAvailable => inner.BytesAvailable;

            public int Read(byte[] buffer, int offset, int count, int readTimeout) => inner.Read(buffer, offset, count, readTimeout);

            public void Write(byte[] buffer, int offset, int count)
            {
                byte[] copy = (byte[])buffer.Clone();
                copy[offset + count - 1] ^= 0x01;
                inner.Write(copy, offset, count);
            }

            public void ClearInput() => inner.ClearInput();

            public void Dispose() => inner.Dispose();
        }
    }
}
