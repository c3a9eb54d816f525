/*
 * Serves Modbus requests for one slave address over an IConnection on a background thread.
 * ThreadProc collects incoming bytes into a 256-byte frame buffer and predicts each frame's length
 * from its function code. When the frame is complete, or the line goes quiet, it checks the CRC
 * and passes the frame to ProcessRequest. ProcessRequest strips the address and CRC and lets
 * RequestProcessor build the reply against the shared DataModel and ChannelState. It then adds the
 * address and CRC and writes the reply, unless the request was a broadcast. Start and Stop set the
 * volatile mod_running flag that the loop polls.
 */
using System;
using System.Threading;
using Transport;

namespace Toolkit;

public sealed class ServerSession : IDisposable
{
	private readonly IConnection mod_port;

	private readonly DataModel mod_controller;

	private readonly bool mod_disposePort;

	private Thread? mod_thread;

	private volatile bool mod_running;

	private readonly byte mod_slaveAddress;

	private int mod_responseDelayMilliseconds;

	private int mod_readTimeoutMilliseconds;

	private bool mod_drainAfterWrite;

	private string? mod_name;

	public byte UnitId => mod_slaveAddress;
	public int ResponseDelay { get => mod_responseDelayMilliseconds; set => mod_responseDelayMilliseconds = value; }
	public int Timeout { get => mod_readTimeoutMilliseconds; set => mod_readTimeoutMilliseconds = value; }
	public bool DrainAfterWrite { get => mod_drainAfterWrite; set => mod_drainAfterWrite = value; }
	public string? Name { get => mod_name; set => mod_name = value; }

	private ChannelState mod_status;

	public ChannelState State { get => mod_status; private set => mod_status = value; }

	public long ReceivedCount => State.Counters.ServerMessageCount;

	public long SentCount => State.Counters.ServerMessageCount - State.Counters.ServerNoResponseCount;

	public ServerSession(IConnection port, DataModel controller, byte slaveAddress,
		bool disposePort = true)
	{
		// Addresses 1 to 247 are the unicast slave addresses. Address 0 is the broadcast address,
		// which ProcessRequest accepts as well as this one.
		if (slaveAddress is < 1 or > 247)
		{
			throw new ArgumentOutOfRangeException(nameof(slaveAddress), "Slave address out of range: " + slaveAddress);
		}

		mod_port = port ?? throw new ArgumentNullException(nameof(port));
		mod_controller = controller ?? throw new ArgumentNullException(nameof(controller));
		mod_disposePort = disposePort;

		mod_slaveAddress = slaveAddress;
		mod_status = new ChannelState();
		// The default read timeout is the frame-gap delay that Framing derives from
		// port.BytesAvailable, rounded up, with a floor of 20 ms.
		mod_readTimeoutMilliseconds = Math.Max(20, (int)Math.Ceiling(Framing.GetFrameGapDelay(port.BytesAvailable)));
		mod_thread = null;
		mod_running = false;
		Name = "RModbusSerialSlave" + slaveAddress;
	}

	public void Start()
	{
		if (mod_running)
		{
			return;
		}

		mod_running = true;
		mod_thread = new Thread(ThreadProc) { IsBackground = true, Name = Name };
		mod_thread.Start();
		Logger.LogMessage(Name + " START.");
	}

	public void Stop()
	{
		if (!mod_running)
		{
			return;
		}

		mod_running = false;
		// The thread gets up to 1000 ms to leave its loop, which checks mod_running each time a
		// Read call returns.
		mod_thread?.Join(1000);
		mod_thread = null;
		Logger.LogMessage(Name + " STOP.");
	}

	private void ThreadProc()
	{
		var responseBuffer = new byte[256];
		var readBuffer = new byte[256];
		var responseLength = 0;
		var overflowed = false;
		var waitingForPortOpen = false;

		while (mod_running)
		{
			int readLength;

			try
			{
				// With no frame in progress the read waits 200 ms. Mid-frame it waits Timeout, so
				// a silent gap of that length marks the end of the frame.
				readLength = mod_port.Read(readBuffer, 0, readBuffer.Length, responseLength == 0 && !overflowed ? 200 : Timeout);
				if (waitingForPortOpen)
				{
					Logger.LogMessage(Name + " COMMUNICATE RESUME.");
				}

				waitingForPortOpen = false;
			}
			catch (Exception ex)
			{
				// A read failure after Stop ends the loop. Otherwise the port is retried every
				// second, only the first failure and the recovery are logged, and any partial
				// frame is discarded.
				if (!mod_running)
				{
					break;
				}

				if (!waitingForPortOpen)
				{
					Logger.LogMessage(Name + " COMMUNICATE STOP BY : " + ex.Message);
				}

				waitingForPortOpen = true;
				Thread.Sleep(1000);
				responseLength = 0;
				overflowed = false;
				continue;
			}

			if (readLength == 0)
			{
				// A read that returns no bytes ends the frame: whatever is buffered is CRC-checked
				// and processed, unless an overflow has already invalidated it.
				if (responseLength > 0 && !overflowed)
				{
					if (Framing.VerifyCrc(responseBuffer, responseLength))
					{
						ProcessRequest(responseBuffer, responseLength);
					}
					else
					{
						mod_status.Counters.IncrementBusCommunicationErrorCount();
					}
				}

				responseLength = 0;
				overflowed = false;
				continue;
			}


			for (var i = 0; i < readLength; i++)
			{
				// After an overflow or a bad CRC, incoming bytes are ignored until the next empty
				// read clears the flag.
				if (overflowed)
				{
					break;
				}

				// More than 256 bytes without a recognised end marks the frame as overflowed.
				if (responseLength >= responseBuffer.Length)
				{
					overflowed = true;
					responseLength = 0;
					break;
				}

				responseBuffer[responseLength++] = readBuffer[i];

				var messageLength = GetExpectedMessageLength(responseBuffer, responseLength);
				// A length of 0 means the length is not yet known, or the function is not listed;
				// such frames wait for the idle gap instead of being handled as soon as their
				// length is reached.
				if (messageLength <= 0 || responseLength != messageLength)
				{
					continue;
				}

				if (Framing.VerifyCrc(responseBuffer, responseLength))
				{
					ProcessRequest(responseBuffer, responseLength);
					responseLength = 0;
					continue;
				}

				// A frame of the expected length with a bad CRC is counted as a communication
				// error, and the rest of the input is skipped until the line goes idle.
				mod_status.Counters.IncrementBusCommunicationErrorCount();
				overflowed = true;

				responseLength = 0;
			}
		}
	}

