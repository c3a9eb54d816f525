using System;
using App.Text;

namespace Toolkit;
/// <summary>
/// Stateless static helpers for byte packing, bit access, text encodings, loose parsing and
/// formatting with a fixed decimal separator. The pointer-based float methods reverse bytes by
/// index, so their big-endian results hold only on a host that stores a float least significant
/// byte first.
/// </summary>
public class ValueConverter
{
	/// <summary>
	/// Converts a value to a binary string.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	/// <param name="bytes">The number of bits to use.</param>
	public static string ToBinaryString(int val, int bytes) 
    {
		string binVal = StringTable.LookupString2();
		// Emits exactly `bytes` characters, taking bits from the least significant end and
		// prepending each one. The leftmost character is therefore the highest bit examined: for
		// val 6 and bytes 3 the order is bit 2, bit 1, bit 0.
		for (int bitSet = 0; bitSet<bytes; bitSet++)
	    {
		    if((val&1)>0)
		    {
			    binVal = StringTable.GetCachedString990()+binVal;
		    }else
		    {
			    binVal = StringTable.LookupString56()+binVal;
		    }
		    // This is an arithmetic shift, so a negative val keeps its sign bit and positions
		    // beyond 32 repeat the set-bit text. For a non-negative val those extra positions get
		    // the clear-bit text.
		    val >>= 1;
	    }

	    return binVal;
    }

    /// <summary>
    /// Builds a uint32 from the given byte array
    /// using the given offset
    /// </summary>
    /// <param name="dst">The destination value</param>
    /// <param name="buffer">The byte array buffer to copy from.</param>
	/// <param name="offset">The offset of the first byte to copy from.</param>
    public static void ReadUInt32(ref uint dst, byte[] buffer, int offset)
    {
	    // Big-endian, with buffer[offset] as the most significant byte: bytes 12 34 56 78 give
	    // 0x12345678. Four bytes must be readable from offset, or the access throws
	    // IndexOutOfRangeException.
	    dst = (uint)((((uint) buffer[offset]) << 24) + (((ushort) buffer[1 + offset]) << 16) + (((ushort) buffer[2 + offset]) << 8) + buffer[3 + offset]);
    }
    
    /// <summary>
    /// Represents the given ushort as a byte array
    /// </summary>
    /// <param name="val">The value to convert.</param>
	public static byte[] UInt16ToBytes(ushort val)
	{
		// Big-endian: 0x1234 becomes { 0x12, 0x34 }.
		return new[] { (byte)((val & 0xff00) >> 8), (byte)(val & 0xff) };
	}

    /// <summary>
    /// Writes the given ushort value to the given byte array.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    /// <param name="buffer">The buffer to write to</param>
    /// <param name="offset">The offset to write into</param>
    public static void WriteUInt16(ushort val, ref byte[] buffer, int offset)
    {
        // Same big-endian order as UInt16ToBytes, writing at offset and offset + 1.
        buffer[offset] = (byte)((val & 0xff00) >> 8);
        buffer[1 + offset] = (byte)(val & 0xff);
    }

    /// <summary>
    /// Writes the given uint value to the given byte array.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    /// <param name="buffer">The buffer to write to</param>
    /// <param name="offset">The offset to write into</param>
    public static void WriteUInt32(uint val, ref byte[] buffer, int offset)
    {
	    // Big-endian: 0x12345678 is written as 12 34 56 78, the layout ReadUInt32 reads back.
	    buffer[offset] = (byte)((val & 0xff000000) >> 24);
	    buffer[1 + offset] = (byte)((val & 0xff0000) >> 16);
	    buffer[2 + offset] = (byte)((val & 0xff00) >> 8);
	    buffer[3 + offset] = (byte)(val & 0xff);
    }

    /// <summary>
    /// Builds a float assuming big endian values from the given byte array
    /// defined by offset, assigning the value to the original variable. 
    /// </summary>
    /// <param name="dst">The dest value</param>
    /// <param name="buffer">The byte array buffer</param>
    /// <param name="offset">The offset of the first byte to copy from</param>
    public static unsafe void ReadFloatInto(ref float dst, byte[] buffer, int offset)
    {
	    // The starting value of dst does not matter, because all four bytes are overwritten.
	    float reading = dst;
	    byte* readingP = (byte*)&reading;
	    // The float's bytes are filled in reverse, so buffer[offset] lands in the
	    // highest-addressed byte. On a little-endian host that is the sign and exponent byte, and
	    // bytes 3F 80 00 00 give 1.0f.
	    readingP[3] = buffer[offset];
	    readingP[2] = buffer[1 + offset];
	    readingP[1] = buffer[2 + offset];
	    readingP[0] = buffer[3 + offset];
	    dst = reading;
    }

    /// <summary>
    /// Builds a float using the given byte array
    /// using the given offset
    /// </summary>
    /// <param name="dst">The dest value</param>
    /// <param name="buffer">The byte array buffer</param>
    /// <param name="offset">The offset of the first byte to copy from</param>
	public static void ReadFloatIntoDelegate(ref float dst, byte[] buffer, int offset)
	{
		ReadFloatInto(ref dst, buffer, offset);
	}

    /// <summary>
    /// Returns a float assuming big endian from the values of the given byte array
    /// defined by offset
    /// </summary>
    /// <param name="buffer">The byte array buffer.</param>
    /// <param name="offset">The offset of the first byte to copy from.</param>
    public static unsafe float ReadFloat(byte[] buffer, int offset)
    {
	    float val;
	    byte* valP = (byte*)&val;
	    // Same reversed layout as ReadFloatInto; every byte of val is assigned before it is read.
	    valP[3] = buffer[offset];
	    valP[2] = buffer[1 + offset];
	    valP[1] = buffer[2 + offset];
	    valP[0] = buffer[3 + offset];
	    return val;
    }

    /// <summary>
    /// Writes the given float value to the given byte array.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    /// <param name="buffer">The buffer to write to</param>
    /// <param name="offset">The offset to write into</param>
    public static unsafe void WriteFloat(float val, ref byte[] buffer, int offset)
    {
	    var flip = val;
	    byte* fliptr = (byte*)&flip;
	    // Reverse of ReadFloat: 1.0f is written as 3F 80 00 00, so ReadFloat at the same offset
	    // returns the same bits.
	    buffer[offset] = fliptr[3];
	    buffer[1 + offset] = fliptr[2];
	    buffer[2 + offset] = fliptr[1];
	    buffer[3 + offset] = *fliptr;
    }

    /// <summary>
    /// Writes the given float value to the given byte array.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    /// <param name="buffer">The buffer to write to</param>
    /// <param name="offset">The offset to write into</param>
    public static void WriteFloatDelegate(float val, ref byte[] buffer, int offset)
    {
	    WriteFloat(val, ref buffer, offset);
    }

    /// <summary>
    /// Represents the given float as a big endian byte array
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static unsafe byte[] FloatToBytes(float val)
    {
	    var ret = new byte[4];
	    byte* valu = (byte*)&val;
	    // Same byte order as WriteFloat, written into a fresh four-byte array.
	    ret[0] = valu[3];
	    ret[1] = valu[2];
	    ret[2] = valu[1];
	    ret[3] = *valu;
	    return ret;
    }

    /// <summary>
    /// Reads big endian floats from the given buffer, starting at the offset.
    /// </summary>
	public static void ReadFloatArray(ref byte[] buffer, int offset, out float[] result)
	{
		// Integer division drops a trailing partial float: 10 bytes from offset 0 give 2 floats,
		// and the last 2 bytes are ignored. An offset past the end makes count negative, and the
		// array allocation throws.
		var count = (buffer.Length - offset) / 4;
		result = new float[count];
		for (var i = 0; i < count; i++)
		{
			ReadFloatIntoDelegate(ref result[i], buffer, offset + (i * 4));
		}
	}

