/*
 * Builds Modbus-style request frames for each public operation, hands them to the subclass's
 * Transact and checks the replies. Reads follow one path: range and server-id checks, a frame from
 * FrameCodec, TransactRequired, which rejects a null reply, and a FrameCodec parser. Writes go
 * through TransactEcho, which checks the echo only when a reply comes back. All exchanges funnel
 * through TransactWithRetries, which holds a lock for the whole exchange so calls from several
 * threads never interleave on the link, and which repeats validation or mismatch failures up to
 * Retries extra times.
 */
using System;
using App.Text;
using Clients;
using Toolkit;

namespace Transport
{
	public abstract class ProtocolMaster : IDisposable
	{
		private readonly object syncRoot = new object();

		private int timeout = 1000;

		/// <summary>
		/// Extra attempts after the first; negative values count as zero.
		/// </summary>
		private int retries = 0;

		private string connectionName = StringTable.GetCachedString843();

		public int Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}

		public int Retries
		{
			get
			{
				return retries;
			}
			set
			{
				retries = value;
			}
		}

		public string ConnectionName
		{
			get
			{
				return connectionName;
			}
			set
			{
				connectionName = value;
			}
		}

		protected abstract byte[] Transact(byte serverId, byte[] request);

		public abstract void Dispose();

		public bool[] ReadCoils(byte serverId, ushort startAddress, ushort count)
		{
			// Bit reads allow up to 2000 items and register reads up to 125; ValidateRange also
			// keeps the block inside the 65536-address space.
			ValidateRange(startAddress, count, 2000);
			ValidateServerId(serverId);
			byte[] request = FrameCodec.BuildAddressValueRequest(FunctionCode.ReadCoils, startAddress, count);
			byte[] response = TransactRequired(serverId, request);
			return FrameCodec.ParseBits(request, response, count);
		}

		public bool[] ReadDiscreteInputs(byte serverId, ushort startAddress, ushort count)
		{
			ValidateRange(startAddress, count, 2000);
			ValidateServerId(serverId);
			byte[] request = FrameCodec.BuildAddressValueRequest(FunctionCode.ReadDiscreteInputs, startAddress, count);
			byte[] response = TransactRequired(serverId, request);
			return FrameCodec.ParseBits(request, response, count);
		}

		public ushort[] ReadHoldingRegisters(byte serverId, ushort startAddress, ushort count)
		{
			ValidateRange(startAddress, count, 125);
			ValidateServerId(serverId);
			byte[] request = FrameCodec.BuildAddressValueRequest(FunctionCode.ReadHoldingRegisters, startAddress, count);
			byte[] response = TransactRequired(serverId, request);
			return FrameCodec.ParseRegisters(request, response, count);
		}

		public ushort[] ReadInputRegisters(byte serverId, ushort startAddress, ushort count)
		{
			ValidateRange(startAddress, count, 125);
			ValidateServerId(serverId);
			byte[] request = FrameCodec.BuildAddressValueRequest(FunctionCode.ReadInputRegisters, startAddress, count);
			byte[] response = TransactRequired(serverId, request);
			return FrameCodec.ParseRegisters(request, response, count);
		}

		public void WriteSingleCoil(byte serverId, ushort address, bool value)
		{
			// An on coil is sent as 0xFF00 (65280) and off as 0. Single writes skip
			// ValidateServerId, so id 0 is passed to Transact without a check.
			byte[] request = FrameCodec.BuildAddressValueFrame(FunctionCode.WriteSingleCoil, address, value ? ((ushort)65280) : ((ushort)0));
			TransactEcho(serverId, request);
		}

		public void WriteSingleRegister(byte serverId, ushort address, ushort value)
		{
			byte[] request = FrameCodec.BuildAddressValueFrame(FunctionCode.WriteSingleRegister, address, value);
			TransactEcho(serverId, request);
		}

		public void WriteMultipleCoils(byte serverId, ushort startAddress, bool[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException(StringTable.GetCachedString816());
			}
			// Write caps are 1968 coils here and 123 registers in WriteMultipleRegisters.
			ValidateRange(startAddress, values.Length, 1968);
			TransactEcho(serverId, FrameCodec.BuildWriteCoilsRequest(startAddress, values));
		}

		public void WriteMultipleRegisters(byte serverId, ushort startAddress, ushort[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException(StringTable.GetCachedString816());
			}
			ValidateRange(startAddress, values.Length, 123);
			TransactEcho(serverId, FrameCodec.BuildWriteRegistersRequest(startAddress, values));
		}

