using System;
using System.Net.Sockets;
using System.Text;

namespace Transport
{
	/// <summary>
	/// One client of a TcpServer, kept in the server's slot retryCount. The fields are public
	/// because the server and the handlers read and pass them directly, some by ref.
	/// </summary>
	public class ConnectionSession
	{
		/// <summary>
		/// The slot index in the owning server.
		/// </summary>
		public int retryCount;

		public TcpServer handler;

		public Socket socket;

		/// <summary>
		/// Remote address and port, as text.
		/// </summary>
		public string banner;

		public string target;

		/// <summary>
		/// Local address and port, as text.
		/// </summary>
		public string query;

		public string message;

		public byte[] receiveBuffer;

		/// <summary>
		/// The line being collected by the server's line handling.
		/// </summary>
		public StringBuilder textBuffer = new StringBuilder();

		public DateTime lastActivity;

		public DateTime startedAt;

		public volatile bool isReady;

		public volatile bool isSending;

		public volatile bool isClosed;

		public object userState;

		public string protocolName;

		public string password;

		public string userName;

		public string hostName;

		public string path;

		public byte[] pendingBytes = new byte[0];

		public int pendingLength;

		public string version;

		public string remoteAddress;

		public string localAddress;

		public long bytesSent;

		/// <summary>
		/// Sends count bytes of data from offset to this client through its server.
		/// </summary>
		public void ProcessBuffer(ref byte[] data, int offset, int count)
		{
			TcpServer server = handler;
			if (server != null)
			{
				server.SendBytes(retryCount, ref data, offset, count);
			}
		}
	}
}