    /// <summary>
    /// Writes the given floats as big endian values into a new buffer.
    /// </summary>
	public static void WriteFloatArray(float[] values, out byte[] buffer)
	{
		// Four bytes per float, so 3 values give a 12-byte buffer in the layout ReadFloatArray
		// reads back.
		var length = values.Length * 4;
		buffer = new byte[length];
		for (var i = 0; i < values.Length; i++)
		{
			WriteFloatDelegate(values[i], ref buffer, i * 4);
		}
	}
	
	
	public static void WriteUInt32Noop(uint val, ref byte[] buffer, int offset)
	{
	}

    /// <summary>
    /// Builds a float from two uint16 values.
    /// </summary>
    /// <param name="val1">The low word.</param>
    /// <param name="val2">The high word.</param>
    public static unsafe float UInt16PairToFloat(ushort val1, ushort val2)
    {
	    var resultValue = 0.0f;
	    var resultPtr = (byte*)&resultValue;
	    // val1 fills the two lowest-addressed bytes and val2 the two highest. On a little-endian
	    // host that makes val1 the low word and val2 the high word: 1.0f (0x3F800000) is val1 =
	    // 0x0000, val2 = 0x3F80.
	    resultPtr[1] = (byte)(val1 >> 8);
	    resultPtr[0] = (byte)val1;
	    resultPtr[3] = (byte)(val2 >> 8);
	    resultPtr[2] = (byte)val2;
	    return resultValue;
    }

	public static unsafe void FloatToUInt16Pair(float val, out ushort val1, out ushort val2)
	{
		var resultPtr = (byte*)&val;
		// Inverse of UInt16PairToFloat: passing its two outputs back in gives the same float bits.
		val1 = (ushort)((resultPtr[1] << 8) + resultPtr[0]);
		val2 = (ushort)((resultPtr[3] << 8) + resultPtr[2]);
	}

    /// <summary>
    /// Swaps the high and low words of two uint16 to create a float.
    /// </summary>
    /// <param name="val1">The high word.</param>
    /// <param name="val2">The low word.</param>
	public static unsafe float UInt16PairToFloatSwapped(ushort val1, ushort val2)
    {
	    var result = 0.0f;
	    var resultPtr = (byte*)&result;
	    // Same layout as UInt16PairToFloat with the arguments exchanged, so here val1 is the high
	    // word: 1.0f is val1 = 0x3F80, val2 = 0x0000.
	    resultPtr[1] = (byte)(val2 >> 8);
	    resultPtr[0] = (byte)val2;
	    resultPtr[3] = (byte)(val1 >> 8);
	    resultPtr[2] = (byte)val1;
	    return result;
    }

	public static unsafe void FloatToUInt16PairSwapped(float val, out ushort val1, out ushort val2)
	{
		var resultPtr = (byte*)&val;
		// Inverse of UInt16PairToFloatSwapped; val1 receives the high-addressed word.
		val2 = (ushort)((resultPtr[1] << 8) + resultPtr[0]);
		val1 = (ushort)((resultPtr[3] << 8) + resultPtr[2]);
	}

	#region INT Bits for IO

	/// <summary>
	/// Switches on the bit of the array value at the given offset.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	/// <param name="offset">The offset to write to</param>
	public static void SetBitInt32Array(ref int[] val, int offset) 
	{
		if (offset < (val.Length * 8)) 
	    {
		    // Offsets count eight bits per element, so offset 9 sets bit 1 of val[1]. Offsets at
		    // or beyond val.Length * 8 are ignored.
		    var intInd = offset/8;
		    var iIntr = offset%8;
		    var bwVal = (byte) 1<<iIntr;
		    val[intInd] = val[intInd] | bwVal;
	    }
    }
	
	public static void SetBit(ref byte[] val, int offset) 
	{
		if (offset < (val.Length * 8)) 
	    {
		    // Offset 0 is the least significant bit of val[0], and offset 9 is bit 1 of val[1].
		    // Offsets at or beyond val.Length * 8 leave the array unchanged.
		    var intInd = offset/8;
		    var iIntr = offset%8;
		    var bwVal = (byte) 1<<iIntr;
		    val[intInd] = (byte)(val[intInd] | bwVal);
	    }
    }
	
	/// <summary>
	/// De-activate a bit in a byte.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	/// <param name="offset">The offset to write to</param>
	public static void ClearBit(ref byte[] val, int offset) 
	{
		if (offset < (val.Length * 8)) 
	    {
		    var intInd = offset/8;
		    var iIntr = offset%8;
		    // ~bwVal is an int with every other bit set, so the AND clears only the chosen bit
		    // before the cast back to byte.
		    var bwVal = (byte)1<<iIntr;
		    val[intInd] = (byte)(val[intInd] & ~bwVal);
	    }
    }
	
	/// <summary>
	/// Returns the state of an individual bit in a byte array.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	/// <param name="offset">The offset to read from</param>
	public static bool GetBit(ref byte[] val, int offset) 
	{
		// Uses the same LSB-first numbering as SetBit, so offset 9 tests mask 0x02 of val[1].
		// Out-of-range offsets read as false instead of throwing.
		if (offset < (val.Length * 8)) 
	    {
		    var intInd = offset/8;
		    var iIntr = offset%8; 
		    if((val[intInd] & 1<<iIntr) >0)
		    {
		    	return true;
		    }
	    }

	    return false;
    }
	
	/// <summary>
	/// Returns the state of an individual bit in a byte array, counting from the HIGH bit.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	/// <param name="offset">The offset to read from</param>
	public static bool GetBitMsb(ref byte[] val, int offset) 
	{
		// MSB-first numbering: offset 0 tests mask 0x80 of val[0], and offset 9 tests mask 0x40 of
		// val[1]. Out-of-range offsets read as false.
		if (offset < (val.Length * 8)) 
	    {
		    var intInd = offset/8;
		    var iIntr = offset%8;
		    if((val[intInd] & 1<<(7-iIntr)) >0)
		    {
		    	return true;
		    }
	    }

	    return false;
    }

	/// <summary>
	/// Builds a number out of a part of a byte collection. 
	/// </summary>
	/// <param name="buffer">The absolute byte array to use</param>
	/// <param name="offset">The offset to read from</param>
	/// <param name="compressionLvl">The number of bits to read</param>
	/// <returns></returns>
	public static uint ReadBitsMsbFirst(ref byte[] buffer, int offset, int compressionLvl)
	{
		// Reads consecutive MSB-first bits from offset, and the first bit read becomes the most
		// significant bit of the result. Buffer { 0b10100000 } with offset 0 and count 3 gives
		// 0b101 = 5. Bits past the end read as 0, and when more than 32 bits are read only the
		// last 32 survive.
		uint returnVal = 0;
	    for(var buildInInputs = 0; buildInInputs<compressionLvl; buildInInputs++)
	    {
		    if(GetBitMsb(ref buffer, buildInInputs + offset))
		    {
			    returnVal = (returnVal<<1)|1;
		    }else
		    {
			    returnVal <<= 1;
		    }
	    }

	    return returnVal;
	}
	
	/// <summary>
	/// Builds a number out of a part of a byte collection. 
	/// </summary>
	/// <param name="buffer">The absolute byte array to use</param>
	/// <param name="offset">The offset to read from</param>
	/// <param name="compressionLvl">The number of bits to read</param>
	/// <returns></returns>
	public static uint ReadBitsLsbFirst(ref byte[] buffer, int offset, int compressionLvl)
	{
		// Positions use the LSB-first numbering of GetBit, but the first bit read still ends up as
		// the most significant bit of the result. For buffer { 0b00000110 }, offset 0 and count 3,
		// bits 0, 1 and 2 read as 0, 1, 1, giving 0b011 = 3. Bits past the end read as 0.
		uint returnVal = 0;
	    for(var buildInInputs = 0; buildInInputs<compressionLvl; buildInInputs++)
	    {
		    if(GetBit(ref buffer, buildInInputs + offset))
		    {
			    returnVal = (returnVal<<1)|1;
		    }else
		    {
			    returnVal <<= 1;
		    }
	    }

	    return returnVal;
	}
	#endregion
	
