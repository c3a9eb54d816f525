/*
 * Keeps one outgoing IPv4 TCP client connection and sends its events to callback fields. Connect
 * starts an optional one-second tick thread and then OpenSocket. Connect, receive and close events
 * all go through ConnectCallback, ReceiveCallback and CloseWithReason, which share the
 * IsConnected, IsConnecting, started and tickRunning flags. Received data goes to buffer handlers,
 * then byte handlers, then line handlers, in that order. The tick thread reopens the socket when
 * AutoReconnect is set, and closes it after too many ticks without a receive.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using App.Text;
using Toolkit;

namespace Transport
{
	public class TcpConnection
	{
		/// <summary>
		/// Per-connection key/value store, read and written only under propertiesLock; keys stay
		/// sorted by the SortedList.
		/// </summary>
		private readonly SortedList<string, string> properties = new SortedList<string, string>();

		private readonly object propertiesLock = new object();

		/// <summary>
		/// Exposed only through PendingBytes, which hands out this same list with no lock.
		/// </summary>
		private readonly List<byte> pendingBytes = new List<byte>();

		public const int ReceiveBufferSize = 65536;

		public const int SendBufferSize = 65536;

		/// <summary>
		/// Reused for every receive and passed by ref to buffer handlers, so its contents are only
		/// valid up to the received count and only until the next BeginReceive refills it.
		/// </summary>
		public byte[] ReceiveBuffer = new byte[65536];

		/// <summary>
		/// Holds the partial line across receives, so a line split over two reads is joined;
		/// touched only under lineLock and cleared on connect and close.
		/// </summary>
		public StringBuilder LineBuffer = new StringBuilder();

		private readonly object lineLock = new object();

		public TcpConnection.ByteHandler OnByteReceived = null;

		public TcpConnection.BufferHandler OnBufferReceived = null;

		public TcpConnection.ConnectHandler OnConnected = null;

		public TcpConnection.ClosedHandler OnClosed = null;

		public TcpConnection.LineHandler OnLineReceived = null;

		public TcpConnection.TickHandler OnTick = null;

		public TcpConnection.ByteSenderHandler OnByteSender = null;

		public TcpConnection.BufferSenderHandler OnBufferSender = null;

		public TcpConnection.ConnectSenderHandler OnConnectedSender = null;

		public TcpConnection.ClosedSenderHandler OnClosedSender = null;

		public TcpConnection.LineSenderHandler OnLineSender = null;

		public TcpConnection.TickSenderHandler OnTickSender = null;

		/// <summary>
		/// Flags marked volatile are written by socket callback threads and read by the tick thread
		/// and callers.
		/// </summary>
		public volatile bool AutoReconnect;

		public volatile bool NoDelay;

		/// <summary>
		/// Used by TickLoop as the number of idle ticks allowed while connected before the
		/// connection is closed; any value above zero also makes Connect start the tick thread.
		/// </summary>
		public int MaxReconnectAttempts;

		public Encoding TextEncoding = Encoding.UTF8;

		public string RemoteAddress = StringTable.LookupString2();

		public string RemotePort = StringTable.LookupString2();

		private Thread tickThread;

		private volatile bool tickRunning;

		private volatile bool started;

		private readonly object startLock = new object();

		private readonly object sendLock = new object();

		private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);

		/// <summary>
		/// Counts tick-thread seconds since the last completed receive; set to -1 on connect and 0
		/// on each receive.
		/// </summary>
		private int idleTicks = 0;

		public int Port = 0;

		public string Host = StringTable.LookupString2();

		public Socket Socket;

		public volatile bool IsConnected;

		public volatile bool IsConnecting = false;

		public string LogPrefix = StringTable.LookupString279();

		public object Tag;

		/// <summary>
		/// A missing key returns the StringTable default string instead of throwing.
		/// </summary>
		public string GetProperty(string key)
		{
			lock (propertiesLock)
			{
				if (properties.ContainsKey(key))
				{
					return properties[key];
				}
				return StringTable.LookupString2();
			}
		}

		/// <summary>
		/// Adds the key or overwrites its value, so each key appears only once.
		/// </summary>
		public void SetProperty(string key, string value)
		{
			lock (propertiesLock)
			{
				if (properties.ContainsKey(key))
				{
					properties[key] = value;
				}
				else
				{
					properties.Add(key, value);
				}
			}
		}

		public List<byte> PendingBytes()
		{
			return pendingBytes;
		}

		/// <summary>
		/// The started flag, checked and set under startLock, makes a second Connect a logged no-op
		/// until Shutdown or a failed connect clears it.
		/// </summary>
		public void Connect(string host, int port, bool noDelay = false)
		{
			lock (startLock)
			{
				if (started)
				{
					Logger.LogMessageWithColor(StringTable.LookupString231() + LogPrefix + StringTable.LookupString232(), 200, 200, 0);
					return;
				}
				started = true;
				Host = host;
				Port = port;
				NoDelay = noDelay;
			}
			try
			{
				Logger.LogMessageWithColor(StringTable.LookupString233() + LogPrefix + StringTable.LookupString234() + Host + StringTable.LookupString235() + Port, 200, 200, 0);
				if (AutoReconnect || MaxReconnectAttempts > 0)
				{
					Logger.LogMessageWithColor(StringTable.LookupString233() + LogPrefix + StringTable.LookupString236() + AutoReconnect + StringTable.LookupString237() + MaxReconnectAttempts + StringTable.LookupString209(), 200, 200, 0);
					// An earlier tick thread gets up to 1.5 seconds to exit before it is replaced;
					// joining is skipped when Connect runs on that thread, which would otherwise
					// wait on itself.
					Thread thread = tickThread;
					if (thread != null && thread.IsAlive && thread != Thread.CurrentThread)
					{
						try
						{
							thread.Join(1500);
						}
						catch
						{
						}
					}
					// The event must be reset before the new loop starts, or a Set left over from
					// an earlier stop would end the loop at its first wait.
					stopEvent.Reset();
					tickRunning = true;
					tickThread = new Thread(TickLoop);
					tickThread.IsBackground = true;
					tickThread.Name = StringTable.LookupString238();
					tickThread.Start();
				}
				else
				{
					Logger.LogMessageWithColor(StringTable.LookupString233() + LogPrefix + StringTable.LookupString239(), 200, 200, 0);
				}
				// Runs whether or not a tick thread was started; without one there is no automatic
				// retry.
				OpenSocket(Host, Port, NoDelay);
			}
			catch (Exception ex)
			{
				Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString241(), ex);
			}
		}

		private void TickLoop()
		{
			try
			{
				while (tickRunning)
				{
					// WaitOne gives a one-second period and lets Shutdown or a stop wake the loop
					// at once instead of waiting out the second.
					if (stopEvent.WaitOne(1000) || !tickRunning)
					{
						break;
					}
					try
					{
						// IsConnecting prevents a second attempt while a BeginConnect is still
						// pending.
						if (AutoReconnect && !IsConnected && !IsConnecting)
						{
							Logger.LogMessage(StringTable.LookupString233() + LogPrefix + StringTable.LookupString242());
							OpenSocket(Host, Port, NoDelay);
						}
						// Example with MaxReconnectAttempts = 5: connect sets idleTicks to -1, and
						// seven ticks with no receive bring it to 6, which is above 5 and closes
						// the link. After a receive resets it to 0, six quiet ticks are enough.
						if (IsConnected && MaxReconnectAttempts > 0)
						{
							idleTicks++;
							if (idleTicks > MaxReconnectAttempts)
							{
								Logger.LogMessageWithColor(StringTable.LookupString233() + LogPrefix + StringTable.LookupString243() + MaxReconnectAttempts + StringTable.LookupString244(), 200, 200, 0);
								CloseWithReason(StringTable.LookupString245());
							}
						}
					}
					catch (Exception ex)
					{
						Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString246(), ex);
					}
					// Handler fields are copied to locals so a handler cleared on another thread
					// between the check and the call cannot cause a null call; each handler's
					// exceptions are logged and the loop continues.
					TcpConnection.TickHandler tickHandler = OnTick;
					if (tickHandler != null)
					{
						try
						{
							tickHandler();
						}
						catch (Exception ex2)
						{
							Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString247(), ex2);
						}
					}
					TcpConnection.TickSenderHandler tickSenderHandler = OnTickSender;
					if (tickSenderHandler != null)
					{
						try
						{
							tickSenderHandler(this);
						}
						catch (Exception ex3)
						{
							Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString248(), ex3);
						}
					}
				}
				Logger.LogMessageWithColor(StringTable.LookupString233() + LogPrefix + StringTable.LookupString249(), 200, 200, 0);
			}
			catch (Exception ex4)
			{
				Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString250(), ex4);
			}
		}

		/// <summary>
		/// Order matters: closing first raises Closed while the connection is still marked started.
		/// The loop is then stopped and joined for up to 3 seconds, and started is cleared last so
		/// Connect can be called again.
		/// </summary>
		public void Shutdown()
		{
			CloseWithReason(StringTable.LookupString251());
			tickRunning = false;
			stopEvent.Set();
			Thread thread = tickThread;
			if (thread != null && thread.IsAlive)
			{
				try
				{
					thread.Join(3000);
				}
				catch
				{
				}
			}
			tickThread = null;
			lock (startLock)
			{
				started = false;
			}
		}

		/// <summary>
		/// Also used by the tick loop for each retry. Any previous socket is closed and replaced,
		/// and the flags are set before BeginConnect so the tick loop will not start a parallel
		/// attempt.
		/// </summary>
		public void OpenSocket(string host, int port, bool noDelay = false)
		{
			try
			{
				NoDelay = noDelay;
				Host = host;
				Port = port;
				CloseSocket();
				IsConnected = false;
				IsConnecting = true;
				// InterNetwork limits the connection to IPv4.
				Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				Socket.NoDelay = NoDelay;
				Socket.ReceiveBufferSize = 65536;
				Socket.SendBufferSize = 65536;
				Socket.BeginConnect(host, port, ConnectCallback, this);
			}
			catch (Exception ex)
			{
				// A synchronous failure is handled like an asynchronous one: the tick loop stops
				// unless AutoReconnect is set, and Closed is raised.
				IsConnecting = false;
				Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString252(), ex);
				StopAfterFailedConnect();
				RaiseClosed();
			}
		}

		private void ConnectCallback(IAsyncResult result)
		{
			// AsyncState is the connection passed to BeginConnect, so all state here is read
			// through it.
			TcpConnection connection = (TcpConnection)result.AsyncState;
			try
			{
				connection.Socket.EndConnect(result);
				connection.Socket.NoDelay = connection.NoDelay;
				// Linger with a one-second timeout lets Close spend up to a second sending queued
				// data before the socket is dropped.
				connection.Socket.LingerState = new LingerOption(true, 1);
				lock (connection.lineLock)
				{
					// Drops any partial line left from an earlier session so it cannot prefix the
					// first new line.
					connection.LineBuffer.Length = 0;
				}
				connection.IsConnected = true;
				connection.IsConnecting = false;
				try
				{
					// If the endpoint cannot be read, RemoteAddress and RemotePort keep their
					// previous values.
					IPEndPoint iPEndPoint = (IPEndPoint)connection.Socket.RemoteEndPoint;
					connection.RemoteAddress = iPEndPoint.Address.ToString();
					connection.RemotePort = iPEndPoint.Port.ToString();
				}
				catch
				{
				}
				// Receiving starts before the connect handlers run, so data callbacks can fire on
				// another thread while they are still running.
				connection.Socket.BeginReceive(connection.ReceiveBuffer, 0, 65536, SocketFlags.None, ReceiveCallback, connection);
				Logger.LogMessageWithColor(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString253() + connection.Host + StringTable.LookupString183() + connection.Port, 200, 200, 0);
				TcpConnection.ConnectHandler connectHandler = connection.OnConnected;
				if (connectHandler != null)
				{
					try
					{
						connectHandler();
					}
					catch (Exception ex)
					{
						Logger.LogExceptionDetails(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString254(), ex);
					}
				}
				TcpConnection.ConnectSenderHandler connectSenderHandler = connection.OnConnectedSender;
				if (connectSenderHandler != null)
				{
					try
					{
						connectSenderHandler(connection);
					}
					catch (Exception ex2)
					{
						Logger.LogExceptionDetails(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString255(), ex2);
					}
				}
				// -1 gives the first tick after connect one extra tick of grace before the idle
				// count starts.
				connection.idleTicks = -1;
			}
			catch (SocketException ex3)
			{
				connection.IsConnected = false;
				connection.IsConnecting = false;
				int socketErrorCode = (int)ex3.SocketErrorCode;
				if (ex3.SocketErrorCode == SocketError.ConnectionRefused)
				{
					Logger.LogMessageWithColor(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString256(), 200, 200, 0);
				}
				else
				{
					Logger.LogExceptionDetails(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString257() + socketErrorCode + StringTable.LookupString212() + ex3.NativeErrorCode, ex3);
				}
				connection.StopAfterFailedConnect();
				connection.RaiseClosed();
			}
			catch (ObjectDisposedException)
			{
				connection.IsConnected = false;
				connection.IsConnecting = false;
				Logger.LogDebugWithColor(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString258(), 200, 200, 0);
				connection.StopAfterFailedConnect();
				connection.RaiseClosed();
			}
			catch (Exception ex5)
			{
				connection.IsConnected = false;
				connection.IsConnecting = false;
				Logger.LogExceptionDetails(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString259(), ex5);
				connection.StopAfterFailedConnect();
				connection.RaiseClosed();
			}
		}

		/// <summary>
		/// With AutoReconnect the tick loop is left running so it retries next second; otherwise
		/// the loop is stopped and started is cleared so Connect may be called again.
		/// </summary>
		private void StopAfterFailedConnect()
		{
			if (AutoReconnect)
			{
				return;
			}
			tickRunning = false;
			lock (startLock)
			{
				started = false;
			}
			stopEvent.Set();
		}

		/// <summary>
		/// Polls every 10 ms, with timeout in milliseconds. Example: 25 sleeps three times (25, 15,
		/// 5, then -5), about 30 ms; zero or less returns the current state at once.
		/// </summary>
		public bool WaitForConnection(int timeout)
		{
			while (timeout > 0 && !IsConnected)
			{
				timeout -= 10;
				Thread.Sleep(10);
			}
			return IsConnected;
		}

		/// <summary>
		/// Only closes the socket; a new socket is opened only by the tick loop, which needs
		/// AutoReconnect and a started connection.
		/// </summary>
		public void Reconnect()
		{
			CloseWithReason(StringTable.LookupString2());
		}

		public void CloseWithReason(string reason)
		{
			try
			{
				bool wasConnected = IsConnected;
				Logger.LogMessage(StringTable.LookupString233() + LogPrefix + StringTable.LookupString260() + reason);
				IsConnected = false;
				IsConnecting = false;
				// The tick loop keeps running only when AutoReconnect is set and Connect has
				// started it; otherwise the loop is woken to exit and started is cleared.
				tickRunning = AutoReconnect && started;
				if (!tickRunning)
				{
					lock (startLock)
					{
						started = false;
					}
					stopEvent.Set();
				}
				CloseSocket();
				lock (lineLock)
				{
					LineBuffer.Length = 0;
				}
				// Closed is raised when a live connection ended or when a non-empty reason is
				// given, so closing an idle connection with an empty reason raises nothing.
				if (wasConnected || !string.IsNullOrEmpty(reason))
				{
					RaiseClosed();
				}
				Logger.LogMessageWithColor(StringTable.LookupString233() + LogPrefix + StringTable.LookupString260() + Host + StringTable.LookupString183() + Port, 200, 200, 0);
			}
			catch (Exception ex)
			{
				IsConnected = false;
				IsConnecting = false;
				Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString197(), ex);
			}
		}

		/// <summary>
		/// Shutdown is tried only on a connected socket, and Close always runs. Errors are
		/// swallowed and the Socket field is kept, so pending callbacks on it fail with
		/// ObjectDisposedException, which those callbacks handle.
		/// </summary>
		private void CloseSocket()
		{
			Socket any = Socket;
			if (any == null)
			{
				return;
			}
			try
			{
				if (any.Connected)
				{
					try
					{
						any.Shutdown(SocketShutdown.Both);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
			try
			{
				any.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Both close handlers are invoked in turn; an exception in the first is logged and does
		/// not stop the second.
		/// </summary>
		private void RaiseClosed()
		{
			TcpConnection.ClosedHandler closedHandler = OnClosed;
			if (closedHandler != null)
			{
				try
				{
					closedHandler();
				}
				catch (Exception ex)
				{
					Logger.LogExceptionDetails(StringTable.LookupString233() + LogPrefix + StringTable.LookupString261(), ex);
				}
			}
			TcpConnection.ClosedSenderHandler closedSenderHandler = OnClosedSender;
			if (closedSenderHandler != null)
			{
				try
				{
					closedSenderHandler(this);
				}
				catch (Exception ex2)
				{
					Logger.LogExceptionDetails(StringTable.LookupString233() + LogPrefix + StringTable.LookupString262(), ex2);
				}
			}
		}

		private void ReceiveCallback(IAsyncResult result)
		{
			// Reset before any check, so every completed receive counts as activity for the idle
			// limit, even one that returns zero bytes or fails.
			idleTicks = 0;
			if (result.AsyncState == null)
			{
				return;
			}
			TcpConnection connection = (TcpConnection)result.AsyncState;
			if (connection.Socket == null)
			{
				return;
			}
			try
			{
				int received;
				try
				{
					received = connection.Socket.EndReceive(result);
				}
				catch (ObjectDisposedException)
				{
					Logger.LogDebugWithColor(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString199(), 200, 200, 0);
					return;
				}
				// Data arriving after the connection was marked closed is thrown away and no new
				// receive is issued, which ends the receive chain.
				if (!connection.IsConnected)
				{
					lock (connection.lineLock)
					{
						connection.LineBuffer.Length = 0;
					}
					return;
				}
				TcpConnection.BufferHandler bufferHandler = connection.OnBufferReceived;
				if (bufferHandler != null)
				{
					try
					{
						// Passed by ref, so a handler may replace the array; the byte loop and the
						// next BeginReceive then use whatever array the field holds. Buffer
						// handlers are also called with a count of zero.
						bufferHandler(ref connection.ReceiveBuffer, received);
					}
					catch (Exception ex2)
					{
						Logger.LogExceptionDetails(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString263(), ex2);
					}
				}
				TcpConnection.BufferSenderHandler bufferSenderHandler = connection.OnBufferSender;
				if (bufferSenderHandler != null)
				{
					try
					{
						bufferSenderHandler(connection, ref connection.ReceiveBuffer, received);
					}
					catch (Exception ex3)
					{
						Logger.LogExceptionDetails(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString264(), ex3);
					}
				}
				if (received > 0)
				{
					TcpConnection.ByteHandler byteHandler = connection.OnByteReceived;
					TcpConnection.ByteSenderHandler byteSenderHandler = connection.OnByteSender;
					TcpConnection.LineHandler lineHandler = connection.OnLineReceived;
					TcpConnection.LineSenderHandler lineSenderHandler = connection.OnLineSender;
					// Handlers and the log switch are read once per buffer, so a handler added in
					// the middle of a buffer takes effect from the next receive.
					bool hasByteHandlers = byteHandler != null || byteSenderHandler != null;
					bool hasLineHandlers = lineHandler != null || lineSenderHandler != null;
					bool logEnabled = Logger.ErrorEnabled;
					if (hasByteHandlers || hasLineHandlers)
					{
						for (int i = 0; i < received; i++)
						{
							byte b = connection.ReceiveBuffer[i];
							if (byteHandler != null)
							{
								try
								{
									byteHandler(b);
								}
								catch (Exception ex4)
								{
									Logger.LogExceptionDetails(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString265(), ex4);
								}
							}
							if (byteSenderHandler != null)
							{
								try
								{
									byteSenderHandler(connection, b);
								}
								catch (Exception ex5)
								{
									Logger.LogExceptionDetails(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString266(), ex5);
								}
							}
							if (!hasLineHandlers)
							{
								continue;
							}
							// Control bytes other than LF are dropped, so "AB\r\n" yields the line
							// "AB". Each remaining byte is kept, and the finished line is decoded
							// with TextEncoding.
							if (b < 32)
							{
								if (b != 10)
								{
									// Each LF ends a line; the line buffer is read and cleared
									// under one lock so a concurrent close cannot clear it between
									// the two steps.
									continue;
								}
								string text;
								lock (connection.lineLock)
								{
									text = TcpServer.DecodeLine(connection.LineBuffer.ToString(), connection.TextEncoding);
									connection.LineBuffer.Length = 0;
								}
								if (lineHandler != null)
								{
									try
									{
										lineHandler(text);
									}
									catch (Exception ex6)
									{
										Logger.LogExceptionDetails(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString267(), ex6);
									}
								}
								if (lineSenderHandler != null)
								{
									try
									{
										lineSenderHandler(connection, text);
									}
									catch (Exception ex7)
									{
										Logger.LogExceptionDetails(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString268(), ex7);
									}
								}
								if (logEnabled)
								{
									Logger.LogErrorWithColor(StringTable.LookupString233() + connection.LogPrefix + StringTable.LookupString269() + text, 200, 200, 0);
								}
							}
							else
							{
								lock (connection.lineLock)
								{
									// Each byte becomes one char here, so multi-byte characters
									// stay split until decoding.
									connection.LineBuffer.Append((char)b);
								}
							}
						}
					}
					try
					{
						// NoDelay is applied again before every receive, so a value changed
						// through the field alone still reaches the socket.
						connection.Socket.NoDelay = connection.NoDelay;
						connection.Socket.BeginReceive(connection.ReceiveBuffer, 0, 65536, SocketFlags.None, ReceiveCallback, connection);
						return;
					}
					catch (ObjectDisposedException)
					{
						return;
					}
				}
				// Reached when zero bytes were read, which means the peer closed its side.
				if (connection.IsConnected)
				{
					connection.CloseWithReason(StringTable.LookupString270());
				}
			}
			catch (SocketException ex9)
			{
				SocketError socketError = ex9.SocketErrorCode;
				int errorCode = (int)socketError;
				// Resets, aborts and interrupts are logged as plain messages; other socket errors
				// are logged with full details and both error codes.
				if (socketError == SocketError.ConnectionReset || socketError == SocketError.ConnectionAborted)
				{
					Logger.LogMessage(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString208() + socketError + StringTable.LookupString209());
				}
				else if (socketError == SocketError.OperationAborted)
				{
					Logger.LogMessage(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString210());
				}
				else if (socketError == SocketError.Interrupted)
				{
					Logger.LogMessage(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString271());
				}
				else
				{
					Logger.LogExceptionDetails(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString211() + errorCode + StringTable.LookupString212() + ex9.NativeErrorCode, ex9);
				}
				if (connection.IsConnected)
				{
					connection.CloseWithReason(StringTable.LookupString272() + errorCode + StringTable.LookupString273());
				}
			}
			catch (Exception ex10)
			{
				Logger.LogExceptionDetails(StringTable.LookupString240() + connection.LogPrefix + StringTable.LookupString214(), ex10);
				if (connection.IsConnected)
				{
					connection.CloseWithReason(StringTable.LookupString274());
				}
			}
		}

		/// <summary>
		/// Stores the value for later retries and applies it to the current socket; if setting it
		/// fails while connected, the connection is closed.
		/// </summary>
		public void SetNoDelay(bool noDelay)
		{
			try
			{
				NoDelay = noDelay;
				Socket any = Socket;
				if (any != null)
				{
					any.NoDelay = NoDelay;
				}
			}
			catch (Exception ex)
			{
				Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString275(), ex);
				if (IsConnected)
				{
					CloseWithReason(StringTable.LookupString276());
				}
			}
		}

		/// <summary>
		/// All sends are synchronous and share sendLock, so concurrent senders cannot interleave
		/// their bytes. Sending while disconnected returns silently, and a failed send closes the
		/// connection. The buffer is taken by ref but never reassigned.
		/// </summary>
		public void SendBytes(ref byte[] buffer, int offset, int count)
		{
			if (!IsConnected)
			{
				return;
			}
			Socket any = Socket;
			if (any == null)
			{
				return;
			}
			try
			{
				lock (sendLock)
				{
					any.Send(buffer, offset, count, SocketFlags.None);
				}
			}
			catch (Exception ex)
			{
				Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString277() + count, ex);
				if (IsConnected)
				{
					CloseWithReason(StringTable.LookupString278());
				}
			}
		}

		public void SendText(string text)
		{
			if (!IsConnected || text == null)
			{
				return;
			}
			Socket any = Socket;
			if (any == null)
			{
				return;
			}
			try
			{
				// A null TextEncoding falls back to UTF-8.
				byte[] bytes = (TextEncoding ?? Encoding.UTF8).GetBytes(text);
				lock (sendLock)
				{
					any.Send(bytes);
				}
			}
			catch (Exception ex)
			{
				Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString224() + text, ex);
				if (IsConnected)
				{
					CloseWithReason(StringTable.LookupString278());
				}
			}
		}

		public void SendByte(byte value)
		{
			if (!IsConnected)
			{
				return;
			}
			Socket any = Socket;
			if (any == null)
			{
				return;
			}
			try
			{
				byte[] array = new byte[1];
				array[0] = value;
				lock (sendLock)
				{
					any.Send(array);
				}
			}
			catch (Exception ex)
			{
				Logger.LogExceptionDetails(StringTable.LookupString240() + LogPrefix + StringTable.LookupString229() + value, ex);
				if (IsConnected)
				{
					CloseWithReason(StringTable.LookupString278());
				}
			}
		}

		/// <summary>
		/// Appends the StringTable line terminator and sends through SendText, so a null text still
		/// produces a terminator-only line.
		/// </summary>
		public void SendLine(string text)
		{
			SendText(text + StringTable.LookupString37());
		}

		public delegate void ByteHandler(byte p0);

		/// <summary>
		/// The count argument is the number of valid bytes in the array and can be zero.
		/// </summary>
		public delegate void BufferHandler(ref byte[] p0, int p1);

		public delegate void ConnectHandler();

		public delegate void ClosedHandler();

		public delegate void TickHandler();

		public delegate void LineHandler(string p0);

		/// <summary>
		/// Each Sender variant matches a plain handler but also receives the connection, so one
		/// method can serve several connections.
		/// </summary>
		public delegate void ByteSenderHandler(TcpConnection p0, byte p1);

		public delegate void BufferSenderHandler(TcpConnection p0, ref byte[] p1, int p2);

		public delegate void ConnectSenderHandler(TcpConnection p0);

		public delegate void ClosedSenderHandler(TcpConnection p0);

		public delegate void TickSenderHandler(TcpConnection p0);

		public delegate void LineSenderHandler(TcpConnection p0, string p1);
	}
}
