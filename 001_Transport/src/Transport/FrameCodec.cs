using System;

namespace Transport
{
	/// <summary>
	/// PDU building and parsing shared by the masters and the slaves. Words are big-endian, bits
	/// are packed least significant bit first. A PDU starts with its function code.
	/// </summary>
	public static class FrameCodec
	{
		public static ushort ReadUInt16(byte[] data, int offset)
		{
			return (ushort)((data[offset] << 8) | data[offset + 1]);
		}

		public static void WriteUInt16(byte[] data, int offset, ushort value)
		{
			data[offset] = (byte)(value >> 8);
			data[offset + 1] = (byte)value;
		}

		public static byte[] SubArray(byte[] data, int offset, int count)
		{
			byte[] result = new byte[count];
			Buffer.BlockCopy(data, offset, result, 0, count);
			return result;
		}

		public static bool ArraysEqual(byte[] first, byte[] second)
		{
			if (first == null || second == null || first.Length != second.Length)
			{
				return false;
			}
			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Function code, address, then a count (reads) or a value (single writes).
		/// </summary>
		public static byte[] BuildAddressValueRequest(FunctionCode functionCode, ushort address, ushort value)
		{
			byte[] request = new byte[5];
			request[0] = (byte)functionCode;
			WriteUInt16(request, 1, address);
			WriteUInt16(request, 3, value);
			return request;
		}

		public static byte[] BuildAddressValueFrame(FunctionCode functionCode, ushort address, ushort value)
		{
			return BuildAddressValueRequest(functionCode, address, value);
		}

		public static byte[] BuildWriteCoilsRequest(ushort startAddress, bool[] values)
		{
			int byteCount = (values.Length + 7) / 8;
			byte[] request = new byte[6 + byteCount];
			request[0] = (byte)FunctionCode.WriteMultipleCoils;
			WriteUInt16(request, 1, startAddress);
			WriteUInt16(request, 3, (ushort)values.Length);
			request[5] = (byte)byteCount;
			PackBits(values, request, 6);
			return request;
		}

		public static byte[] BuildWriteRegistersRequest(ushort startAddress, ushort[] values)
		{
			byte[] request = new byte[6 + values.Length * 2];
			request[0] = (byte)FunctionCode.WriteMultipleRegisters;
			WriteUInt16(request, 1, startAddress);
			WriteUInt16(request, 3, (ushort)values.Length);
			request[5] = (byte)(values.Length * 2);
			for (int i = 0; i < values.Length; i++)
			{
				WriteUInt16(request, 6 + i * 2, values[i]);
			}
			return request;
		}

		/// <summary>
		/// Value i goes to bit (i % 8) of byte offset + i / 8. The bytes are overwritten whole, so
		/// unused high bits of the last byte are 0.
		/// </summary>
		public static void PackBits(bool[] values, byte[] destination, int offset)
		{
			int byteCount = (values.Length + 7) / 8;
			Array.Clear(destination, offset, byteCount);
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i])
				{
					destination[offset + i / 8] |= (byte)(1 << (i % 8));
				}
			}
		}

		public static bool[] UnpackBits(byte[] source, int offset, int count)
		{
			bool[] values = new bool[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = (source[offset + i / 8] & (1 << (i % 8))) != 0;
			}
			return values;
		}

		/// <summary>
		/// The reply must carry the request's function code. The same code with bit 0x80 set is the
		/// device's exception reply and throws DeviceException with the code from byte 1.
		/// </summary>
		public static void ValidateHeader(byte[] request, byte[] response)
		{
			if (response == null || response.Length < 1)
			{
				throw new MismatchException("Empty reply");
			}
			if (response[0] == (request[0] | 0x80))
			{
				if (response.Length != 2)
				{
					throw new MismatchException("Exception reply of " + response.Length.ToString() + " bytes");
				}
				throw new DeviceException((FunctionCode)request[0], (ExceptionCode)response[1]);
			}
			if (response[0] != request[0])
			{
				throw new MismatchException("Reply function code " + response[0].ToString() + " to request " + request[0].ToString());
			}
		}

		/// <summary>
		/// Single writes echo the whole request, multiple writes its first 5 bytes (code, address,
		/// count).
		/// </summary>
		public static void ValidateEchoResponse(byte[] request, byte[] response)
		{
			ValidateHeader(request, response);
			if (response.Length != 5 || !ArraysEqual(SubArray(request, 0, 5), response))
			{
				throw new MismatchException("Write reply does not echo the request");
			}
		}

		public static bool[] ParseBits(byte[] request, byte[] response, int count)
		{
			ValidateHeader(request, response);
			int byteCount = (count + 7) / 8;
			if (response.Length != 2 + byteCount || response[1] != byteCount)
			{
				throw new MismatchException("Bit reply has " + response.Length.ToString() + " bytes for " + count.ToString() + " bits");
			}
			return UnpackBits(response, 2, count);
		}

		public static ushort[] ParseRegisters(byte[] request, byte[] response, int count)
		{
			ValidateHeader(request, response);
			if (response.Length != 2 + count * 2 || response[1] != count * 2)
			{
				throw new MismatchException("Register reply has " + response.Length.ToString() + " bytes for " + count.ToString() + " registers");
			}
			ushort[] values = new ushort[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = ReadUInt16(response, 2 + i * 2);
			}
			return values;
		}

		/// <summary>
		/// Length of the reply PDU to request, judged from the first count bytes received: 0 while
		/// more bytes are needed to tell, -1 for a function code whose reply can't be sized.
		/// </summary>
		public static int GetResponseLength(byte[] request, byte[] received, int count)
		{
			if (count < 1)
			{
				return 0;
			}
			if ((received[0] & 0x80) != 0)
			{
				return 2;
			}
			switch ((FunctionCode)received[0])
			{
				case FunctionCode.ReadCoils:
				case FunctionCode.ReadDiscreteInputs:
				case FunctionCode.ReadHoldingRegisters:
				case FunctionCode.ReadInputRegisters:
				case FunctionCode.ReadWriteMultipleRegisters:
					return count < 2 ? 0 : 2 + received[1];
				case FunctionCode.WriteSingleCoil:
				case FunctionCode.WriteSingleRegister:
				case FunctionCode.WriteMultipleCoils:
				case FunctionCode.WriteMultipleRegisters:
				case FunctionCode.GetCommEventCounter:
					return 5;
				case FunctionCode.MaskWriteRegister:
					return 7;
				case FunctionCode.Diagnostics:
					// Every sub-function answers with as many bytes as it was asked with.
					return request.Length;
				case FunctionCode.ReadDeviceIdentification:
				{
					// 43, 14, read code, conformity, more follows, next id, object count, then
					// id, length and text per object.
					if (count < 7)
					{
						return 0;
					}
					int position = 7;
					for (int i = 0; i < received[6]; i++)
					{
						if (count < position + 2)
						{
							return 0;
						}
						position += 2 + received[position + 1];
					}
					return position;
				}
				default:
					return -1;
			}
		}
	}
}