	#region other bytexyz
    /// <summary>
    /// Converts a hex string to a byte array.
    /// <p>Example: "FF"->255.</p>
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static byte[] ParseHexBytes(string val)
    {
	    try
	    {
		    // A two-character prefix is removed when present; the Substring start of 2 is tied to
		    // that prefix length.
		    if(val.StartsWith(StringTable.StringEntry1174()))
		    {
			    val = val.Substring(2);
		    }

		    // An odd length silently drops the final character, so five hex digits give two bytes.
		    var builder = val.Length / 2;
		    var value = new byte[builder];
		    for(var i = 0; i<builder; i++)
		    {
			    value[i] = Convert.ToByte(val.Substring(i*2, 2), 16);
		    }
		    return value;
	    }catch (Exception)
	    {
		    Logger.LogMessage(StringTable.StringEntry1175()+val);
		    return new byte[0];
	    }
    }

    /// <summary>
    /// Converts a byte array to a hex string.
    /// <p>Example: 255->"FF".</p>
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string BytesToHex(byte[] val)
    {
	    var returnVal = StringTable.LookupString2();
	    for(var i = 0; i<val.Length; i++)
	    {
		    var one = string.Format(StringTable.LookupString55(),val[i]);
		    // Pads a one-character result so each byte takes at least two characters, keeping the
		    // output splittable into pairs.
		    if(one.Length < 2)
		    {
			    one = StringTable.LookupString56()+one;
		    }
		    returnVal += one;
	    }

	    return returnVal;
    }
    
    public static string BytesToHexRange(byte[] val, int begin, int count)
    {
	    var returnVal = StringTable.LookupString2();
	    // Reads val[begin] through val[begin + count - 1]; count 0 returns the starting text
	    // unchanged.
	    for(var i = 0; i<count; i++)
	    {
		    var one = string.Format(StringTable.LookupString55(), val[i+begin]);
		    if(one.Length < 2)
		    {
			    one = StringTable.LookupString56()+one;
		    }
		    returnVal += one;
	    }

	    return returnVal;
    }

    /// <summary>
    /// Helper method for converting an int to a string.
    /// </summary>
    /// <param name="val">The int to convert.</param>
	public static string IntToString(int val)
	{
		return val.ToString(StringTable.StringEntry1176());
	}
	
	/// <summary>
	/// Helper method for converting an int to a string.
	/// </summary>
	/// <param name="val">The int to convert.</param>
	public static string IntToStringAlt(int val)
	{
		return val.ToString(StringTable.StringEntry1086());
	}

    /// <summary>
    /// Helper method for converting a byte to a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string ByteToString(byte val)
	{
		return val.ToString(StringTable.StringEntry1075());
	}

    /// <summary>
    /// Converts a hex string to a byte value.
    /// <p>Example: "FF"->255.</p>
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static byte ParseHexByte(string val)
	{
		// NumberStyles.HexNumber allows surrounding whitespace but no sign. A value above 0xFF
		// throws OverflowException, and non-hex text throws FormatException.
		return byte.Parse(val, System.Globalization.NumberStyles.HexNumber);
	}
	
	/// <summary>
	/// Converts a hex string to a 16-bit value.
	/// <p>Example: "FF"->255.</p>
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static uint ParseHexUInt16(string val)
	{
		// Parsed as a ushort, so anything above 0xFFFF throws OverflowException even though the
		// return type is uint.
		return ushort.Parse(val, System.Globalization.NumberStyles.HexNumber);
	}

    /// <summary>
    /// Converts a hex string to a 32-bit value.
    /// <p>Example: "FF"->255.</p>
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static uint ParseHexUInt32(string val)
    {
	    return uint.Parse(val, System.Globalization.NumberStyles.HexNumber);
    }

    /// <summary>
    /// Converts a hex string to a byte array.
    /// <p>Example: "FF"->255.</p>
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static byte[] HexStringToBytes(string val)
    {
	    // Unlike ParseHexBytes, there is no prefix stripping and no catch, so a non-hex pair
	    // throws FormatException to the caller. An odd length drops the last character.
	    var bufferCnt = val.Length / 2;
	    var offsetBuffer = new byte[bufferCnt];
	    for(var i = 0; i<bufferCnt; i++)
	    {
		    offsetBuffer[i] = Convert.ToByte(val.Substring(i*2, 2), 16);
	    }
	    return offsetBuffer;
	}

    /// <summary>
    /// Converts a string to a byte value using ASCII encoding.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static byte[] AsciiToBytes(string val) 
    {
	    // Characters above 0x7F become '?'.
	    return System.Text.Encoding.ASCII.GetBytes(val);
    }

    /// <summary>
    /// Converts a byte value to a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
	public static string AsciiBytesToString(byte[] val) 
    {
	    return System.Text.Encoding.ASCII.GetString(val);
    }

    /// <summary>
    /// Converts a byte value to a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    /// <param name="count">The number of bytes to convert.</param>
    public static string AsciiBytesToStringCount(byte[] val, int count) 
    {
	    // Decodes bytes 0 to count - 1; a count past the array length throws.
	    return System.Text.Encoding.ASCII.GetString(val, 0, count);
    }

    /// <summary>
    /// Converts a byte value to a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    /// <param name="offset">The starting index.</param>
    /// <param name="count">The number of bytes to convert.</param>
	public static string AsciiBytesToStringRange(byte[] val, int offset, int count) 
    {
	    return System.Text.Encoding.ASCII.GetString(val, offset, count);
    }

    /// <summary>
    /// Splits 5 bytes into 8 groups of 5 bits each.
    /// </summary>
    /// <param name="values">The 5 bytes to split.</param>
    /// <returns>The 8 five-bit groups, or null if not given 5 values.</returns>
	public static int[] SplitBytesTo5BitGroups(int[] values)
	{
		// Any length other than exactly 5 returns null instead of throwing, so callers must check
		// the result.
		if (values.Length != 5) return null;
		// Splits 40 bits into 8 groups of 5, starting at the top bit of values[0]. Bits above bit
		// 7 of any input are masked away. For { 0xFF, 0, 0, 0, 0 } the groups are 31, 28, 0, 0, 0,
		// 0, 0, 0.
		return new int[]
        {
            ((values[0] & 0b11111000) >> 3),
            ((values[0] & 0b00000111) << 2) + ((values[1] & 0b11000000) >> 6),
            ((values[1] & 0b00111110) >> 1),
            ((values[1] & 0b00000001) << 4) + ((values[2] & 0b11110000) >> 4),
            ((values[2] & 0b00001111) << 1) + ((values[3] & 0b10000000) >> 7),
            ((values[3] & 0b01111100) >> 2),
            ((values[3] & 0b00000011) << 3) + ((values[4] & 0b11100000) >> 5),
            (values[4] & 0b00011111),
        };
	}

    /// <summary>
    /// Joins 8 groups of 5 bits each into 5 bytes.
    /// </summary>
    /// <param name="values">The 8 five-bit groups to join.</param>
    /// <returns>The 5 bytes, or null if not given 8 values.</returns>
    public static int[] JoinFiveBitGroupsToBytes(int[] values)
    {
	    // Exactly 8 groups are required; any other count returns null.
	    if (values.Length != 8) return null;
	    // Exact inverse of SplitBytesTo5BitGroups, with each group contributing only its low five
	    // bits. { 31, 28, 0, 0, 0, 0, 0, 0 } gives { 0xFF, 0, 0, 0, 0 }.
	    return new int[]
	    {
		    ((values[0] & 0b00011111) << 3) + ((values[1] & 0b00011100) >> 2),
		    ((values[1] & 0b00000011) << 6) + ((values[2] & 0b00011111) << 1) + ((values[3] & 0b00010000) >> 4),
		    ((values[3] & 0b00001111) << 4) + ((values[4] & 0b00011110) >> 1),
		    ((values[4] & 0b00000001) << 7) + ((values[5] & 0b00011111) << 2) + ((values[6] & 0b00011000) >> 3),
		    ((values[6] & 0b00000111) << 5) + (values[7] & 0b00011111),
	    };
    }

