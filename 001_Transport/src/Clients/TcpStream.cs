/*
 * Wraps an auto-reconnecting TcpConnection as an IConnection: received chunks are appended to an
 * 8192-byte ring buffer, and Read drains that buffer with a timeout. Connection events keep the
 * buffer consistent by clearing it on each connect and cancelling waiting reads on close.
 */
using System;
using System.IO;
using App.Text;
using Toolkit;
using Transport;

namespace Clients
{
	public sealed class TcpStream : IConnection, IDisposable
	{
		private readonly TcpConnection connection = new TcpConnection();

		private readonly ByteRingBuffer receiveBuffer = new ByteRingBuffer(8192);

		private readonly int connectTimeout;

		public int BytesAvailable
		{
			get
			{
				return 0;
			}
		}

		public bool IsConnected
		{
			get
			{
				return connection.IsConnected;
			}
		}

		public TcpConnection Client
		{
			get
			{
				return connection;
			}
		}

		public TcpStream(string host, int port, int timeoutMs = 3000)
		{
			connectTimeout = timeoutMs;
			connection.LogPrefix = StringTable.CachedText1609() + host + StringTable.LookupString183() + port.ToString();
			connection.AutoReconnect = true;
			connection.OnBufferReceived = new TcpConnection.BufferHandler(HandleBufferReceived);
			connection.OnConnected = new TcpConnection.ConnectHandler(HandleConnected);
			connection.OnClosed = new TcpConnection.ClosedHandler(HandleClosed);
			connection.Connect(host, port, true);
		}

		private void HandleBufferReceived(ref byte[] data, int length)
		{
			if (length > 0)
			{
				receiveBuffer.Write(data, 0, length);
			}
		}

		private void HandleConnected()
		{
			// Drops bytes left over from an earlier connection, so a new session starts empty.
			receiveBuffer.Clear();
		}

		private void HandleClosed()
		{
			receiveBuffer.Cancel();
		}

		public int Read(byte[] buffer, int offset, int count, int timeoutMs)
		{
			// Data still buffered after a disconnect can be read; only an empty buffer on a dead
			// link fails at once.
			if (!connection.IsConnected && receiveBuffer.Available == 0)
			{
				throw new IOException(StringTable.CachedText1610() + connection.LogPrefix + StringTable.CachedText1611());
			}
			int read = receiveBuffer.Read(buffer, offset, count, timeoutMs);
			if (read == 0 && !connection.IsConnected)
			{
				throw new IOException(StringTable.CachedText1610() + connection.LogPrefix + StringTable.CachedText1612());
			}
			return read;
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			// A dropped link gets up to the constructor's timeout to reconnect before the write
			// fails; the check after SendBytes catches a send that left the connection closed.
			if (!connection.IsConnected && !connection.WaitForConnection(connectTimeout))
			{
				throw new IOException(StringTable.CachedText1610() + connection.LogPrefix + StringTable.CachedText1611());
			}
			connection.SendBytes(ref buffer, offset, count);
			if (!connection.IsConnected)
			{
				throw new IOException(StringTable.CachedText1608() + connection.LogPrefix);
			}
		}

		public void ClearInput()
		{
			receiveBuffer.Clear();
		}

		public void Dispose()
		{
			connection.Shutdown();
			receiveBuffer.Cancel();
		}
	}
}
