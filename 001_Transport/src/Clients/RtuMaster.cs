/*
 * Sends one request frame over a serial-style IConnection and returns only the PDU of the matching
 * reply. Transact builds address, PDU and CRC, waits out the inter-frame gap, writes, and can
 * check the echo of its own bytes. It then reads the reply byte by byte until
 * FrameCodec.GetResponseLength can size the PDU. All reads in one call share a single stopwatch
 * and millisecond budget through ReadExact. interFrameStopwatch is restarted after each send,
 * reply, timeout and drain, so the next gap is timed from the last bus activity.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using App.Text;
using Toolkit;
using Transport;

namespace Clients
{
    public sealed class RtuMaster : ProtocolMaster
    {
        private readonly IConnection port;
        private readonly bool ownsPort;
        /// <summary>
        /// Time since the last bus activity. Transact sleeps until this reaches the frame-gap delay
        /// before it writes.
        /// </summary>
        private readonly Stopwatch interFrameStopwatch;
        private bool verifyEcho;
        private int turnaroundDelay;

        public bool VerifyEcho
        {
            get { return verifyEcho; }
            set { verifyEcho = value; }
        }

        public int TurnaroundDelay
        {
            get { return turnaroundDelay; }
            set { turnaroundDelay = value; }
        }

        public RtuMaster(IConnection aPort, bool aOwnsPort = true)
        {
            interFrameStopwatch = Stopwatch.StartNew();
            turnaroundDelay = 100;
            port = aPort ?? throw new ArgumentNullException(StringTable.GetCachedString802());
            ownsPort = aOwnsPort;
            Retries = 2;
            ConnectionName = StringTable.CachedText1613();
        }

        protected override byte[] Transact(byte aDeviceAddress, byte[] pdu)
        {
            // Only addresses 0 to 247 pass, and 0 is handled below as a broadcast.
            if (aDeviceAddress > 247)
                throw new ArgumentOutOfRangeException(StringTable.GetCachedString847(),
                    string.Concat(StringTable.GetCachedString848(), aDeviceAddress.ToString(), StringTable.CachedText1614()));

            // The frame is address, PDU, then two CRC bytes computed over the first pdu.Length + 1
            // bytes; a 5-byte PDU gives an 8-byte frame with its CRC at indexes 6 and 7.
            byte[] frame = new byte[pdu.Length + 3];
            frame[0] = aDeviceAddress;
            Buffer.BlockCopy(pdu, 0, frame, 1, pdu.Length);
            Framing.AppendCrc(frame, pdu.Length + 1);

            // If less time has passed than the gap delay, the rest is slept, rounded up; 1.2 ms
            // elapsed against a 3.5 ms gap sleeps 3 ms.
            double sendDelayMs = Framing.GetFrameGapDelay(port.BytesAvailable);
            double elapsedBeforeResponseMs = interFrameStopwatch.Elapsed.TotalMilliseconds;
            if (elapsedBeforeResponseMs < sendDelayMs)
                Thread.Sleep((int)Math.Ceiling(sendDelayMs - elapsedBeforeResponseMs));

            port.ClearInput();
            port.Write(frame, 0, frame.Length);
            interFrameStopwatch.Restart();

            int txMs = (int)Math.Ceiling(frame.Length * Framing.GetCharacterDelay(port.BytesAvailable));
            Stopwatch sw = Stopwatch.StartNew();
            // One budget covers echo and reply: Timeout, plus the frame's estimated transmit time
            // (length times per-character delay, rounded up), added only when port.BytesAvailable
            // is above zero.
            int totalBudgetMs = Timeout + ((port.BytesAvailable > 0) ? txMs : 0);

            if (VerifyEcho)
            {
                byte[] echo = new byte[frame.Length];
                ReadExact(echo, 0, echo.Length, sw, totalBudgetMs, StringTable.CachedText1615());
                if (!FrameCodec.ArraysEqual(echo, frame))
                    throw new MismatchException(StringTable.CachedText1616());
            }

            if (aDeviceAddress == 0)
            {
                // Broadcast: no response is expected, only the turnaround delay is waited out.
                Thread.Sleep(TurnaroundDelay);
                interFrameStopwatch.Restart();
                return null;
            }

            byte[] headerBuf = new byte[1];
            ReadExact(headerBuf, 0, 1, sw, totalBudgetMs, StringTable.CachedText1617());

            byte[] scan = new byte[253];
            int picked = 0;
            int pduLen;
            // GetResponseLength is given the request PDU and the bytes read so far; while it
            // returns 0, one more byte is read. After 253 bytes the loop stops with pduLen still
            // 0, which the check below rejects.
            while ((pduLen = FrameCodec.GetResponseLength(pdu, scan, picked)) == 0)
            {
                if (picked >= scan.Length) break;
                ReadExact(scan, picked, 1, sw, totalBudgetMs, StringTable.CachedText1617());
                picked++;
            }

            // A length that can't frame the reply leads to a drain and then a throw.
            if (pduLen < 0 || pduLen == 0 || pduLen > 253)
            {
                DrainBus();
                throw new MismatchException(string.Concat(StringTable.CachedText1618(), scan[0].ToString(), StringTable.CachedText1619()));
            }
            if (pduLen > picked) ReadExact(scan, picked, pduLen - picked, sw, totalBudgetMs, StringTable.CachedText1617());

            byte[] core = new byte[1 + pduLen + 2];
            core[0] = headerBuf[0];
            Buffer.BlockCopy(scan, 0, core, 1, pduLen);
            ReadExact(core, 1 + pduLen, 2, sw, totalBudgetMs, StringTable.CachedText1620());
            int received = core.Length;

            interFrameStopwatch.Restart();

            // A bad CRC drains the bus; a good frame from the wrong address throws without
            // draining, because all of it was already read.
            if (!Framing.VerifyCrc(core, received))
            {
                DrainBus();
                throw new MismatchException(string.Concat(StringTable.CachedText1621(), core[0].ToString()));
            }
            if (core[0] != aDeviceAddress)
                throw new MismatchException(string.Concat(StringTable.CachedText1622(), core[0].ToString(), StringTable.CachedText1623(), aDeviceAddress.ToString()));

            return FrameCodec.SubArray(core, 1, pduLen);
        }

        /// <summary>
        /// Each read gets whatever remains of the shared budget as its timeout. A zero-byte read or
        /// a spent budget restarts interFrameStopwatch and throws ValidationException, so callers
        /// never get a short buffer.
        /// </summary>
        private void ReadExact(byte[] buffer, int offset, int count, Stopwatch sw, int totalBudgetMs, string what)
        {
            while (count > 0)
            {
                int remaining = totalBudgetMs - (int)sw.ElapsedMilliseconds;
                int n = remaining > 0 ? port.Read(buffer, offset, count, remaining) : 0;
                if (n == 0)
                {
                    interFrameStopwatch.Restart();
                    throw new ValidationException(string.Concat(new string[] { StringTable.CachedText1624(), what, StringTable.GetCachedString1022(), totalBudgetMs.ToString(), StringTable.CachedText1625() }));
                }
                offset += n;
                count -= n;
            }
        }

        // Draining enough bus time keeps a bad frame's leftover bytes from polluting the next reply.
        private void DrainBus()
        {
            byte[] drain = new byte[64];
            // The quiet window is twice the frame-gap delay, and at least 5 ms. Draining ends at
            // the first read that gets nothing within it or after Timeout ms, and any IOException
            // ends it silently.
            int quiet = Math.Max(5, (int)Math.Ceiling(Framing.GetFrameGapDelay(port.BytesAvailable) * 2d));
            var clk = Stopwatch.StartNew();
            try
            {
                while (port.Read(drain, 0, drain.Length, quiet) > 0 && clk.ElapsedMilliseconds < Timeout) { }
            }
            catch (IOException)
            {
            }
            interFrameStopwatch.Restart();
        }

        public override void Dispose()
        {
            // The port is disposed only when this instance owns it.
            if (ownsPort) port.Dispose();
        }
    }
}