    private static char ToBase32Char(int x)
    {
	    if (x < 0 || x > 0x1F)
		    return (char)0;

	    if (x < 10)
		    return (char)('0' + x);
	    
	    // 0 to 9 map to '0' to '9', and 10 to 31 map to 'A' to 'V' because '7' + 10 is 'A'. Values
	    // outside 0 to 31 give the NUL character instead of throwing.
	    return (char)('7' + x);
    }

    private static int FromBase32Char(char ch)
    {
	    // Only '0' to '9' (48 to 57) and 'A' to 'V' (65 to 86) are accepted. Lowercase letters and
	    // every other character decode to 0, the same as '0', so bad input goes undetected.
	    if (ch > 47 && ch < 58)
		    return ch - 48;
	    
	    if (ch > 64 && ch < 87)
		    return ch - 55;
	    
	    return 0;
    }

    /// <summary>
    /// Encodes an array of integers into a string. The values must all be between
    /// 0-31.
    /// </summary>
    /// <param name="vals">The values to encode into a string.</param>
    /// <returns>The encoded string.</returns>
	public static string FiveBitArrayToBase32String(int[] vals)
	{
		var result = StringTable.LookupString2();
		// Out-of-range values are not rejected; each one adds a NUL character, so the output
		// length always equals vals.Length.
		for (var i = 0; i < vals.Length; i++)
			result = System.String.Concat(result, System.String.Concat(ToBase32Char(vals[i])));
		return result;
	}

    /// <summary>
    /// Decodes a string into an array of integers. The string characters must 
    /// come from the charset '0-9' and 'A-V'.
    /// </summary>
    /// <param name="val">The string to decode.</param>
    /// <returns>The decoded values.</returns>
    public static int[] Base32StringToDigits(string val)
    {
	    // One value per character, so the result length always equals the string length.
	    var ret = new int[val.Length];
	    for (var i = 0; i < val.Length; i++)
		    ret[i] = FromBase32Char(val[i]);
	    return ret;
    }

    /// <summary>
    /// Converts a string to Base64.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string AsciiToBase64(string val)
    {
	    // Encoding.ASCII replaces characters above 0x7F with '?', so non-ASCII text does not
	    // round-trip.
	    var enc = System.Text.Encoding.ASCII;
	    var bArray = new byte[enc.GetByteCount(val)];
	    bArray = enc.GetBytes(val);
	    return Convert.ToBase64String(bArray, 0, bArray.Length);
    }

    /// <summary>
    /// Converts a base 64 string in ascii format to a normal string.
    /// </summary>
    /// <param name="val">The string to convert.</param>
    public static string AsciiFromBase64(string val)
    {
	    // FromBase64String throws FormatException on invalid Base64, and nothing here catches it.
	    // Bytes above 0x7F decode to '?'.
	    var bArray = Convert.FromBase64String(val);
	    var dec = System.Text.Encoding.ASCII.GetDecoder();
	    var cArray = new char[dec.GetCharCount(bArray, 0, bArray.Length)];
	    var cArraySize = dec.GetChars(bArray, 0, bArray.Length, cArray, 0);
	    var strB = new System.Text.StringBuilder();
	    for (var i = 0; i<cArraySize; i++)
	    {
		    strB.Append(cArray[i]);
	    }
	    
	    return strB.ToString();
    }

    /// <summary>
    /// Converts a string to Base64 UTF-8.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string Utf8ToBase64(string val)
    {
	    // UTF-8 keeps every character, so Utf8FromBase64 restores the original string.
	    var enc = System.Text.Encoding.UTF8;
	    var bArray = new byte[enc.GetByteCount(val)];
	    bArray = enc.GetBytes(val);
	    return Convert.ToBase64String(bArray, 0, bArray.Length);
    }

    /// <summary>
    /// Converts a base 64 string in UTF-8 to a normal string.
    /// </summary>
    /// <param name="val">The string to convert.</param>
    public static string Utf8FromBase64(string val)
    {
	    // Invalid UTF-8 sequences decode to U+FFFD instead of throwing; invalid Base64 still
	    // throws FormatException.
	    var bArray = Convert.FromBase64String(val);
	    var dec = System.Text.Encoding.UTF8.GetDecoder();
	    var cArray = new char[dec.GetCharCount(bArray, 0, bArray.Length)];
	    var cArraySize = dec.GetChars(bArray, 0, bArray.Length, cArray, 0);
	    var strB = new System.Text.StringBuilder();
	    for (var i = 0; i<cArraySize; i++)
		    strB.Append(cArray[i]);
	    
	    return strB.ToString();
    }
	#endregion
	
	#region COMMON PARSING FUNCTIONS    
	/// <summary>
	/// Returns whether or not the given char is a letter or a digit.
	/// </summary>
	/// <param name="val">The char to test.</param>
	public static bool IsAlphanumeric(char val)
	{
		// Only ASCII letters and digits count. Unlike char.IsLetterOrDigit, accented and other
		// Unicode letters return false.
		if (val >= '0' && val <= '9')
			return true;
		
		if (val >= 'a' && val <= 'z')
			return true;
		
		if (val >= 'A' && val <= 'Z')
			return true;
		
		return false;
	}

    /// <summary>
    /// Converts a string to a int32 value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static int ParseInt(string val)
    {
	    var value = 0;
	    // Whole-number text is parsed directly. Anything else goes through ParseDouble, and the
	    // cast truncates toward zero, so a value read as 3.7 gives 3 and -3.7 gives -3. Unparsable
	    // text gives 0.
	    if(int.TryParse(val, out value))
	    {
		    return value;
	    }
	    return (int)ParseDouble(val);
	}

    /// <summary>
    /// Converts a string to a int64 value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static long ParseLong(string val)
    {
	    var value = 0L;
	    // There is no decimal fallback: "12.0" or an out-of-range value gives 0, the same as
	    // unparsable text.
	    if(long.TryParse(val, out value))
	    {
		    return value;
	    }
	    return 0;
	}

    /// <summary>
    /// Converts a string value to a byte value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static byte ParseByte(string val)
    {
	    var value = (byte)0;
	    
	    // Empty text, text outside 0 to 255 and unparsable text all give 0.
	    if(val.Length == 0)
	    {
		    return 0;
	    }
	    
	    if(byte.TryParse(val, out value))
	    {
		    return value;
	    }
	    return 0;
	}

    /// <summary>
    /// Converts a string to a double value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static double ParseDouble(string val)
    {
	    // One separator text is swapped for another before an invariant-culture parse, so the
	    // result does not depend on the current culture. Any failure gives 0.0, which cannot be
	    // told apart from a parsed zero.
	    val = val.Replace(StringTable.LookupString54(), StringTable.LookupString36());
	    var format = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
	    var value = 0.0;
	    if(double.TryParse(val, System.Globalization.NumberStyles.Number, format, out value))
	    {
		    return value;
	    }
	    return 0.0;
	}
	
	/// <summary>
	/// Converts a string to a float value.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static float ParseFloat(string val)
	{
		// Same normalisation and zero-on-failure rule as ParseDouble, at float precision.
		val = val.Replace(StringTable.LookupString54(), StringTable.LookupString36());
		var format = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
		var value = 0.0f;
		if(float.TryParse(val, System.Globalization.NumberStyles.Number, format, out value))
		{
			return value;
		}
		return 0.0f;
	}

