/*
 * Decodes a Modbus request PDU (a function-code byte followed by fixed fields) and checks its
 * length, quantities and address range. It then calls the DataModel and returns the response PDU.
 * HandleRequest is the entry point: ProcessPdu switches on the first byte, and hands the
 * multi-step functions to MaskWriteRegister, ReadWriteMultipleRegisters, Diagnostics and
 * ReadDeviceIdentification. HandleRequest then updates the ChannelState counters according to the
 * reply's first byte. Validation failures, and exceptions thrown during handling, become two-byte
 * exception replies built by BuildExceptionResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Transport;

namespace Toolkit;

internal static class RequestProcessor
{
	public static byte[] HandleRequest(DataModel dataModel, ChannelState state, byte unitId, byte[] pdu, string name)
	{
		var response = ProcessPdu(dataModel, state, unitId, pdu, name);
		// Bit 0x80 on the echoed function code marks an exception reply, which is counted as a bus
		// exception error. Every other reply, except the GetCommEventCounter answer, increments
		// the server NAK counter.
		if ((response[0] & 0x80) != 0)
		{
			state.Counters.IncrementBusExceptionErrorCount();
		}
		else if (response[0] != (byte)FunctionCode.GetCommEventCounter)
		{
			state.Counters.IncrementServerNakCount();
		}

		return response;
	}

	private static byte[] ProcessPdu(DataModel dataModel, ChannelState state, byte unitId, byte[] pdu, string name)
	{
		if (pdu.Length < 1)
		{
			// An empty PDU has no function code, so the exception reply uses 0 and becomes the
			// bytes 0x80 and IllegalFunction.
			return BuildExceptionResponse(0, ExceptionCode.IllegalFunction);
		}

		var functionCode = pdu[0];
		try
		{
			switch ((FunctionCode)functionCode)
			{
				case FunctionCode.ReadCoils:
				case FunctionCode.ReadDiscreteInputs:
				{
					// A bit-read request is exactly 5 bytes: the function code, a 2-byte start
					// address and a 2-byte quantity.
					if (pdu.Length != 5)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					var address = FrameCodec.ReadUInt16(pdu, 1);
					var count = FrameCodec.ReadUInt16(pdu, 3);
					// At the 2000-bit limit the packed data takes (2000+7)/8 = 250 bytes, which
					// fits the one-byte count at response[1].
					if (count is < 1 or > 2000)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					// The sum is an int, so address 65535 with count 2 gives 65537 and is rejected
					// here. A smaller range can still be refused by the data model if it exceeds
					// that model's own table size.
					if (address + count > 65536)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataAddress);
					}

					var values = new bool[count];
					var result = functionCode == (byte)FunctionCode.ReadCoils
						? dataModel.ReadCoils(unitId, address, values)
						: dataModel.ReadDiscreteInputs(unitId, address, values);
					if (result != ExceptionCode.Success)
					{
						return BuildExceptionResponse(functionCode, result);
					}

					// Bits are packed eight per byte, rounding up. For example, 10 coils give
					// (10+7)/8 = 2 data bytes, so the reply is 4 bytes long.
					var byteCount = (count + 7) / 8;
					var response = new byte[2 + byteCount];
					response[0] = functionCode;
					response[1] = (byte)byteCount;
					FrameCodec.PackBits(values, response, 2);
					return response;
				}
				case FunctionCode.ReadHoldingRegisters:
				case FunctionCode.ReadInputRegisters:
				{
					if (pdu.Length != 5)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					var address = FrameCodec.ReadUInt16(pdu, 1);
					var count = FrameCodec.ReadUInt16(pdu, 3);
					// 125 registers give 250 data bytes, which is still within the one-byte count
					// that BuildRegisterResponse writes.
					if (count is < 1 or > 125)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					if (address + count > 65536)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataAddress);
					}

					var values = new ushort[count];
					var result = functionCode == (byte)FunctionCode.ReadHoldingRegisters
						? dataModel.ReadHoldingRegisters(unitId, address, values)
						: dataModel.ReadInputRegisters(unitId, address, values);
					if (result != ExceptionCode.Success)
					{
						return BuildExceptionResponse(functionCode, result);
					}

					return BuildRegisterResponse(functionCode, values);
				}
				case FunctionCode.WriteSingleCoil:
				{
					if (pdu.Length != 5)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					// Only 0xFF00 (on) and 0x0000 (off) are accepted as coil values; any other
					// value is a data-value error.
					var value = FrameCodec.ReadUInt16(pdu, 3);
					if (value != 0xFF00 && value != 0)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					var result = dataModel.WriteCoilsAndNotify(unitId, FrameCodec.ReadUInt16(pdu, 1), new[] { value == 0xFF00 });
					// On success the reply is a copy of the request, echoing its address and
					// value.
					return result != ExceptionCode.Success ? BuildExceptionResponse(functionCode, result) : (byte[])pdu.Clone();
				}
				case FunctionCode.WriteSingleRegister:
				{
					if (pdu.Length != 5)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					// Any 16-bit value is accepted here; only the data model decides whether the
					// address is valid.
					var result = dataModel.WriteHoldingRegistersAndNotify(unitId, FrameCodec.ReadUInt16(pdu, 1), new[] { FrameCodec.ReadUInt16(pdu, 3) });
					return result != ExceptionCode.Success ? BuildExceptionResponse(functionCode, result) : (byte[])pdu.Clone();
				}
				case FunctionCode.WriteMultipleCoils:
				{
					if (pdu.Length < 6)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					var address = FrameCodec.ReadUInt16(pdu, 1);
					var count = FrameCodec.ReadUInt16(pdu, 3);
					var byteCount = (count + 7) / 8;
					// The byte count at index 5 must equal the packed size of count bits, and the
					// PDU must end right after the data. Example: 10 coils need byteCount 2 and an
					// 8-byte PDU.
					if (count < 1 || count > 1968 || pdu[5] != byteCount || pdu.Length != 6 + byteCount)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					if (address + count > 65536)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataAddress);
					}

					var result = dataModel.WriteCoilsAndNotify(unitId, address, FrameCodec.UnpackBits(pdu, 6, count));
					// A successful multiple write is answered with the first five request bytes:
					// function code, start address and quantity.
					return result != ExceptionCode.Success ? BuildExceptionResponse(functionCode, result) : FrameCodec.SubArray(pdu, 0, 5);
				}
				case FunctionCode.WriteMultipleRegisters:
				{
					if (pdu.Length < 6)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					var address = FrameCodec.ReadUInt16(pdu, 1);
					var count = FrameCodec.ReadUInt16(pdu, 3);
					// Each register takes two bytes, so 3 registers require pdu[5] = 6 and a
					// 12-byte PDU.
					if (count < 1 || count > 123 || pdu[5] != count * 2 || pdu.Length != 6 + count * 2)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					if (address + count > 65536)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataAddress);
					}

					var values = new ushort[count];
					for (var i = 0; i < count; i++)
					{
						// Register values start at index 6, right after the byte count.
						values[i] = FrameCodec.ReadUInt16(pdu, 6 + i * 2);
					}

					var result = dataModel.WriteHoldingRegistersAndNotify(unitId, address, values);
					return result != ExceptionCode.Success ? BuildExceptionResponse(functionCode, result) : FrameCodec.SubArray(pdu, 0, 5);
				}
				case FunctionCode.MaskWriteRegister:
					return MaskWriteRegister(dataModel, state, unitId, pdu);
				case FunctionCode.ReadWriteMultipleRegisters:
					return ReadWriteMultipleRegisters(dataModel, state, unitId, pdu);
				case FunctionCode.Diagnostics:
					return Diagnostics(state, pdu);
				case FunctionCode.GetCommEventCounter:
				{
					if (pdu.Length != 1)
					{
						return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
					}

					// The reply holds the function code, a 2-byte status word written as zero, and
					// the low 16 bits of the server NAK count.
					var response = new byte[] { functionCode, 0, 0, 0, 0 };
					FrameCodec.WriteUInt16(response, 1, 0);
					FrameCodec.WriteUInt16(response, 3, (ushort)(state.Counters.ServerNakCount & 0xFFFF));
					return response;
				}
				case FunctionCode.ReadDeviceIdentification:
					return ReadDeviceIdentification(state, pdu);
				default:
					return BuildExceptionResponse(functionCode, ExceptionCode.IllegalFunction);
			}
		}
		catch (Exception ex)
		{
			// The error is logged with the channel name and becomes a ServerDeviceFailure reply,
			// so the exception never reaches the caller.
			Logger.LogExceptionDetails(name + " REQUEST FAILED. FUNCTION CODE : " + functionCode, ex);
			return BuildExceptionResponse(functionCode, ExceptionCode.ServerDeviceFailure);
		}
	}

	private static byte[] MaskWriteRegister(DataModel dataModel, ChannelState state, byte unitId, byte[] pdu)
	{
		var functionCode = pdu[0];
		// The PDU is exactly 7 bytes: the function code, the address, the AND mask and the OR
		// mask.
		if (pdu.Length != 7)
		{
			return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
		}

		var address = FrameCodec.ReadUInt16(pdu, 1);
		var andMask = FrameCodec.ReadUInt16(pdu, 3);
		var orMask = FrameCodec.ReadUInt16(pdu, 5);
		// Holding syncRoot makes the read and the write one step with respect to other sequences
		// on this channel that take the same lock.
		lock (state.syncRoot)
		{
			var current = new ushort[1];
			var result = dataModel.ReadHoldingRegisters(unitId, address, current);
			if (result != ExceptionCode.Success)
			{
				return BuildExceptionResponse(functionCode, result);
			}

			// Bits set in andMask keep their current value, and cleared bits take the value from
			// orMask. Example: current 0x0012, andMask 0x00F2 and orMask 0x0025 give 0x0012 |
			// 0x0005 = 0x0017.
			var value = (ushort)((current[0] & andMask) | (orMask & ~andMask));
			result = dataModel.WriteHoldingRegistersAndNotify(unitId, address, new[] { value });
			if (result != ExceptionCode.Success)
			{
				return BuildExceptionResponse(functionCode, result);
			}
		}

		// The reply echoes the request unchanged.
		return (byte[])pdu.Clone();
	}

	private static byte[] ReadWriteMultipleRegisters(DataModel dataModel, ChannelState state, byte unitId, byte[] pdu)
	{
		var functionCode = pdu[0];
		// The fixed header is 10 bytes: the function code, the read address, the read count, the
		// write address, the write count and a one-byte count.
		if (pdu.Length < 10)
		{
			return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
		}

		var readAddress = FrameCodec.ReadUInt16(pdu, 1);
		var readCount = FrameCodec.ReadUInt16(pdu, 3);
		var writeAddress = FrameCodec.ReadUInt16(pdu, 5);
		var writeCount = FrameCodec.ReadUInt16(pdu, 7);
		// Write values follow the header at two bytes each, so writeCount 2 requires pdu[9] = 4
		// and a 14-byte PDU.
		if (readCount < 1 || readCount > 125 || writeCount < 1 || writeCount > 121 || pdu[9] != writeCount * 2 ||
		    pdu.Length != 10 + writeCount * 2)
		{
			return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
		}

		if (readAddress + readCount > 65536 || writeAddress + writeCount > 65536)
		{
			return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataAddress);
		}

		var writeValues = new ushort[writeCount];
		for (var i = 0; i < writeCount; i++)
		{
			writeValues[i] = FrameCodec.ReadUInt16(pdu, 10 + i * 2);
		}

		var readValues = new ushort[readCount];
		// The write runs before the read, under the same lock. If the two ranges overlap, the
		// reply contains the newly written values.
		lock (state.syncRoot)
		{
			var result = dataModel.WriteHoldingRegistersAndNotify(unitId, writeAddress, writeValues);
			if (result != ExceptionCode.Success)
			{
				return BuildExceptionResponse(functionCode, result);
			}

			result = dataModel.ReadHoldingRegisters(unitId, readAddress, readValues);
			if (result != ExceptionCode.Success)
			{
				return BuildExceptionResponse(functionCode, result);
			}
		}

		return BuildRegisterResponse(functionCode, readValues);
	}

	private static byte[] Diagnostics(ChannelState state, byte[] pdu)
	{
		var functionCode = pdu[0];
		// The PDU holds the sub-function and one or more 2-byte data words, so valid lengths are
		// 5, 7, 9 and so on.
		if (pdu.Length < 5 || (pdu.Length - 3) % 2 != 0)
		{
			return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
		}

		var subFunction = (ConfigOption)FrameCodec.ReadUInt16(pdu, 1);
		var data = FrameCodec.ReadUInt16(pdu, 3);
		switch (subFunction)
		{
			case ConfigOption.ReturnQueryData:
				// The whole request is echoed, including any extra data words.
				return (byte[])pdu.Clone();
			case ConfigOption.RestartCommunications:
				// Data 0 and 0xFF00 are both accepted and handled the same way: all counters are
				// reset.
				if (pdu.Length != 5 || (data != 0 && data != 0xFF00))
				{
					return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
				}

				state.Counters.ResetCounters();
				return (byte[])pdu.Clone();
			case ConfigOption.ClearCounters:
			case ConfigOption.ClearOverrunCounter:
				if (pdu.Length != 5 || data != 0)
				{
					return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
				}

				// ClearOverrunCounter is validated and echoed but changes no counter here; only
				// ClearCounters resets them.
				if (subFunction == ConfigOption.ClearCounters)
				{
					state.Counters.ResetCounters();
				}

				return (byte[])pdu.Clone();
			case ConfigOption.ReturnBusMessageCount:
			case ConfigOption.ReturnBusCommunicationErrorCount:
			case ConfigOption.ReturnBusExceptionErrorCount:
			case ConfigOption.ReturnServerMessageCount:
			case ConfigOption.ReturnServerNoResponseCount:
			case ConfigOption.ReturnServerNakCount:
			case ConfigOption.ReturnServerBusyCount:
			case ConfigOption.ReturnBusCharacterOverrunCount:
			{
				if (pdu.Length != 5 || data != 0)
				{
					return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
				}

				var response = (byte[])pdu.Clone();
				// The counter value replaces the data word, so the reply has the same length and
				// sub-function as the request.
				FrameCodec.WriteUInt16(response, 3, state.Counters.GetCounter(subFunction));
				return response;
			}
			default:
				return BuildExceptionResponse(functionCode, ExceptionCode.IllegalFunction);
		}
	}

	private static byte[] ReadDeviceIdentification(ChannelState state, byte[] pdu)
	{
		var functionCode = pdu[0];
		// Byte 1 must be MEI type 14; any other value is answered as an unsupported function.
		if (pdu.Length < 2 || pdu[1] != 14)
		{
			return BuildExceptionResponse(functionCode, ExceptionCode.IllegalFunction);
		}

		// After the MEI type come exactly two bytes: the read code and the object id.
		if (pdu.Length != 4)
		{
			return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
		}

		var readCode = pdu[2];
		var objectId = pdu[3];
		var deviceInfo = state.DeviceInfo;
		byte[] objectIds;
		// Read code 4 asks for one specific object, and that object must exist.
		if (readCode == 4)
		{
			if (!deviceInfo.ContainsObject(objectId))
			{
				return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataAddress);
			}

			objectIds = new[] { objectId };
		}
		else if (readCode is >= 1 and <= 3)
		{
			// Read codes 1 to 3 select a stream of objects whose ids run from objectId up to 2,
			// 127 or 255 respectively.
			var lastId = readCode switch
			{
				1 => 2,
				2 => 127,
				_ => 255
			};
			// An out-of-range or unknown starting id makes the stream start again at id 0.
			if (objectId > lastId || !deviceInfo.ContainsObject(objectId))
			{
				objectId = 0;
			}

			var ids = new List<byte>();
			foreach (var id in deviceInfo.ObjectIds)
			{
				if (id >= objectId && id <= lastId)
				{
					ids.Add(id);
				}
			}

			objectIds = ids.ToArray();
		}
		else
		{
			return BuildExceptionResponse(functionCode, ExceptionCode.IllegalDataValue);
		}

		// The reply is built in a 253-byte buffer and then trimmed. The header bytes are the
		// function code, the MEI type, the read code, the conformity level, a more-follows flag,
		// the next object id and, at index 6, the object count. Object entries start at index 7.
		var response = new byte[253];
		response[0] = functionCode;
		response[1] = 14;
		response[2] = readCode;
		response[3] = deviceInfo.ComputeConformityLevel();
		response[4] = 0;
		response[5] = 0;
		var offset = 7;
		var objectCount = 0;
		foreach (var id in objectIds)
		{
			var bytes = Encoding.ASCII.GetBytes(deviceInfo.GetObject(id));
			// When the next entry (id, length byte and text) does not fit, more-follows is set to
			// 0xFF, the next-object-id byte takes that id, and the loop stops.
			if (offset + 2 + bytes.Length > response.Length)
			{
				response[4] = 0xFF;
				response[5] = id;
				break;
			}

			response[offset] = id;
			response[offset + 1] = (byte)bytes.Length;
			Buffer.BlockCopy(bytes, 0, response, offset + 2, bytes.Length);
			offset += 2 + bytes.Length;
			objectCount++;
		}

		response[6] = (byte)objectCount;
		// Only the bytes up to the end of the last entry that fitted are returned.
		return FrameCodec.SubArray(response, 0, offset);
	}

	private static byte[] BuildRegisterResponse(byte functionCode, ushort[] values)
	{
		// The layout is the function code, a byte count and then two bytes per register. Example:
		// 3 registers give an 8-byte reply whose byte count is 6.
		var response = new byte[2 + values.Length * 2];
		response[0] = functionCode;
		response[1] = (byte)(values.Length * 2);
		for (var i = 0; i < values.Length; i++)
		{
			FrameCodec.WriteUInt16(response, 2 + i * 2, values[i]);
		}

		return response;
	}

	private static byte[] BuildExceptionResponse(byte functionCode, ExceptionCode code)
	{
		// The reply is the function code with bit 0x80 set, followed by the exception code byte;
		// for example, function 0x03 becomes 0x83.
		return new byte[] { (byte)(functionCode | 0x80), (byte)code };
	}
}