	private static int GetExpectedMessageLength(byte[] buffer, int bufferedLength)
	{
		if (bufferedLength < 2)
		{
			return 0;
		}

		switch ((FunctionCode)buffer[1])
		{
			case FunctionCode.ReadCoils:
			case FunctionCode.ReadDiscreteInputs:
			case FunctionCode.ReadHoldingRegisters:
			case FunctionCode.ReadInputRegisters:
			case FunctionCode.WriteSingleCoil:
			case FunctionCode.WriteSingleRegister:
				// Lengths include the address, the function code and the 2-byte CRC, so a read
				// request is 1 + 5 + 2 = 8 bytes.
				return 8;
			case FunctionCode.WriteMultipleCoils:
			case FunctionCode.WriteMultipleRegisters:
				// The byte count sits at index 6, after the address, function code, start address
				// and quantity. For example, 4 data bytes give 9 + 4 = 13.
				return bufferedLength >= 7 ? 9 + buffer[6] : 0;
			case FunctionCode.MaskWriteRegister:
				return 10;
			case FunctionCode.ReadWriteMultipleRegisters:
				// The byte count sits at index 10, and the 13 fixed bytes include the CRC.
				return bufferedLength >= 11 ? 13 + buffer[10] : 0;
			case FunctionCode.GetCommEventCounter:
				return 4;
			case FunctionCode.ReadDeviceIdentification:
				return 7;
			default:
				return 0;
		}
	}

	private void ProcessRequest(byte[] request, int length)
	{
		var receivedUnitId = request[0];
		mod_status.Counters.IncrementBusMessageCount();

		// Frames for other addresses are counted as bus messages but otherwise ignored.
		if (receivedUnitId != UnitId && receivedUnitId != 0)
		{
			return;
		}

		mod_status.Counters.IncrementServerMessageCount();

		var confirm =
			RequestProcessor.HandleRequest(mod_controller, mod_status, receivedUnitId, FrameCodec.SubArray(request, 1, length - 3), Name);

		// Broadcasts are executed but never answered, and each one is counted as a no-response.
		if (receivedUnitId == 0)
		{
			mod_status.Counters.IncrementServerNoResponseCount();
			return;
		}

		// The reply is the address, the PDU and two CRC bytes. AppendCrc is given the length of
		// the address plus the PDU.
		var response = new byte[confirm.Length + 3];
		response[0] = UnitId;
		Buffer.BlockCopy(confirm, 0, response, 1, confirm.Length);

		Framing.AppendCrc(response, confirm.Length + 1);

		try
		{
			if (ResponseDelay > 0)
			{
				Thread.Sleep(ResponseDelay);
			}

			mod_port.Write(response, 0, response.Length);
			if (DrainAfterWrite)
			{
				// The reply's own bytes are read back and dropped, so ThreadProc does not take
				// them as the start of a request.
				WaitEcho(response.Length);
			}
		}
		catch (Exception ex)
		{
			// A write failure is only logged, and the receive loop carries on.
			Logger.LogMessage(Name + " COMMUNICATE TRANSMIT FAILED : " + ex.Message);
		}
	}

	private void WaitEcho(int length)
	{
		var buffer = new byte[length];
		// The wait allows 100 ms plus one character time per byte, rounded up; a read that returns
		// nothing ends the wait early.
		var timeoutMilliseconds = 100 + (int)Math.Ceiling(length * Framing.GetCharacterDelay(mod_port.BytesAvailable));
		while (length > 0)
		{
			var read = mod_port.Read(buffer, 0, length, timeoutMilliseconds);
			if (read == 0)
			{
				break;
			}

			length -= read;
		}
	}

	public void Dispose()
	{
		Stop();

		// The port is disposed only when this session was given ownership of it at construction.
		if (mod_disposePort)
		{
			mod_port.Dispose();
		}
	}
}