    /// <summary>
    /// Converts a string to a bool value.
    /// </summary>
    /// <param name="val">The boolean value to convert.</param>
    public static bool ParseFlexibleBool(string val)
    {
	    if(val == null)
	    {
		    return false;
	    }
	    
	    // These two exact comparisons run before trimming and upper-casing, so only the untrimmed
	    // forms match here. All later comparisons see the trimmed, upper-case text.
	    if(val == StringTable.GetCachedString990())
	    {
		    return true;
	    }
	    
	    if(val == StringTable.LookupString56())
	    {
		    return false;
	    }
	    
	    val = val.Trim().ToUpper();
	    
	    if(val == StringTable.StringEntry1177())
	    {
		    return true;
	    }
	    
	    if(val == StringTable.StringEntry1178())
	    {
		    return false;
	    }
	    
	    if(val == StringTable.StringEntry1070())
	    {
		    return true;
	    }
	    
	    if(val == StringTable.StringEntry1071())
	    {
		    return false;
	    }

	    if (val == StringTable.StringEntry1179())
	    {
		    return true;
	    }
	    
	    if(val == StringTable.StringEntry1180())
	    {
		    return false;
	    }
	    
	    if(val == StringTable.StringEntry1181())
	    {
		    return true;
	    }

	    if(val == StringTable.StringEntry1182())
	    {
		    return false;
	    }

	    var result = false;
	    
	    // Last resort, and bool.TryParse ignores case. Anything still unrecognised gives false,
	    // the same as null.
	    if(bool.TryParse(val, out result))
	    {
		    return result;
	    }
	    
	    return false;
    }

    /// <summary>
    /// Converts a string to a datetime value.
    /// <p>Format is: YYYY-MM-DD_hh:mm:SS</p>
    /// </summary>
    /// <param name="val">The datetime value to convert.</param>
    public static DateTime ParseDateTimeSeparated(string val)
    {
	    try
	    {
		    val = val.Replace(StringTable.LookupString15(), StringTable.StringEntry1167());
		    val = val.Replace(StringTable.StringEntry1183(), StringTable.GetString564());
		    // Expects the date and time parts to be split by '_', the date by '-' and the time by
		    // ':', with the year first. A missing part throws inside the try and yields
		    // DateTime.MinValue.
		    var itemSplit = val.Split('_');
		    var dateSplit = itemSplit[0].Split('-');
		    var timeSplit = itemSplit[1].Split(':');
		    // Three time fields set seconds, two fields leave seconds at 0, and any other count
		    // gives DateTime.MinValue. An out-of-range field makes the DateTime constructor throw,
		    // which also ends in DateTime.MinValue.
		    if(timeSplit.Length == 3) return new DateTime(ValueConverter.ParseInt(dateSplit[0]), ValueConverter.ParseInt(dateSplit[1]), ValueConverter.ParseInt(dateSplit[2]), ValueConverter.ParseInt(timeSplit[0]), ValueConverter.ParseInt(timeSplit[1]), ValueConverter.ParseInt(timeSplit[2]));
		    if(timeSplit.Length == 2) return new DateTime(ValueConverter.ParseInt(dateSplit[0]), ValueConverter.ParseInt(dateSplit[1]), ValueConverter.ParseInt(dateSplit[2]), ValueConverter.ParseInt(timeSplit[0]), ValueConverter.ParseInt(timeSplit[1]), 0);
		    return DateTime.MinValue;
	    }catch (Exception)
	    {
		    return DateTime.MinValue;
	    }
	}

    /// <summary>
    /// Converts a string to a datetime value, choosing the format by the length of the string.
    /// </summary>
    /// <param name="val">The datetime value to convert.</param>
    public static DateTime ParseDateTimeFlexible(string val)
    {
	    try
	    {
		    // The branch is chosen by length after trimming and the replacement. A failed parse at
		    // a recognised length returns DateTime.Now. An unrecognised length such as 5, 7, 11 or
		    // 13 returns DateTime.MinValue instead.
		    val = val.Trim();
		    val = val.Replace(StringTable.StringEntry1167(), StringTable.LookupString15());
		    
		    if(val.Length == 4)
		    {
			    var day = System.DateTime.MinValue;
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1184(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out day))
			    {
				    return day;
			    }
			    return System.DateTime.Now;
		    }
		    
		    if(val.Length == 6)
		    {
			    var time = System.DateTime.MinValue;
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1185(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out time))
			    {
				    return time;
			    }
			    return System.DateTime.Now;
		    }
		    
		    if(val.Length == 8)
		    {
			    var date1 = System.DateTime.MinValue;
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1186(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date1))
			    {
				    return date1;
			    }
			    
