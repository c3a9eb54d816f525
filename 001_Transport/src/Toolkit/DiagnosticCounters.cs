/*
 * Keeps six 64-bit event counters that internal code increments and callers read. Every access
 * goes through Interlocked, so increments are never lost and 64-bit reads stay whole even in
 * 32-bit processes. GetCounter maps a diagnostic ConfigOption to one counter and reports it in the
 * 16 bits a register holds.
 */
using System.Threading;
using Transport;

namespace Toolkit
{
	public sealed class DiagnosticCounters
	{
		private long busMessageCount = 0L;

		private long busCommunicationErrorCount = 0L;

		private long busExceptionErrorCount = 0L;

		private long serverMessageCount = 0L;

		private long serverNoResponseCount = 0L;

		private long serverNakCount = 0L;

		public long BusMessageCount
		{
			get
			{
				return Interlocked.Read(ref busMessageCount);
			}
		}

		public long BusCommunicationErrorCount
		{
			get
			{
				return Interlocked.Read(ref busCommunicationErrorCount);
			}
		}

		public long BusExceptionErrorCount
		{
			get
			{
				return Interlocked.Read(ref busExceptionErrorCount);
			}
		}

		public long ServerMessageCount
		{
			get
			{
				return Interlocked.Read(ref serverMessageCount);
			}
		}

		public long ServerNoResponseCount
		{
			get
			{
				return Interlocked.Read(ref serverNoResponseCount);
			}
		}

		public long ServerNakCount
		{
			get
			{
				return Interlocked.Read(ref serverNakCount);
			}
		}

		internal void IncrementBusMessageCount()
		{
			Interlocked.Increment(ref busMessageCount);
		}

		internal void IncrementBusCommunicationErrorCount()
		{
			Interlocked.Increment(ref busCommunicationErrorCount);
		}

		internal void IncrementBusExceptionErrorCount()
		{
			Interlocked.Increment(ref busExceptionErrorCount);
		}

		internal void IncrementServerMessageCount()
		{
			Interlocked.Increment(ref serverMessageCount);
		}

		internal void IncrementServerNoResponseCount()
		{
			Interlocked.Increment(ref serverNoResponseCount);
		}

		internal void IncrementServerNakCount()
		{
			Interlocked.Increment(ref serverNakCount);
		}

		public void ResetCounters()
		{
			// Each counter is zeroed atomically on its own, not as a group, so a concurrent reader
			// or increment can see some counters reset and others not.
			Interlocked.Exchange(ref busMessageCount, 0L);
			Interlocked.Exchange(ref busCommunicationErrorCount, 0L);
			Interlocked.Exchange(ref busExceptionErrorCount, 0L);
			Interlocked.Exchange(ref serverMessageCount, 0L);
			Interlocked.Exchange(ref serverNoResponseCount, 0L);
			Interlocked.Exchange(ref serverNakCount, 0L);
		}

		internal ushort GetCounter(ConfigOption option)
		{
			long value;
			// Five options map to counters; any other option yields 0.
			switch (option)
			{
			case ConfigOption.ReturnBusMessageCount:
				value = BusMessageCount;
				break;
			case ConfigOption.ReturnBusCommunicationErrorCount:
				value = BusCommunicationErrorCount;
				break;
			case ConfigOption.ReturnBusExceptionErrorCount:
				value = BusExceptionErrorCount;
				break;
			case ConfigOption.ReturnServerMessageCount:
				value = ServerMessageCount;
				break;
			case ConfigOption.ReturnServerNoResponseCount:
				value = ServerNoResponseCount;
				break;
			default:
				value = 0L;
				break;
			}
			// Only the low 16 bits are returned, so counts wrap: 70000 becomes 70000 & 0xFFFF =
			// 4464.
			return (ushort)(value & 0xFFFF);
		}
	}
}
