/*
 * Bounded byte queue shared between a producer callback and a blocking reader, guarded by one lock
 * with Monitor waits. Writers pulse waiting readers, and Read blocks until data arrives, the
 * timeout runs out or Cancel is called. Cancel's flag is consumed by the first read that finds the
 * buffer empty, even a read that starts later.
 */
using System.Threading;

namespace Toolkit
{
	internal sealed class ByteRingBuffer
	{
		private readonly object syncRoot = new object();

		private readonly byte[] buffer;

		private int head = 0;

		private int count = 0;

		private bool cancelled = false;

		public int Available
		{
			get
			{
				lock (syncRoot)
				{
					return count;
				}
			}
		}

		public ByteRingBuffer(int capacity)
		{
			buffer = new byte[capacity];
		}

		public void Write(byte value)
		{
			lock (syncRoot)
			{
				Enqueue(value);
				Monitor.PulseAll(syncRoot);
			}
		}

		public void Write(byte[] data, int offset, int length)
		{
			lock (syncRoot)
			{
				for (int i = 0; i < length; i++)
				{
					Enqueue(data[offset + i]);
				}
				Monitor.PulseAll(syncRoot);
			}
		}

		private void Enqueue(byte value)
		{
			// When full, the oldest byte is dropped: with capacity 4, head 1 and count 4, head
			// becomes 2, count 3, and the new byte lands at (2+3)%4 = 1.
			if (count == buffer.Length)
			{
				head = (head + 1) % buffer.Length;
				count--;
			}
			buffer[(head + count) % buffer.Length] = value;
			count++;
		}

		public int Read(byte[] data, int offset, int length, int timeoutMs)
		{
			lock (syncRoot)
			{
				System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
				while (count == 0)
				{
					if (cancelled)
					{
						cancelled = false;
						return 0;
					}
					int remaining = timeoutMs - (int)stopwatch.ElapsedMilliseconds;
					if (remaining <= 0)
					{
						return 0;
					}
					// Wait releases the lock while sleeping, so writers and Cancel can get in, and
					// the loop re-checks count after every wake.
					Monitor.Wait(syncRoot, remaining);
				}
				int read = 0;
				while (read < length && count > 0)
				{
					data[offset + read++] = buffer[head];
					head = (head + 1) % buffer.Length;
					count--;
				}
				return read;
			}
		}

		public void Clear()
		{
			// The cancel flag is left as it is, so a pending cancel still ends the next empty
			// read.
			lock (syncRoot)
			{
				head = 0;
				count = 0;
			}
		}

		public void Cancel()
		{
			lock (syncRoot)
			{
				cancelled = true;
				Monitor.PulseAll(syncRoot);
			}
		}
	}
}