			    // Tried only when the first eight-character format fails, so for text that fits
			    // both formats the first one wins.
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1187(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date1))
			    {
				    return date1;
			    }
			    
			    return System.DateTime.Now;
		    }
		    
		    if(val.Length == 9)
		    {
				var date2 = System.DateTime.MinValue;
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1188(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date2))
			    {
				    return date2;
			    }
				return System.DateTime.Now;
		    }
		    
		    if(val.Length == 10)
		    {
			    var time = System.DateTime.MinValue;
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1189(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out time))
			    {
				    return time;
			    }
			    return System.DateTime.Now;
		    }
		    
		    if(val.Length == 12)
		    {
			    var date3 = System.DateTime.MinValue;
			    
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1190(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date3))
			    {
				    return date3;
			    }
			    
			    // Tried only after the first twelve-character format fails.
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1191(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date3))
			    {
				    return date3;
			    }
			    
			    return System.DateTime.Now;

		    }
		    
		    if(val.Length == 14)
		    {
			    var date4 = System.DateTime.MinValue;
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1192(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date4))
			    {
				    return date4;
			    }
			    
			    return System.DateTime.Now;
		    }
		    
		    if(val.Length == 15)
		    {
			    var date5 = System.DateTime.MinValue;
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1193(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date5))
			    {
				    return date5;
			    }
			    return System.DateTime.Now;
		    }
		    
		    if(val.Length > 15)
		    {
			    var date6 = System.DateTime.MinValue;
			    if(DateTime.TryParseExact(val, StringTable.StringEntry1194(), System.Globalization.CultureInfo.InvariantCulture,
				    System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date6))
			    {
				    return date6;
			    }
			    // Reverses the substitution made after trimming, then maps two further texts to a
			    // single one before the manual split on '_', '-' and ':'.
			    val = val.Replace(StringTable.LookupString15(), StringTable.StringEntry1167());
			    val = val.Replace(StringTable.StringEntry1183(), StringTable.GetCachedString1039());
			    val = val.Replace(StringTable.GetString564(), StringTable.GetCachedString1039());
			    var valSplit = val.Split('_');
			    if(valSplit.Length == 2)
			    {
				    var dateSplit = valSplit[0].Split('-');
				    var timeSplit = valSplit[1].Split(':');
				    if(dateSplit.Length == 3 && timeSplit.Length == 3)
				    {
					    // Date fields are read in the order year, month, day.
					    var year = ValueConverter.ParseInt(dateSplit[0]);
					    // Years below 100 are taken as 2000-based, so 99 becomes 2099.
					    if(year < 100)
					    {
						    year += 2000;
					    }
					    
					    var day = ValueConverter.ParseInt(dateSplit[2]);
					    var month = ValueConverter.ParseInt(dateSplit[1]);
					    // Seconds may carry a fraction, and milliseconds are truncated, not
					    // rounded: 7.5 gives 7 s and 500 ms.
					    var test = ValueConverter.ParseDouble(timeSplit[2]);
					    var sec = (int)test;
					    var milli = (int)((test - sec) * 1000.0);
					    return new System.DateTime(year, month, day, ValueConverter.ParseInt(timeSplit[0]), ValueConverter.ParseInt(timeSplit[1]), sec, milli);
				    }
			    }
			    return DateTime.MinValue;
		    }
		    return DateTime.MinValue;
	    }catch (Exception)
	    {
		    return DateTime.MinValue;
	    }
	}

    /// <summary>
    /// Converts a string to a datetime value.
    /// Takes the current date and overwrites hh:mm:ss
    /// <p>Format is: hhmmss.x</p>
    /// </summary>
    /// <param name="val">The datetime value to convert.</param>
    public static DateTime ParseShortDateTime(string val)
    {
	    var now = System.DateTime.Now;
	    // Any length other than 7 or 8, and a seven-character text without a recognised last
	    // character, returns the current local time unchanged.
	    if (val.Length == 7)
	    {
		    if (val[6] == 'z' || val[6]== '/')
		    {
			    // EOD format: DDhhmmz or DDhhmm/
			    var day= ValueConverter.ParseInt(val.Substring(0,2));
			    var hours = ValueConverter.ParseInt(val.Substring(2,2));
			    var mins = ValueConverter.ParseInt(val.Substring(4,2));
			    // Day, hour and minute replace those of now, keeping the current month and year,
			    // and seconds become 0. A day the current month lacks makes the constructor throw
			    // to the caller, since nothing here catches it.
			    now = new System.DateTime(now.Year, now.Month, day, hours, mins, 0);
			    
		    }else
		    if (val[6] == 'h')
		    {
			    var hours = ValueConverter.ParseInt(val.Substring(0,2));
			    var mins = ValueConverter.ParseInt(val.Substring(2,2));
			    var secs = ValueConverter.ParseInt(val.Substring(4,2));
			    // Hours, minutes and seconds replace those of today; the date part is kept.
			    now = new System.DateTime(now.Year, now.Month, now.Day, hours, mins, secs);
		    }
	    }else
	    if (val.Length == 8)
	    {
		    //hhmmss.x
		    var hours = ValueConverter.ParseInt(val.Substring(0,2));
		    // Only the first six characters are read; the last two are ignored.
		    var mins = ValueConverter.ParseInt(val.Substring(2,2));
		    var secs = ValueConverter.ParseInt(val.Substring(4,2));
		    now = new System.DateTime(now.Year, now.Month, now.Day, hours, mins, secs);
	    }
	    
	    return now;
    }

    /// <summary>
    /// Converts a string to an int holding its value in hundredths, rounded.
    /// <p>Example: 1.00% is 100, 61.00% is 6100, 100.00% is 10000</p>
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static int ParseHundredthsAsInt(string val)
    {
	    // Commas are read as decimal points, so "1,5" reads as 1.5. Text that has both a comma and
	    // a dot then fails to parse and gives 0.
	    val = val.Replace(',', '.');
	    var format = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
	    var value = 0.0;
	    if(double.TryParse(val, System.Globalization.NumberStyles.Number, format, out value))
	    {
		    // Scales to hundredths and adds 0.5 before the truncating cast, so 0.125 gives 13 and
		    // 61 gives 6100.
		    return (int)((value * 100)+.5);
	    }
	    return 0;
    }

    public static string PadStringRight(string val, int length)
    {
	    
	    // Appends until the length is reached, and never shortens a string that is already longer.
	    while(val.Length < length)
	    {
		    val += StringTable.LookupString15();
	    }
	    
	    return val;
    }

    
    /// <summary>
    /// Converts an int to a string value using the given number of digits.
    /// </summary>
    /// <param name="val">The value to convert.</param>
	/// <param name="numOfDigits">The number of digits to use.</param>
    public static string FormatIntWidth(int val, int numOfDigits)
    {
	    // numOfDigits selects a prefix of StringEntry1195 for the format, so a value larger than
	    // that string's length makes Substring throw ArgumentOutOfRangeException.
	    var decimalSyms = StringTable.StringEntry1195().Substring(0, numOfDigits);
	    return string.Format(StringTable.StringEntry1196() + decimalSyms + StringTable.StringEntry1197(), val);
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringDot(double val)
    {
	    // Infinity, NaN, MaxValue and MinValue return fixed texts before any formatting; the same
	    // four checks guard every double formatter below.
	    if(double.IsInfinity(val))
	    {
		    return StringTable.StringEntry1198();
	    }

	    if(double.IsNaN(val))
	    {
		    return StringTable.StringEntry1199();
	    }

	    if(val == double.MaxValue)
	    {
		    return StringTable.StringEntry1200();
	    }
	    
	    if(val == double.MinValue)
	    {
		    return StringTable.StringEntry1201();
	    }

	    // ToString follows the current culture, and swapping ',' for '.' forces a dot separator
	    // whichever culture did the formatting.
	    return (val.ToString() ?? StringTable.LookupString2()).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringComma(double val)
    {
	    if(double.IsInfinity(val))
	    {
		    return StringTable.StringEntry1198();
	    }

	    if(double.IsNaN(val))
	    {
		    return StringTable.StringEntry1199();
	    }

	    if(val == double.MaxValue)
	    {
		    return StringTable.StringEntry1200();
	    }
	    
	    if(val == double.MinValue)
	    {
		    return StringTable.StringEntry1201();
	    }

	    // Counterpart of DoubleToStringDot, with the separator forced to a comma.
	    return (val.ToString() ?? StringTable.LookupString2()).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value using a specific format.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToFixedDot(double val, int numOfDigits)
    {
	    if(double.IsInfinity(val))
	    {
		    return StringTable.StringEntry1198();
	    }

	    if(double.IsNaN(val))
	    {
		    return StringTable.StringEntry1199();
	    }

	    if(val == double.MaxValue)
	    {
		    return StringTable.StringEntry1200();
	    }
	    
	    if(val == double.MinValue)
	    {
		    return StringTable.StringEntry1201();
	    }

	    // Math.Round rounds half to even, so 0.125 with 2 digits gives 0.12, not 0.13. numOfDigits
	    // must be 0 to 15 or Math.Round throws.
	    val = Math.Round(val, numOfDigits);

	    var decimalSyms = StringTable.StringEntry1195().Substring(0, numOfDigits);
	    
	    var valStr = string.Format(StringTable.StringEntry1202()+decimalSyms+StringTable.StringEntry1197(), val);
	    valStr = valStr.Replace(',', '.');
	    // The prefix is added only to non-negative values, and the check uses the rounded value.
	    // So -0.001 rounded to 2 digits becomes -0, which counts as >= 0.
	    if(val >= 0)
	    {
		    valStr = StringTable.LookupString15()+valStr;
	    }

	    return valStr;
    }

    /// <summary>
    /// Converts a double to a string value using a specific format.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToFixedComma(double val, int numOfDigits)
    {
	    if(double.IsInfinity(val))
	    {
		    return StringTable.StringEntry1198();
	    }

	    if(double.IsNaN(val))
	    {
		    return StringTable.StringEntry1199();
	    }

	    if(val == double.MaxValue)
	    {
		    return StringTable.StringEntry1200();
	    }
	    
	    if(val == double.MinValue)
	    {
		    return StringTable.StringEntry1201();
	    }

	    val = Math.Round(val, numOfDigits);
	    
	    var decimalSyms = StringTable.StringEntry1195().Substring(0, numOfDigits);
	    var valStr = string.Format(StringTable.StringEntry1202()+decimalSyms+StringTable.StringEntry1197(), val);
	    valStr = valStr.Replace('.', ',');
	    if(val >= 0)
	    {
		    valStr = StringTable.LookupString15()+valStr;
	    }
	    return valStr;

    }

    /// <summary>
    /// Converts a double to a string value using a specific format.
    /// <param name="val">The value to convert.</param>
    /// <param name="integral">The number of integral digits to use.</param>
    /// <param name="decimals">The number of decimals to use.</param>
    /// <param name="useDash">Whether or not to prefix non-negative values.</param>
    /// </summary>
    public static string DoubleToFormattedDot(double val, int integral, int decimals, bool useDash)
    {
	    if(double.IsInfinity(val))
	    {
		    return StringTable.StringEntry1198();
	    }

	    if(double.IsNaN(val))
	    {
		    return StringTable.StringEntry1199();
	    }

	    if(val == double.MaxValue)
	    {
		    return StringTable.StringEntry1200();
	    }
	    
	    if(val == double.MinValue)
	    {
		    return StringTable.StringEntry1201();
	    }

	    var decimalString = StringTable.StringEntry1195();
	    // Both widths take prefixes of the same StringEntry1195 text, so either one exceeding its
	    // length throws ArgumentOutOfRangeException. There is no Math.Round here; rounding is left
	    // to the format.
	    var intPlaces = decimalString.Substring(0, integral);
	    var decPlaces = decimalString.Substring(0, decimals);
	    var valStr = string.Format(StringTable.StringEntry1196()+intPlaces + StringTable.LookupString36() + decPlaces + StringTable.StringEntry1197(), val);
	    valStr = valStr.Replace(',', '.');

	    // The prefix is added only when useDash is set and val is non-negative.
	    if(useDash && val >= 0)
	    {
		    valStr = StringTable.LookupString15()+valStr;
	    }

	    return valStr;
    }

    /// <summary>
    /// Converts a double to a string value using a specific format.
    /// <param name="val">The value to convert.</param>
    /// <param name="integral">The number of integral digits to use.</param>
    /// <param name="decimals">The number of decimals to use.</param>
    /// <param name="useDash">Whether or not to prefix non-negative values.</param>
    /// </summary>
	public static string DoubleToFormattedComma(double val, int integral, int decimals, bool useDash)
	{
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}

		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}

		var decimalString = StringTable.StringEntry1195();
		var intPlaces = decimalString.Substring(0, integral);
		var decPlaces = decimalString.Substring(0, decimals);
		var valStr = string.Format(StringTable.StringEntry1196()+intPlaces + StringTable.LookupString36() + decPlaces + StringTable.StringEntry1197(), val);
		valStr = valStr.Replace('.', ',');
		
		if(useDash && val >= 0)
		{
			valStr = StringTable.LookupString15()+valStr;
		}
		
		return valStr;
	}

    /// <summary>
    /// Rounds a double to the given number of digits.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static double RoundDouble(double val, int numOfDigits)
    {
		// Both infinities and NaN collapse to double.MaxValue; among the special cases only
		// double.MinValue stays negative.
		if(double.IsInfinity(val))
		{
			return double.MaxValue;
		}

		if(double.IsNaN(val))
		{
			return double.MaxValue;
		}

		if(val == double.MaxValue)
		{
			return double.MaxValue;
		}

		if(val == double.MinValue)
		{
			return double.MinValue;
		}


		// Rounds half to even, as in DoubleToFixedDot: 2.5 with 0 digits gives 2.
		val = Math.Round(val, numOfDigits);

		return val;
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToPaddedDot(double val, int widAndAlign, int decimals)
    {
	    // widAndAlign is passed as the integral width, and no prefix is added.
	    return DoubleToFormattedDot(val, widAndAlign, decimals,false);
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToPaddedComma(double val, int widAndAlign, int decimals)
    {
	    return DoubleToFormattedComma(val, widAndAlign, decimals, false);
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringFormatDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}

		
		// The composite format is applied in the current culture, then the separator is normalised
		// to a dot.
		return string.Format(StringTable.GetCachedString971(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringFormatComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}

		
		return string.Format(StringTable.GetCachedString971(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringAltDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1203(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringAltComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1203(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringWideDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1204(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringWideComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1204(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringShortDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1205(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringShortComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1205(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringLongDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1206(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringLongComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1206(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringExpDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1207(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringExpComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1207(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringGeneralDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1208(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringGeneralComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1208(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringPreciseDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1209(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringPreciseComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1209(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DoubleToStringCurrencyDot(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1210(), val).Replace(',', '.');
    }

    /// <summary>
    /// Converts a double to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string DoubleToStringCurrencyComma(double val)
    {
		if(double.IsInfinity(val))
		{
			return StringTable.StringEntry1198();
		}

		if(double.IsNaN(val))
		{
			return StringTable.StringEntry1199();
		}

		if(val == double.MaxValue)
		{
			return StringTable.StringEntry1200();
		}
		
		if(val == double.MinValue)
		{
			return StringTable.StringEntry1201();
		}
		
		return string.Format(StringTable.StringEntry1210(), val).Replace('.', ',');
    }

    /// <summary>
    /// Converts a float to a string value.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string FloatToStringDot(float val)
    {
	    // Floats take no special-value shortcut; infinity and NaN go straight through ToString.
	    return (val.ToString() ?? StringTable.LookupString2()).Replace(',', '.');
    }

    /// <summary>
    /// Converts a float to a string value.
    /// <param name="val">The value to convert.</param>
    /// </summary>
    public static string FloatToStringComma(float val)
    {
	    return (val.ToString() ?? StringTable.LookupString2()).Replace('.', ',');
    }

    /// <summary>
    /// Converts a float to a string value using a specific format.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string FloatToStringFormatDot(float val)
    {
	    return string.Format(StringTable.GetCachedString971(), val).Replace(',', '.');
	}

    /// <summary>
    /// Converts a float to a string value using a specific format.
    /// <param name="val">The value to convert.</param>
    /// </summary>
	public static string FloatToStringFormatComma(float val)
	{
		return string.Format(StringTable.GetCachedString971(), val).Replace('.', ',');
	}

    /// <summary>
    /// Converts a float to a string value using a specific format.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string FloatToStringAltDot(float val)
    {
	    return string.Format(StringTable.StringEntry1203(), val).Replace(',', '.');
	}

    /// <summary>
    /// Converts a float to a string value using a specific format.
    /// <param name="val">The value to convert.</param>
    /// </summary>
	public static string FloatToStringAltComma(float val)
	{
		return string.Format(StringTable.StringEntry1203(), val).Replace('.', ',');
	}

    /// <summary>
    /// Converts a float to a string value using a specific format.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string FloatToStringWideDot(float val)
    {
	    return string.Format(StringTable.StringEntry1204(), val).Replace(',', '.');
	}

    /// <summary>
    /// Converts a float to a string value using a specific format.
    /// <param name="val">The value to convert.</param>
    /// </summary>
	public static string FloatToStringWideComma(float val)
	{
		return string.Format(StringTable.StringEntry1204(), val).Replace('.', ',');
	}
	
	/// <summary>
	/// Converts a ticks value into a string.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static string TicksToDateString(long val)
	{
		// new DateTime throws ArgumentOutOfRangeException for ticks outside the DateTime range,
		// and the result has DateTimeKind.Unspecified.
		return DateTimeToCompactString(new DateTime(val));
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToCompactString(DateTime val)
	{
		// Hour, minute and second are padded to two digits, but year, month and day are not, so
		// month 3 appears as a single digit.
		var time = val.Hour.ToString() ?? StringTable.LookupString2();
		if(time.Length < 2)
		{
			time = StringTable.LookupString56()+time;
		}
		
		var min = val.Minute.ToString() ?? StringTable.LookupString2();
		if(min.Length < 2)
		{
			min = StringTable.LookupString56()+min;
		}
		
		var sec = val.Second.ToString() ?? StringTable.LookupString2();
		if(sec.Length < 2)
		{
			sec = StringTable.LookupString56()+sec;
		}
		
		return val.Year+StringTable.GetString564()+val.Month+StringTable.GetString564()+val.Day+StringTable.StringEntry1167()+time+StringTable.LookupString183()+min+StringTable.LookupString183()+sec;
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToStringDefaultFormat(DateTime val)
	{
		return val.ToString(StringTable.GetString630());
	}
	
	/// <summary>
	/// Converts a ticks value into a string.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static string TicksToStringDefaultFormat(long val)
	{
		var dtime = new DateTime(val);
		return dtime.ToString(StringTable.GetString630());
	}

    /// <summary>
    /// Converts a datetime's date into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToStringVariantA(DateTime val)
    {
	    return val.ToString(StringTable.StringEntry1211());
	}

    /// <summary>
    /// Converts a datetime's date into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
	public static string DateTimeToStringVariantB(DateTime val)
	{
		return val.ToString(StringTable.StringEntry1190());
	}
	
	/// <summary>
	/// Converts a ticks value into a string.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static string TicksToStringVariantB(long val)
	{
		var dtime = new DateTime(val);
		return dtime.ToString(StringTable.StringEntry1190());
	}
	
	/// <summary>
	/// Converts a ticks value into a string.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static string TicksToStringVariantC(long val)
	{
		var dtime = new DateTime(val);
		return dtime.ToString(StringTable.StringEntry1212());
	}
	
	/// <summary>
	/// Converts a ticks value into a string.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static string TicksToStringVariantD(long val)
	{
		var dtime = new DateTime(val);
		return dtime.ToString(StringTable.StringEntry1194());
	}
	
	/// <summary>
	/// Converts a ticks value into a string.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static string TicksToStringVariantE(long val)
	{
		var dtime = new DateTime(val);
		return dtime.ToString(StringTable.StringEntry1191());
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
	public static string DateTimeToStringVariantC(DateTime val)
	{
		return val.ToString(StringTable.StringEntry1212());
	}
	
	/// <summary>
	/// Converts a datetime value into a string.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	public static string DateTimeToStringVariantD(DateTime val)
	{
		return val.ToString(StringTable.StringEntry1194());
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToStringVariantF(DateTime val)
    {
	    return val.ToString(StringTable.StringEntry1185()) + StringTable.StringEntry1213();
    }

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToStringVariantG(DateTime val)
	{
		return val.ToString(StringTable.StringEntry1187());
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
	public static string DateTimeToStringVariantH(DateTime val)
	{
		return val.ToString(StringTable.StringEntry1214());
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
	public static string DateTimeToStringVariantE(DateTime val)
	{
		return val.ToString(StringTable.StringEntry1191());
	}

    /// <summary>
    /// Converts a number of seconds into a time string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
	public static string SecondsToHmsString(int val)
	{
		// 3725 seconds give 1 h, 2 min and 5 s, shown as 01, 02 and 05. Hours are not capped at
		// 24, so 90000 gives 25. Negative input gives negative parts, and "-1" is left unpadded
		// because it is already two characters.
		var hours = val/3600;
		var remSecs = val % 3600;
		var mins = remSecs / 60;
		remSecs = remSecs % 60;

		var hoursStr = hours.ToString() ?? StringTable.LookupString2();
		var minsStr = mins.ToString() ?? StringTable.LookupString2();
		var secsStr = remSecs.ToString() ?? StringTable.LookupString2();
		if(hoursStr.Length < 2)
		{
			hoursStr = StringTable.LookupString56()+hoursStr;
		}

		if(minsStr.Length < 2)
		{
			minsStr = StringTable.LookupString56()+minsStr;
		}

		if(secsStr.Length < 2)
		{
			secsStr = StringTable.LookupString56()+secsStr;
		}
		
		var returnVal = hoursStr + StringTable.LookupString183() + minsStr + StringTable.LookupString183() + secsStr;
		return returnVal;
	}

    /// <summary>
    /// Converts a number of seconds into a minutes and seconds string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
	public static string SecondsToMinuteString(int val)
	{
		// Whole hours are discarded, so 3725 gives 02 and 05 and minutes never exceed 59.
		var remSecs = val % 3600;
		var mins = remSecs / 60;
		remSecs = remSecs % 60;
		var minsStr = mins.ToString() ?? StringTable.LookupString2();
		var secsStr = remSecs.ToString() ?? StringTable.LookupString2();
		if(minsStr.Length < 2)
		{
			minsStr = StringTable.LookupString56()+minsStr;
		}

		if(secsStr.Length < 2)
		{
			secsStr = StringTable.LookupString56()+secsStr;
		}

		return minsStr + StringTable.LookupString183() + secsStr;
	}
	#endregion

    /// <summary>
    /// Converts a number of seconds into a time string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string SecondsToHmsStringAlt(int val)
    {
	    // Same split and padding as SecondsToHmsString.
	    var hours = val / 3600;
	    var remSecs = val % 3600;
		var mins = remSecs / 60;
		remSecs %= 60;
		var hoursStr = hours.ToString() ?? StringTable.LookupString2();
		var minsStr = mins.ToString() ?? StringTable.LookupString2();
		var secsStr = remSecs.ToString() ?? StringTable.LookupString2();
		if(hoursStr.Length < 2)
		{
			hoursStr = StringTable.LookupString56()+hoursStr;
		}

		if(minsStr.Length < 2)
		{
			minsStr = StringTable.LookupString56()+minsStr;
		}

		if(secsStr.Length < 2)
		{
			secsStr = StringTable.LookupString56()+secsStr;
		}

		return hoursStr + StringTable.LookupString183() + minsStr + StringTable.LookupString183() + secsStr;
	}

    #region TIMES

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToStringVariantI(DateTime val)
    {
	    return val.ToString(StringTable.StringEntry1215());
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToStringVariantJ(DateTime val)
    {
	    return val.ToString(StringTable.StringEntry1216());
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToStringVariantK(DateTime val)
    {
	    return val.ToString(StringTable.StringEntry1212());
	}

    /// <summary>
    /// Converts a datetime value into a string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string DateTimeToStringVariantL(DateTime val)
    {
	    return val.ToString(StringTable.StringEntry1217());
	}

	#endregion

	#region SEPARATOR CONVERSIONS
    /// <summary>
    /// Replaces one separator with another in the given string.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string ReplaceSeparatorForward(string val)
    {
	    // Not a strict inverse of ReplaceSeparatorBackward when the input already contains the
	    // target text, since both texts then map the same way.
	    return val.Replace(StringTable.GetString564(), StringTable.StringEntry1183());
	}

    /// <summary>
    /// Reverses the separator replacement of ReplaceSeparatorForward.
    /// </summary>
    /// <param name="val">The value to convert.</param>
    public static string ReplaceSeparatorBackward(string val)
    {
	    return val.Replace(StringTable.StringEntry1183(), StringTable.GetString564());
	}
    #endregion

    /// <summary>
    /// Converts a string to bytes.
    /// <p>Assumes that the input string is double sized chars
    /// and then converts to that to a byte array.</p>
    /// </summary>
    public static byte[] StringToUtf16Bytes(string val)
    {
	    // Copies each char's two in-memory bytes in host order with no encoder, so "AB" gives 4
	    // bytes and surrogate pairs pass through unchanged.
	    var byte_r = new byte[val.Length * 2];
	    System.Buffer.BlockCopy(val.ToCharArray(), 0, byte_r, 0, byte_r.Length);
	    return byte_r;
	}

    /// <summary>
    /// Converts bytes to a string.
    /// </summary>
    public static string Utf16BytesToString(byte[] b, int offset, int len)
    {
	    // len must be even, because c holds len / 2 chars while BlockCopy copies len bytes. Bytes
	    // are read in host order, matching StringToUtf16Bytes.
	    var c = new char[len / 2];
	    System.Buffer.BlockCopy(b, offset, c, 0, len);
	    return new string(c);
	}

    /// <summary>
    /// Converts bytes to a string using ascii encoding.
    /// </summary>
	public static string AsciiBytesToStringRef(ref byte[] b, int offset, int len)
	{
		return System.Text.Encoding.ASCII.GetString(b, offset, len);
	}
	
	#region Csv Parsing
	/// <summary>
	/// Splits a CSV into a List of strings.
	/// </summary>
	public static System.Collections.Generic.List<string> SplitByString(string val, string splitSet)
	{
		var returnVal = new System.Collections.Generic.List<string>();

		var start = new System.Collections.Generic.List<int>();
		var curInd = 0;
		var notDone = true;
		while(notDone)
		{
			// Records the index of every separator, then val.Length as a sentinel end. splitSet
			// must be non-empty: an empty separator is found at curInd every time, so curInd never
			// advances.
			var nextComma = val.IndexOf(splitSet, curInd);
			if(nextComma > -1)
			{
				start.Add(nextComma);
				curInd = nextComma + splitSet.Length;
			}else
			{
				start.Add(val.Length);
				notDone = false;
			}
		}
		
		// Empty fields are kept: "a,,b" split on "," gives "a", "", "b". A trailing separator
		// gives a trailing empty field, and text with no separator gives a single field holding
		// all of it.
		returnVal.Add(val.Substring(0, start[0]));
		for(var i = 0; i < start.Count - 1; i++)
		{
			var startInd = start[i] + splitSet.Length;
            var endInd = start[i + 1];
            returnVal.Add(val.Substring(startInd, endInd - startInd));
		}

		return returnVal;
	} 
	#endregion
}
