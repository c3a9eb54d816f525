using System;
using System.Net;
using System.Net.Sockets;
using App.Text;
using Toolkit;


namespace Transport
{
	/// <summary>
	/// Sends single UDP datagrams and listens on one port with a chain of asynchronous receives.
	/// </summary>
	public class UdpMessenger
	{
		public delegate void BytesReceivedHandler(byte[]? data);

		public delegate void TextReceivedHandler(string? text);

		public UdpMessenger.BytesReceivedHandler? BytesReceived;

		public UdpMessenger.TextReceivedHandler? TextReceived;

		private UdpMessenger.UdpListenerState listenerState;

		private bool isListening;

		public struct UdpListenerState
		{
			public UdpClient? Client;

			public IPEndPoint? EndPoint;
		}

		/// <summary>
		///    Send a broadcast without opening a recurring listener.
		///    
		/// Dispatches one UDP datagram to the supplied address and port.
		/// </summary>
		public static void BroadcastText(string address, int port, string message)
		{
			// EnableBroadcast is needed for SendTo to accept a broadcast address such as
			// 255.255.255.255. Without it, the send throws a SocketException.
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
			{
				EnableBroadcast = true
			};
			IPAddress ipAddress = IPAddress.Parse(address);
			// ASCII encoding turns every character above 127 into '?'.
			byte[] data = System.Text.Encoding.ASCII.GetBytes(message);
			IPEndPoint endPoint = new IPEndPoint(ipAddress, port);
			socket.SendTo(data, SocketFlags.None, endPoint);
			socket.Close();
		}
		/// <summary>
		/// Send a broadcast message without opening a receiver.
		/// </summary>
		/// <param name="address">address to send broadcast packet to</param>
		/// <param name="port">communication port to send packets to</param>
		/// <param name="data">packet to send to broadcast</param>
		/// <param name="length">size of packet to send</param>
		public static void BroadcastBytes(string address, int port, byte[] data, int length)
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
			{
				EnableBroadcast = true
			};
			IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(address), port);
			// Only the first length bytes of data are sent, so length must not exceed data.Length.
			socket.SendTo(data, length, SocketFlags.None, endPoint);
			socket.Close();
		}
		/// <summary>
		/// Starts receiving incoming UDP packets.
		/// </summary>
		/// <param name="port">port number to listen on</param>
		public void StartListening(int port)
		{
			Logger.LogMessage(StringTable.GetString363() + port.ToString());
			isListening = true;
			listenerState.EndPoint = new IPEndPoint(IPAddress.Any, port);
			listenerState.Client = new UdpClient(listenerState.EndPoint);
			// The struct is boxed when passed, so the callback works on a copy holding the same
			// client and endpoint references.
			listenerState.Client.BeginReceive(OnReceive, listenerState);
		}
		/// <summary>
		/// Dispatch the handler to process UDP packets and open receiving back-end.
		/// </summary>
		/// <param name="result">used internally, do not use directly</param>
		private void OnReceive(IAsyncResult result)
		{
			// Once StopListening has run, a pending callback returns without calling EndReceive.
			if (isListening)
			{
				try
				{
					UdpMessenger.UdpListenerState state = (UdpMessenger.UdpListenerState)result.AsyncState;
					IPEndPoint? remote = state.EndPoint;
					UdpClient client = state.Client;
					// The ref argument receives the sender's endpoint. The state's listening
					// endpoint is not changed.
					byte[] data = client.EndReceive(result, ref remote);


					Logger.LogErrorTagged(StringTable.GetString364() + remote.Address?.ToString() + StringTable.LookupString183() + remote.Port.ToString() + StringTable.GetString357() + data.Length.ToString() + StringTable.GetString365());
					if (BytesReceived != null)
					{
						BytesReceived(data);
					}
					if (TextReceived != null)
					{
						string text = System.Text.Encoding.ASCII.GetString(data);
						TextReceived(text);
					}
					// The next receive is armed only after both handlers return. An exception in a
					// handler lands in the catch, which arms the next receive while still listening.
					client.BeginReceive(OnReceive, state);
				}
				catch (Exception ex)
				{
					Logger.LogExceptionDetails(StringTable.GetString366(), ex);
					if (isListening)
					{
						try
						{
							UdpMessenger.UdpListenerState retryState = (UdpMessenger.UdpListenerState)result.AsyncState;
							retryState.Client.BeginReceive(OnReceive, retryState);
						}
						catch (Exception rearmEx)
						{
							Logger.LogExceptionDetails(StringTable.GetString366(), rearmEx);
						}
					}
				}
			}
		}
		/// <summary>
		/// End Listening.
		/// </summary>
		public void StopListening()
		{
			// Cleared before Close, so the callback that closing completes skips EndReceive.
			isListening = false;
			if (listenerState.Client != null)
			{
				listenerState.Client.Close();
			}
			Logger.LogMessage(StringTable.GetString367());
		}
	}
}