		public void MaskWriteRegister(byte serverId, ushort address, ushort andMask, ushort orMask)
		{
			// Function 22, then address, AND mask and OR mask as 16-bit values at offsets 1, 3 and
			// 5; a reply must match the request byte for byte.
			byte[] request = new byte[7] { 22, 0, 0, 0, 0, 0, 0 };
			FrameCodec.WriteUInt16(request, 1, address);
			FrameCodec.WriteUInt16(request, 3, andMask);
			FrameCodec.WriteUInt16(request, 5, orMask);
			byte[] response = TransactWithRetries(serverId, request);
			if (response != null)
			{
				FrameCodec.ValidateHeader(request, response);
				if (!FrameCodec.ArraysEqual(request, response))
				{
					throw new MismatchException(StringTable.GetCachedString817());
				}
			}
		}

		public ushort[] ReadWriteMultipleRegisters(byte serverId, ushort readAddress, ushort readCount, ushort writeAddress, ushort[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException(StringTable.GetCachedString816());
			}
			ValidateRange(readAddress, readCount, 125);
			ValidateRange(writeAddress, values.Length, 121);
			ValidateServerId(serverId);
			// Function 23, read address, read count, write address, write count, then a byte count
			// and the values from offset 10. Two values give a 14-byte frame with byte 9 set to 4.
			byte[] request = new byte[10 + values.Length * 2];
			request[0] = 23;
			FrameCodec.WriteUInt16(request, 1, readAddress);
			FrameCodec.WriteUInt16(request, 3, readCount);
			FrameCodec.WriteUInt16(request, 5, writeAddress);
			FrameCodec.WriteUInt16(request, 7, (ushort)values.Length);
			request[9] = (byte)(values.Length * 2);
			for (int i = 0; i < values.Length; i++)
			{
				FrameCodec.WriteUInt16(request, 10 + i * 2, values[i]);
			}
			byte[] response = TransactRequired(serverId, request);
			return FrameCodec.ParseRegisters(request, response, readCount);
		}

