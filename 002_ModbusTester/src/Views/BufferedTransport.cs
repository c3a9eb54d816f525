using System;
using System.Collections.Generic;
using System.Threading;
using Toolkit;

namespace ModbusTester.Views
{
    /// <summary>
    /// Decoratore di sola diagnostica sopra un codec Modbus (RTU o TCP).
    /// Non aggiunge né toglie byte allo stream: segnala a parte, ad ogni gap
    /// di linea superiore alla soglia, i byte effettivamente già letti.
    /// </summary>
    public sealed class BufferedTransport : IConnection, IDisposable
    {
        private readonly IConnection inner;
        private readonly System.Action<bool, byte[]> onTraffic;
        private readonly object sync = new object();
        private readonly List<byte> pending = new List<byte>();
        private readonly System.Threading.Timer timer;
        private readonly int gapThresholdMs;
        private long lastRxTick;

        public IConnection Inner
        {
            get { return inner; }
        }

        public int BytesAvailable
        {
            get { return inner.BytesAvailable; }
        }

        public BufferedTransport(IConnection transport, System.Action<bool, byte[]> trafficHandler)
        {
            inner = transport;
            onTraffic = trafficHandler;
            // Soglia derivata dal tempo di trasmissione di ~4 caratteri,
            // con un minimo di 15 ms. Così a baud medio-bassi
            // non si producono falsi positivi durante risposte scritte a pezzi.
            gapThresholdMs = System.Math.Max(15, (int)System.Math.Ceiling(Framing.GetCharacterDelay(transport.BytesAvailable) * 4.0));
            // The timer checks for silence every 20 ms, so a flush can come up to about 20 ms
            // after the threshold is reached.
            timer = new System.Threading.Timer(OnTimer, null, 20, 20);
        }

        public int Read(byte[] buffer, int offset, int count, int timeout)
        {
            int read = inner.Read(buffer, offset, count, timeout);
            // A read of zero or fewer bytes adds nothing and does not refresh the timestamp.
            if (read > 0)
            {
                lock (sync)
                {
                    for (int i = 0; i < read; i++)
                    {
                        pending.Add(buffer[offset + i]);
                    }
                    // The timestamp is set under the same lock as the append, so CheckIdle sees
                    // bytes and time together.
                    lastRxTick = System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;
                }
            }
            return read;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            // Prima di inviare, svuota sempre il pending: anche se la decodifica
            // arriva in ritardo rispetto ai byte TX, la stampa TX->RX resta coerente.
            FlushPending();
            // The handler gets its own copy, independent of the caller's buffer.
            byte[] sent = new byte[count];
            System.Buffer.BlockCopy(buffer, offset, sent, 0, count);
            onTraffic(true, sent);
            inner.Write(buffer, offset, count);
        }

        public void ClearInput()
        {
            inner.ClearInput();
        }

        public void FlushPending()
        {
            byte[] received = null;
            lock (sync)
            {
                if (pending.Count > 0)
                {
                    // Copying and clearing inside one lock reports each byte exactly once.
                    received = pending.ToArray();
                    pending.Clear();
                }
            }
            // The callback runs outside the lock, so slow handlers never block reads.
            if (received != null)
            {
                onTraffic(false, received);
            }
        }

        // Periodico: se la linea è silente da oltre la soglia e ci sono
        // byte in coda, li segnala come ricevuti.
        private void CheckIdle()
        {
            bool idle;
            lock (sync)
            {
                // The Stopwatch timestamp does not wrap, so the subtraction stays valid.
                idle = pending.Count > 0 && (System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency - lastRxTick >= gapThresholdMs);
            }
            if (idle)
            {
                FlushPending();
            }
        }

        public void Dispose()
        {
            // The timer is stopped first, then the remaining bytes are reported before the inner
            // transport is closed.
            timer.Dispose();
            FlushPending();
            inner.Dispose();
        }

        private void OnTimer(object state)
        {
            CheckIdle();
        }
    }
}
