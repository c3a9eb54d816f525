/*
 * Adapts a SerialReader to the IConnection read/write shape: each byte the reader reports through
 * its ByteReceived callback goes into a 4096-byte ring buffer, and Read drains that buffer with a
 * timeout. A stream either opens and owns its own reader (port-name constructor or
 * FromConnectionString) or wraps one the caller supplies. Dispose closes only an owned reader, and
 * it cancels the buffer so a blocked Read returns.
 */
using System;
using System.IO;
using System.IO.Ports;
using App.Text;
using Toolkit;

namespace Clients
{
	public sealed class SerialPortStream : IConnection, IDisposable
	{
		private readonly SerialReader reader;

		/// <summary>
		/// Filled from the reader's callback; if more than 4096 bytes arrive unread, the oldest are
		/// overwritten.
		/// </summary>
		private readonly ByteRingBuffer receiveBuffer = new ByteRingBuffer(4096);

		private readonly bool ownsReader;

		public int BytesAvailable
		{
			get
			{
				return reader.BaudRate;
			}
		}

		public string PortName
		{
			get
			{
				return reader.PortName;
			}
		}

		public bool IsOpen
		{
			get
			{
				return reader.IsOpen();
			}
		}

		public SerialReader Port
		{
			get
			{
				return reader;
			}
		}

		public SerialPortStream(string portName, int baudRate, Parity parity = Parity.None, int dataBits = 8, StopBits stopBits = StopBits.One)
		{
			reader = new SerialReader();
			ownsReader = true;
			// The handler is attached before Open, so bytes arriving right after the port opens
			// are already buffered.
			reader.ByteReceived = new SerialReader.ByteReceivedHandler(OnByteReceived);
			if (!reader.Open(portName, baudRate, parity.ToString(), dataBits, stopBits.ToString()))
			{
				throw new IOException(StringTable.CachedText1597() + portName + StringTable.GetCachedString863());
			}
		}

		public SerialPortStream(SerialReader serialReader)
		{
			reader = serialReader ?? throw new ArgumentNullException(StringTable.CachedText1598());
			ownsReader = false;
			reader.ByteReceived = new SerialReader.ByteReceivedHandler(OnByteReceived);
		}

		public static SerialPortStream FromConnectionString(string connectionString)
		{
			// Fields are comma-separated and trimmed: port, baud, then optional parity, data bits
			// and stop bits; fields past the fifth are ignored. "COM3, 9600" gives COM3 at 9600
			// baud, no parity, 8 data bits and one stop bit, while a non-numeric baud or data-bit
			// field throws from int.Parse.
			string[] parts = connectionString.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = parts[i].Trim();
			}
			if (parts.Length < 2)
			{
				throw new ArgumentException(StringTable.CachedText1599() + connectionString + StringTable.GetString395());
			}
			Parity parity = ((parts.Length > 2) ? ParseParity(parts[2]) : Parity.None);
			int dataBits = ((parts.Length > 3) ? int.Parse(parts[3]) : 8);
			StopBits stopBits = ((parts.Length > 4) ? ParseStopBits(parts[4]) : StopBits.One);
			return new SerialPortStream(parts[0], int.Parse(parts[1]), parity, dataBits, stopBits);
		}

		private static Parity ParseParity(string value)
		{
			// Upper-casing makes the match case-insensitive; each branch accepts either of two
			// tokens, and only None, Even or Odd can come out.
			string text = value.ToUpperInvariant();
			if (!(text == StringTable.GetCachedString985()) && !(text == StringTable.CachedText1404()))
			{
				if (text == StringTable.GetCachedString987() || text == StringTable.CachedText1600())
				{
					return Parity.Even;
				}
				if (text == StringTable.GetCachedString916() || text == StringTable.CachedText1601())
				{
					return Parity.Odd;
				}
				throw new ArgumentException(StringTable.CachedText1602() + value + StringTable.GetString395());
			}
			return Parity.None;
		}

		private static StopBits ParseStopBits(string value)
		{
			string text = value.ToUpperInvariant();
			if (!(text == StringTable.GetCachedString990()) && !(text == StringTable.CachedText1603()))
			{
				if (text == StringTable.GetCachedString992() || text == StringTable.CachedText1604())
				{
					return StopBits.Two;
				}
				throw new ArgumentException(StringTable.CachedText1605() + value + StringTable.GetString395());
			}
			return StopBits.One;
		}

		private void OnByteReceived(byte value)
		{
			receiveBuffer.Write(value);
		}

		public int Read(byte[] buffer, int offset, int count, int timeoutMs)
		{
			// A zero return while the port is still open is a plain timeout; only zero with a
			// closed port counts as a failure.
			int read = receiveBuffer.Read(buffer, offset, count, timeoutMs);
			if (read == 0 && !reader.IsOpen())
			{
				throw new IOException(StringTable.CachedText1606() + reader.PortName + StringTable.CachedText1607());
			}
			return read;
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			byte[] data = buffer;
			// WriteBytes takes an array and a count but no offset, so a non-zero offset is handled
			// by copying the slice to the front of a new array.
			if (offset != 0)
			{
				data = new byte[count];
				Buffer.BlockCopy(buffer, offset, data, 0, count);
			}
			if (!reader.WriteBytes(data, count))
			{
				throw new IOException(StringTable.CachedText1608() + reader.PortName);
			}
		}

		public void ClearInput()
		{
			receiveBuffer.Clear();
		}

		public void Dispose()
		{
			// Delegates compare equal when their target and method match, so the callback is
			// cleared only if nothing has replaced it since construction.
			if (reader.ByteReceived == new SerialReader.ByteReceivedHandler(OnByteReceived))
			{
				reader.ByteReceived = null;
			}
			if (ownsReader)
			{
				reader.Close();
			}
			receiveBuffer.Cancel();
		}
	}
}