		public ushort[] RunDiagnostics(byte serverId, ConfigOption option, ushort[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(StringTable.GetCachedString818());
			}
			if (data.Length < 1 || data.Length > 125)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetCachedString818(), StringTable.GetCachedString819());
			}
			ValidateServerId(serverId);
			// Function 8, the option as a 16-bit subfunction, then each data word.
			byte[] request = new byte[3 + data.Length * 2];
			request[0] = 8;
			FrameCodec.WriteUInt16(request, 1, (ushort)option);
			for (int i = 0; i < data.Length; i++)
			{
				FrameCodec.WriteUInt16(request, 3 + i * 2, data[i]);
			}
			byte[] response = TransactRequired(serverId, request);
			FrameCodec.ValidateHeader(request, response);
			// A valid reply is at least 5 bytes, holds whole 16-bit words after its 3-byte header
			// and repeats the subfunction; a 7-byte reply yields two words.
			if (response.Length < 5 || (response.Length - 3) % 2 != 0 || FrameCodec.ReadUInt16(response, 1) != (ushort)option)
			{
				throw new MismatchException(StringTable.GetCachedString820());
			}
			// ReturnQueryData must echo the request exactly.
			if (option == ConfigOption.ReturnQueryData && !FrameCodec.ArraysEqual(request, response))
			{
				throw new MismatchException(StringTable.GetCachedString821());
			}
			ushort[] result = new ushort[(response.Length - 3) / 2];
			for (int j = 0; j < result.Length; j++)
			{
				result[j] = FrameCodec.ReadUInt16(response, 3 + j * 2);
			}
			return result;
		}

		public ushort ReadDiagnosticValue(byte serverId, ConfigOption option)
		{
			// A single zero word is sent as the data field, and a reply holding any number of
			// words other than one fails.
			ushort[] values = RunDiagnostics(serverId, option, new ushort[1]);
			if (values.Length != 1)
			{
				throw new MismatchException(StringTable.GetCachedString822() + values.Length.ToString() + StringTable.GetCachedString823());
			}
			return values[0];
		}

		public void ClearCounters(byte serverId)
		{
			RunDiagnostics(serverId, ConfigOption.ClearCounters, new ushort[1]);
		}

		public UshortPair ReportServerId(byte serverId)
		{
			ValidateServerId(serverId);
			byte[] request = new byte[1] { 11 };
			byte[] response = TransactRequired(serverId, request);
			FrameCodec.ValidateHeader(request, response);
			// Function 11 replies must be exactly 5 bytes: the function byte and two 16-bit
			// values, returned in that order.
			if (response.Length != 5)
			{
				throw new MismatchException(StringTable.GetCachedString824() + response.Length.ToString() + StringTable.GetCachedString814());
			}
			return new UshortPair(FrameCodec.ReadUInt16(response, 1), FrameCodec.ReadUInt16(response, 3));
		}

		public DeviceInfo ReadDeviceIdentification(byte serverId, ConnectionMode mode = ConnectionMode.Basic)
		{
			ValidateServerId(serverId);
			DeviceInfo deviceInfo = new DeviceInfo();
			byte objectId = 0;
			// Pages are read until the more-follows byte at offset 4 is not 0xFF, and each page's
			// next-object id at offset 5 starts the next request. The method fails with a mismatch
			// if that id does not advance after the first page, or if 256 pages pass without
			// finishing.
			for (int i = 0; i < 256; i++)
			{
				byte[] response = ReadDeviceIdentificationPage(serverId, (byte)mode, objectId, deviceInfo);
				if (response[4] != byte.MaxValue)
				{
					return deviceInfo;
				}
				if (response[5] <= objectId && i > 0)
				{
					break;
				}
				objectId = response[5];
			}
			throw new MismatchException(StringTable.GetCachedString825());
		}

		public string ReadDeviceObject(byte serverId, byte objectId)
		{
			ValidateServerId(serverId);
			DeviceInfo deviceInfo = new DeviceInfo();
			ReadDeviceIdentificationPage(serverId, 4, objectId, deviceInfo);
			if (!deviceInfo.ContainsObject(objectId))
			{
				throw new MismatchException(StringTable.GetCachedString826() + objectId.ToString() + StringTable.GetCachedString827());
			}
			return deviceInfo[objectId];
		}

		private byte[] ReadDeviceIdentificationPage(byte serverId, byte readCode, byte objectId, DeviceInfo deviceInfo)
		{
			// Function 43 with subcode 14, the read code and the starting object id;
			// ReadDeviceObject passes read code 4 to fetch one object.
			byte[] request = new byte[4] { 43, 14, readCode, objectId };
			byte[] response = TransactRequired(serverId, request);
			FrameCodec.ValidateHeader(request, response);
			if (response.Length < 7 || response[1] != 14 || response[2] != readCode)
			{
				throw new MismatchException(StringTable.GetCachedString828());
			}
			deviceInfo.ConformityLevel = response[3];
			// Objects begin at offset 7, each as an id, a length and that many ASCII bytes; an
			// object with id 0 and length 3 moves position from 7 to 12. Both bounds checks stop a
			// length byte from reading past the end of the reply.
			int position = 7;
			for (int i = 0; i < response[6]; i++)
			{
				if (position + 2 > response.Length || position + 2 + response[position + 1] > response.Length)
				{
					throw new MismatchException(StringTable.GetCachedString826() + i.ToString() + StringTable.GetCachedString829());
				}
				deviceInfo.StoreObject(response[position], System.Text.Encoding.ASCII.GetString(response, position + 2, response[position + 1]));
				position += 2 + response[position + 1];
			}
			return response;
		}

		private void TransactEcho(byte serverId, byte[] request)
		{
			byte[] response = TransactWithRetries(serverId, request);
			if (response != null)
			{
				FrameCodec.ValidateEchoResponse(request, response);
			}
		}

		private byte[] TransactRequired(byte serverId, byte[] request)
		{
			byte[] response = TransactWithRetries(serverId, request);
			if (response == null)
			{
				throw new MismatchException(StringTable.GetCachedString830());
			}
			return response;
		}

		private byte[] TransactWithRetries(byte serverId, byte[] request)
		{
			lock (syncRoot)
			{
				// With Retries 2 there are 3 attempts: the first two validation or mismatch
				// failures are logged and retried, and the third propagates. Any other exception
				// propagates at once.
				int attempts = Math.Max(0, Retries) + 1;
				int attempt = 1;
				while (true)
				{
					try
					{
						return Transact(serverId, request);
					}
					catch (Exception ex) when ((ex is ValidationException || ex is MismatchException) && attempt < attempts)
					{
						Logger.LogMessage(ConnectionName + StringTable.GetCachedString831() + attempt.ToString() + StringTable.GetString564() + attempts.ToString() + StringTable.GetCachedString832() + serverId.ToString() + StringTable.GetCachedString833() + request[0].ToString() + StringTable.GetCachedString834() + ex.Message);
					}
					attempt++;
				}
			}
		}

		private static void ValidateServerId(byte serverId)
		{
			if (serverId == 0)
			{
				throw new ArgumentException(StringTable.GetCachedString835());
			}
		}

		private static void ValidateRange(ushort startAddress, int count, int maxCount)
		{
			if (count < 1 || count > maxCount)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetCachedString836(), StringTable.GetCachedString837() + count.ToString() + StringTable.GetCachedString838() + maxCount.ToString());
			}
			// startAddress is promoted to int, so the sum cannot wrap: start 65535 with count 1
			// gives 65536 and passes, while start 65500 with count 40 gives 65540 and throws.
			if (startAddress + count > 65536)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetCachedString839(), StringTable.GetCachedString840() + startAddress.ToString() + StringTable.GetCachedString841() + count.ToString() + StringTable.GetCachedString842());
			}
		}
	}
}
