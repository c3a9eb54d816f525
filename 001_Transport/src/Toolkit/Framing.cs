namespace Toolkit
{
	/// <summary>
	/// RTU framing: the CRC-16 (polynomial 0xA001, start 0xFFFF, low byte sent first) and the
	/// character and frame-gap times for a baud rate. Baud 0 is a link without a line speed (TCP),
	/// where both times are 0.
	/// </summary>
	public static class Framing
	{
		/// <summary>
		/// One character is 11 bits on the line: start, 8 data, parity or second stop, stop.
		/// </summary>
		private const int BitsPerCharacter = 11;

		private static ushort ComputeCrc(byte[] data, int length)
		{
			ushort crc = 0xFFFF;
			for (int i = 0; i < length; i++)
			{
				crc ^= data[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
				}
			}
			return crc;
		}

		/// <summary>
		/// Writes the CRC of the first length bytes at data[length] (low) and data[length + 1] (high).
		/// </summary>
		public static void AppendCrc(byte[] data, int length)
		{
			ushort crc = ComputeCrc(data, length);
			data[length] = (byte)(crc & 0xFF);
			data[length + 1] = (byte)(crc >> 8);
		}

		/// <summary>
		/// length counts the 2 CRC bytes at its end. A frame too short for address, code and CRC
		/// fails.
		/// </summary>
		public static bool VerifyCrc(byte[] data, int length)
		{
			if (data == null || length < 4 || length > data.Length)
			{
				return false;
			}
			ushort crc = ComputeCrc(data, length - 2);
			return data[length - 2] == (byte)(crc & 0xFF) && data[length - 1] == (byte)(crc >> 8);
		}

		/// <summary>
		/// Milliseconds one character takes on the line.
		/// </summary>
		public static double GetCharacterDelay(int baud)
		{
			return baud > 0 ? BitsPerCharacter * 1000d / baud : 0d;
		}

		/// <summary>
		/// The silent interval that ends an RTU frame: 3.5 characters, and a fixed 1.75 ms above
		/// 19200 baud.
		/// </summary>
		public static double GetFrameGapDelay(int baud)
		{
			if (baud <= 0)
			{
				return 0d;
			}
			return baud > 19200 ? 1.75d : 3.5d * GetCharacterDelay(baud);
		}
	}
}
