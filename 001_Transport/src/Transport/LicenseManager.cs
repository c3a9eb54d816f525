/*
 * Creates, stores and checks 24-character license serials that are bound to a network adapter's
 * MAC address. The decoded 15-byte layout is fixed. Byte 0 is random, bytes 1–6 hold the MAC,
 * bytes 7–9 hold three product codes and bytes 10–11 two optional codes. Bytes 12, 13 and 14 hold
 * the expiry day, month and year minus 2000. Text goes through NormalizeSerial and
 * ParseSerialLines, then ParseSerial decrypts it with the shared static key via TeaCipher. The
 * result is checked by MatchesDeviceId, IsNotExpired and MatchesProduct, which ValidateSerial
 * combines. The file-editing methods write through WriteLinesAtomic.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using App.Text;
using Toolkit;

namespace Transport;

public class LicenseManager
{
    public const int KeyLength = 24;

    /// <summary>
    /// Keeps only the hex digits, so separators such as dashes or spaces are allowed. What remains
    /// must be exactly 32 digits, which gives a 16-byte key; any other count throws
    /// ArgumentException.
    /// </summary>
    public static void SetKeyFromHex(string text)
    {
        string hex = new string((from ch in text
                                 where Uri.IsHexDigit(ch)
                                 select ch).ToArray());
        if (hex.Length != 32)
        {
            throw new ArgumentException($"{StringTable.LookupString35()}{hex.Length}{StringTable.LookupString36()}");
        }

        key = Convert.FromHexString(hex);
    }

    /// <summary>
    /// Stores the given array itself without a length check, so later changes to it by the caller
    /// affect every encode and decode.
    /// </summary>
    public static void SetKey(byte[] value)
    {
        key = value;
    }

    /// <summary>
    /// Builds the 10-byte short form: a random byte, the six MAC bytes and code1–code3. It then
    /// encodes it into 16 characters with EncodeSerial. GetMacAddressBytes must return at least six
    /// bytes.
    /// </summary>
    public static string GenerateSerial(byte code1, byte code2, byte code3)
    {
        byte[] mac = SystemInfo.GetMacAddressBytes();
        byte[] data = new byte[10];
        RandomUtil random = new();
        data[0] = random.NextByte();
        data[1] = mac[0];
        data[2] = mac[1];
        data[3] = mac[2];
        data[4] = mac[3];
        data[5] = mac[4];
        data[6] = mac[5];
        data[7] = code1;
        data[8] = code2;
        data[9] = code3;
        return EncodeSerial(data);
    }

    /// <summary>
    /// Encrypts a copy of the first 10 bytes and writes each 5-byte half as 8 five-bit digits (40
    /// bits), giving 16 characters. Input that is null or shorter than 10 bytes returns table
    /// string 2 instead.
    /// </summary>
    public static string EncodeSerial(byte[] data)
    {
        if (data == null || data.Length < 10)
        {
            return StringTable.LookupString2();
        }

        byte[] block = new byte[10];
        for (int i = 0; i < 10; i++)
        {
            block[i] = data[i];
        }

        // The two passes use arguments 0 and 2; DecodeSerial undoes them in the reverse order, 2
        // then 0.
        TeaCipher.EncryptBlock(ref block, ref block, ref key, 0);
        TeaCipher.EncryptBlock(ref block, ref block, ref key, 2);
        string result = StringTable.LookupString2();
        int[] groups = new int[5];
        for (int i = 0; i < 5; i++)
        {
            groups[i] = block[i];
        }

        result += ValueConverter.FiveBitArrayToBase32String(ValueConverter.SplitBytesTo5BitGroups(groups));
        for (int i = 0; i < 5; i++)
        {
            groups[i] = block[i + 5];
        }

        result += ValueConverter.FiveBitArrayToBase32String(ValueConverter.SplitBytesTo5BitGroups(groups));
        return result;
    }

    /// <summary>
    /// The inverse of EncodeSerial: it reads two 8-character halves. A serial of 15 characters or
    /// fewer skips decoding and decryption and returns 10 zero bytes.
    /// </summary>
    public static byte[] DecodeSerial(string serial)
    {
        byte[] data = new byte[10];
        if (serial.Length > 15)
        {
            int[] groups = ValueConverter.JoinFiveBitGroupsToBytes(ValueConverter.Base32StringToDigits(serial.Substring(0, 8)));
            for (int i = 0; i < 5; i++)
            {
                data[i] = (byte)groups[i];
            }

            groups = ValueConverter.JoinFiveBitGroupsToBytes(ValueConverter.Base32StringToDigits(serial.Substring(8, 8)));
            for (int i = 0; i < 5; i++)
            {
                data[i + 5] = (byte)groups[i];
            }

            TeaCipher.DecryptBlock(ref data, ref data, ref key, 2);
            TeaCipher.DecryptBlock(ref data, ref data, ref key, 0);
        }

        return data;
    }

    /// <summary>
    /// Joins the 10-byte short form with 5 more bytes (codes 4 and 5, then day, month and year
    /// offset) into the 15-byte layout that FormatSerial expects. head needs at least 10 bytes and
    /// tail at least 5.
    /// </summary>
    public static byte[] CombineParts(byte[] head, byte[] tail)
    {
        byte[] result = new byte[15];
        for (int i = 0; i < 10; i++)
        {
            result[i] = head[i];
        }

        for (int i = 0; i < 5; i++)
        {
            result[i + 10] = tail[i];
        }

        return result;
    }

    /// <summary>
    /// Encrypts with arguments 0 then 7 and splits the 15 bytes into three 5-byte groups of 8
    /// digits each, giving the 24-character serial. The same array is passed as both source and
    /// destination of the encryption.
    /// </summary>
    public static string FormatSerial(byte[] data)
    {
        string result = StringTable.LookupString2();
        int[] first = new int[5];
        int[] second = new int[5];
        int[] third = new int[5];
        TeaCipher.EncryptBlock(ref data, ref data, ref key, 0);
        TeaCipher.EncryptBlock(ref data, ref data, ref key, 7);
        for (int i = 0; i < 5; i++)
        {
            first[i] = data[i];
        }

        int[] groups = ValueConverter.SplitBytesTo5BitGroups(first);
        result += ValueConverter.FiveBitArrayToBase32String(groups);

        for (int i = 0; i < 5; i++)
        {
            second[i] = data[i + 5];
        }

        groups = ValueConverter.SplitBytesTo5BitGroups(second);
        result += ValueConverter.FiveBitArrayToBase32String(groups);
        for (int i = 0; i < 5; i++)
        {
            third[i] = data[i + 10];
        }

        groups = ValueConverter.SplitBytesTo5BitGroups(third);
        result += ValueConverter.FiveBitArrayToBase32String(groups);
        return result;
    }

    /// <summary>
    /// Reads three 8-character groups at offsets 0, 8 and 16, then decrypts in the reverse order of
    /// FormatSerial (7, then 0). Input that is null or shorter than 24 characters returns 15 zero
    /// bytes, not null.
    /// </summary>
    public static byte[] ParseSerial(string serial)
    {
        byte[] data = new byte[15];
        if (serial == null || serial.Length < 24)
        {
            return data;
        }

        int[] groups = ValueConverter.JoinFiveBitGroupsToBytes(ValueConverter.Base32StringToDigits(serial.Substring(0, 8)));
        for (int i = 0; i < 5; i++)
        {
            data[i] = (byte)groups[i];
        }

        groups = ValueConverter.JoinFiveBitGroupsToBytes(ValueConverter.Base32StringToDigits(serial.Substring(8, 8)));
        for (int i = 0; i < 5; i++)
        {
            data[i + 5] = (byte)groups[i];
        }

        groups = ValueConverter.JoinFiveBitGroupsToBytes(ValueConverter.Base32StringToDigits(serial.Substring(16, 8)));
        for (int i = 0; i < 5; i++)
        {
            data[i + 10] = (byte)groups[i];
        }

        TeaCipher.DecryptBlock(ref data, ref data, ref key, 7);
        TeaCipher.DecryptBlock(ref data, ref data, ref key, 0);
        return data;
    }

    /// <summary>
    /// Compares decoded bytes 1–6 with this machine's MAC bytes 0–5; data must therefore hold at
    /// least 7 bytes.
    /// </summary>
    public static bool MatchesDeviceId(byte[] data)
    {
        byte[] mac = SystemInfo.GetMacAddressBytes();
        for (int i = 0; i < 6; i++)
        {
            if (mac[i] != data[1 + i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks only product codes 7–9. Device and expiry are not checked; IsValidSerial2 with three
    /// codes adds those.
    /// </summary>
    public static bool IsValidSerial(byte[] data, byte code1, byte code2, byte code3)
    {
        return MatchesProduct(data, code1, code2, code3, -1, -1);
    }

    /// <summary>
    /// Byte 14 is the year offset from 2000, byte 13 the month and byte 12 the day. A month of 0 or
    /// a day past the month's end makes the DateTime constructor throw, and ValidateSerial catches
    /// that as invalid.
    /// </summary>
    public static bool IsNotExpired(byte[] data)
    {
        int year = data[14];
        int month = data[13];
        int day = data[12];
        DateTime expiry = new DateTime(2000 + year, month, day);
        // The expiry is midnight at the start of the stored day, so any time after that midnight
        // already counts as expired.
        if (DateTime.Now.Ticks > expiry.Ticks)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true at the first normalized line that passes the full device, expiry and product
    /// check. A negative code4 or code5 means that code is not compared, and any exception yields
    /// false.
    /// </summary>
    private static bool ContainsValidSerialCore(string path, byte code1, byte code2, byte code3, int code4, int code5)
    {
        try
        {
            string[] lines = ReadSerialLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                byte[] data = ParseLineToBytes(lines[i]);
                if (ValidateSerial(data, code1, code2, code3, code4, code5))
                {
                    return true;
                }
            }

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool ContainsValidSerial(string path, byte code1, byte code2, byte code3)
    {
        return ContainsValidSerialCore(path, code1, code2, code3, -1, -1);
    }

    public static bool ContainsValidSerial(string path, byte code1, byte code2, byte code3, byte code4)
    {
        return ContainsValidSerialCore(path, code1, code2, code3, (int)code4, -1);
    }

    public static bool ContainsValidSerial(string path, byte code1, byte code2, byte code3, byte code4, byte code5)
    {
        return ContainsValidSerialCore(path, code1, code2, code3, (int)code4, (int)code5);
    }

    /// <summary>
    /// Returns the first decodable serial in the file, valid or not, or null if there is none.
    /// Because ParseSerial always returns 15 bytes for a normalized line, this is in effect the
    /// first line that normalizes.
    /// </summary>
    public static byte[] FindFirstSerialInFile(string path)
    {
        try
        {
            string[] lines = ReadSerialLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                byte[] data = ParseLineToBytes(lines[i]);
                if (data != null)
                {
                    return data;
                }
            }

            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// StreamWriter opened on a path overwrites an existing file, so this replaces the whole file
    /// with one line.
    /// </summary>
    public static void WriteTextFile(string path, string text)
    {
        using StreamWriter streamWriter = new StreamWriter(path);
        streamWriter.WriteLine(text);
    }

    /// <summary>
    /// Accepts 32 characters (0–9 and A–V), one for each value of a five-bit digit. NormalizeSerial
    /// has already upper-cased lowercase input.
    /// </summary>
    private static bool IsSerialChar(char ch)
    {
        if (ch >= '0' && ch <= '9')
        {
            return true;
        }

        if (ch >= 'A' && ch <= 'V')
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Cuts the line at the first ';' or '#', drops whitespace and dashes, and upper-cases the
    /// rest. It returns the first 24 characters, or null if fewer remain or any of them is outside
    /// 0–9 and A–V. For example, "0123-4567-89ab-cdef-ghij-klmn ; note" gives
    /// "0123456789ABCDEFGHIJKLMN". Characters past the 24th are ignored.
    /// </summary>
    public static string NormalizeSerial(string line)
    {
        if (line == null)
        {
            return null;
        }

        string text = line;
        int commentIndex = text.IndexOfAny(new char[2] { ';', '#' });
        if (commentIndex >= 0)
        {
            text = text.Substring(0, commentIndex);
        }

        StringBuilder builder = new();
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (!char.IsWhiteSpace(ch) && ch != '-')
            {
                builder.Append(char.ToUpperInvariant(ch));
            }
        }

        if (builder.Length < 24)
        {
            return null;
        }

        string serial = builder.ToString(0, 24);
        for (int i = 0; i < serial.Length; i++)
        {
            if (!IsSerialChar(serial[i]))
            {
                return null;
            }
        }

        return serial;
    }

    /// <summary>
    /// Normalizes line endings (after replacing table string 37 with string 38) and returns the
    /// normalized serial of each line. Lines that don't normalize are skipped. Null text gives an
    /// empty array.
    /// </summary>
    public static string[] ParseSerialLines(string text)
    {
        List<string> serials = new();
        if (text == null)
        {
            return serials.ToArray();
        }

        string[] lines = text.Replace(StringTable.LookupString37(), StringTable.LookupString38()).Replace('\r', '\n').Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string serial = NormalizeSerial(lines[i]);
            if (serial != null)
            {
                serials.Add(serial);
            }
        }

        return serials.ToArray();
    }

    /// <summary>
    /// A read failure, including a missing file, returns an empty array, so callers see no serials
    /// instead of an exception.
    /// </summary>
    public static string[] ReadSerialLines(string path)
    {
        try
        {
            string text = File.ReadAllText(path);
            return ParseSerialLines(text);
        }
        catch (Exception)
        {
            return new string[0];
        }
    }

    /// <summary>
    /// Normalizes the first serial in the text and decodes it to 15 bytes. It returns null when the
    /// line holds no serial or when decoding throws.
    /// </summary>
    public static byte[] ParseLineToBytes(string line)
    {
        try
        {
            if (line == null)
            {
                return null;
            }

            string[] serials = ParseSerialLines(line);
            if (serials.Length == 0)
            {
                return null;
            }

            return ParseSerial(serials[0]);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Decodes every serial in the file; lines that fail are left out.
    /// </summary>
    public static byte[][] ReadSerialsFromFile(string path)
    {
        string[] lines = ReadSerialLines(path);
        List<byte[]> result = new();
        for (int i = 0; i < lines.Length; i++)
        {
            byte[] data = ParseLineToBytes(lines[i]);
            if (data != null)
            {
                result.Add(data);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Compares bytes 7–9 with code1–code3. code4 and code5 are compared with bytes 10 and 11 only
    /// when they are 0 or more, and -1 means "any".
    /// </summary>
    private static bool MatchesProduct(byte[] data, byte code1, byte code2, byte code3, int code4, int code5)
    {
        if (data == null || data.Length < 10)
        {
            return false;
        }

        if (data[7] != code1)
        {
            return false;
        }

        if (data[8] != code2)
        {
            return false;
        }

        if (data[9] != code3)
        {
            return false;
        }

        if (code4 < 0 && code5 < 0)
        {
            return true;
        }

        // Bytes 10 and 11 exist only in the 15-byte form, so a 10-byte short form fails whenever
        // code4 or code5 is requested.
        if (data.Length < 12)
        {
            return false;
        }

        if (code4 >= 0 && data[10] != (byte)code4)
        {
            return false;
        }

        if (code5 >= 0 && data[11] != (byte)code5)
        {
            return false;
        }

        return true;
    }

    public static bool IsValidSerial(byte[] data, byte code1, byte code2, byte code3, byte code4)
    {
        return MatchesProduct(data, code1, code2, code3, (int)code4, -1);
    }

    public static bool IsValidSerial(byte[] data, byte code1, byte code2, byte code3, byte code4, byte code5)
    {
        return MatchesProduct(data, code1, code2, code3, (int)code4, (int)code5);
    }

    /// <summary>
    /// This five-code overload checks product codes only, not device or expiry; IsValidSerial3 is
    /// the full check with five codes.
    /// </summary>
    public static bool IsValidSerial2(byte[] data, byte code1, byte code2, byte code3, byte code4, byte code5)
    {
        return MatchesProduct(data, code1, code2, code3, (int)code4, (int)code5);
    }

    /// <summary>
    /// Both arrays must be in the 15-byte form. Data matches when its bytes 7–11 equal the
    /// reference's bytes 7–11; the device and expiry bytes are ignored.
    /// </summary>
    public static bool IsValidAgainstKey(byte[] data, byte[] reference)
    {
        if (data == null || reference == null || data.Length < 15 || reference.Length < 15)
        {
            return false;
        }

        return MatchesProduct(data, reference[7], reference[8], reference[9], (int)reference[10], (int)reference[11]);
    }

    /// <summary>
    /// The full check in this order: device, expiry, product codes. Anything shorter than 15 bytes
    /// fails, because the expiry bytes 12–14 are needed.
    /// </summary>
    private static bool ValidateSerial(byte[] data, byte code1, byte code2, byte code3, int code4, int code5)
    {
        if (data == null || data.Length < 15)
        {
            return false;
        }

        try
        {
            if (!MatchesDeviceId(data))
            {
                return false;
            }

            if (!IsNotExpired(data))
            {
                return false;
            }

            if (!MatchesProduct(data, code1, code2, code3, code4, code5))
            {
                return false;
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool IsValidSerial2(byte[] data, byte code1, byte code2, byte code3)
    {
        return ValidateSerial(data, code1, code2, code3, -1, -1);
    }

    public static bool IsValidSerial2(byte[] data, byte code1, byte code2, byte code3, byte code4)
    {
        return ValidateSerial(data, code1, code2, code3, (int)code4, -1);
    }

    public static bool IsValidSerial3(byte[] data, byte code1, byte code2, byte code3, byte code4, byte code5)
    {
        return ValidateSerial(data, code1, code2, code3, (int)code4, (int)code5);
    }

    /// <summary>
    /// Returns the first serial in file order that passes the full check, or null.
    /// </summary>
    private static byte[] FindSerialCore(string path, byte code1, byte code2, byte code3, int code4, int code5)
    {
        byte[][] serials = ReadSerialsFromFile(path);
        for (int i = 0; i < serials.Length; i++)
        {
            if (ValidateSerial(serials[i], code1, code2, code3, code4, code5))
            {
                return serials[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Keeps every fully valid serial in file order; the result is empty when none pass or the file
    /// can't be read.
    /// </summary>
    private static byte[][] FindAllSerialsCore(string path, byte code1, byte code2, byte code3, int code4, int code5)
    {
        byte[][] serials = ReadSerialsFromFile(path);
        List<byte[]> result = new();
        for (int i = 0; i < serials.Length; i++)
        {
            if (ValidateSerial(serials[i], code1, code2, code3, code4, code5))
            {
                result.Add(serials[i]);
            }
        }

        return result.ToArray();
    }

    public static byte[] FindSerial(string path, byte code1, byte code2, byte code3)
    {
        return FindSerialCore(path, code1, code2, code3, -1, -1);
    }

    public static byte[] FindSerial(string path, byte code1, byte code2, byte code3, byte code4)
    {
        return FindSerialCore(path, code1, code2, code3, (int)code4, -1);
    }

    public static byte[] FindSerial(string path, byte code1, byte code2, byte code3, byte code4, byte code5)
    {
        return FindSerialCore(path, code1, code2, code3, (int)code4, (int)code5);
    }

    public static byte[][] FindAllSerials(string path, byte code1, byte code2, byte code3)
    {
        return FindAllSerialsCore(path, code1, code2, code3, -1, -1);
    }

    public static byte[][] FindAllSerials(string path, byte code1, byte code2, byte code3, byte code4)
    {
        return FindAllSerialsCore(path, code1, code2, code3, (int)code4, -1);
    }

    public static byte[][] FindAllSerials(string path, byte code1, byte code2, byte code3, byte code4, byte code5)
    {
        return FindAllSerialsCore(path, code1, code2, code3, (int)code4, (int)code5);
    }

    /// <summary>
    /// Collects each distinct (byte 10, byte 11) pair among the fully valid serials, in the order
    /// first seen. For example, pairs (4,5), (4,5) and (6,0) give two entries.
    /// </summary>
    public static byte[][] ListDistinctSerialPairs(string path, byte code1, byte code2, byte code3)
    {
        byte[][] serials = FindAllSerials(path, code1, code2, code3);
        List<byte[]> pairs = new();
        for (int i = 0; i < serials.Length; i++)
        {
            byte first = serials[i][10];
            byte second = serials[i][11];
            bool found = false;
            for (int j = 0; j < pairs.Count; j++)
            {
                if (pairs[j][0] == first && pairs[j][1] == second)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                pairs.Add(new byte[2] { first, second });
            }
        }

        return pairs.ToArray();
    }

    /// <summary>
    /// Returns the first serial that passes the full check. Otherwise it returns the first one
    /// whose product codes match, even if the device or expiry fails, or null when none match.
    /// </summary>
    public static byte[] FindBestSerial(string path, byte code1, byte code2, byte code3)
    {
        byte[][] serials = ReadSerialsFromFile(path);
        byte[] fallback = null;
        for (int i = 0; i < serials.Length; i++)
        {
            if (IsValidSerial(serials[i], code1, code2, code3))
            {
                if (IsValidSerial2(serials[i], code1, code2, code3))
                {
                    return serials[i];
                }

                if (fallback == null)
                {
                    fallback = serials[i];
                }
            }
        }

        return fallback;
    }

    /// <summary>
    /// Works on raw lines and returns the index of the first one whose serial matches the product
    /// codes. Device and expiry are not checked, and the result is -1 when nothing matches.
    /// </summary>
    public static int IndexOfSerial(string[] lines, byte code1, byte code2, byte code3)
    {
        if (lines == null)
        {
            return -1;
        }

        for (int i = 0; i < lines.Length; i++)
        {
            byte[] data = ParseLineToBytes(lines[i]);
            if (data != null && IsValidSerial(data, code1, code2, code3))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Matches on bytes 7–11 of the reference, the same rule AddOrReplaceSerial uses to find a line
    /// to replace.
    /// </summary>
    public static int IndexOfSerial(string[] lines, byte[] reference)
    {
        if (lines == null || reference == null)
        {
            return -1;
        }

        for (int i = 0; i < lines.Length; i++)
        {
            byte[] data = ParseLineToBytes(lines[i]);
            if (data != null && IsValidAgainstKey(data, reference))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Writes all lines to a temporary file next to the target and then swaps it in, so a failed
    /// write leaves the old file untouched.
    /// </summary>
    private static void WriteLinesAtomic(string path, List<string> lines)
    {
        string tempPath = path + StringTable.LookupString39();
        using (StreamWriter streamWriter = new(tempPath))
        {
            for (int i = 0; i < lines.Count; i++)
            {
                streamWriter.WriteLine(lines[i]);
            }
        }

        // File.Replace needs an existing destination, so a new file is moved into place instead;
        // exceptions from either call reach the caller.
        if (File.Exists(path))
        {
            File.Replace(tempPath, path, null, ignoreMetadataErrors: true);
        }
        else
        {
            File.Move(tempPath, path);
        }

        // Cleanup is best effort; a leftover temporary file is not an error.
        try
        {
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Overwrites the file with only the normalized serials, so comments, dashes and entries that
    /// don't normalize are dropped.
    /// </summary>
    public static void WriteSerials(string path, string[] serials)
    {
        List<string> lines = new();
        if (serials != null)
        {
            for (int i = 0; i < serials.Length; i++)
            {
                string serial = ((serials[i] == null) ? null : NormalizeSerial(serials[i]));
                if (serial != null)
                {
                    lines.Add(serial);
                }
            }
        }

        WriteLinesAtomic(path, lines);
    }

    /// <summary>
    /// Throws ArgumentException if the serial doesn't normalize or decode. Otherwise it replaces
    /// the first line whose serial has the same codes in bytes 7–11, or appends the serial. Returns
    /// true only for a replacement; the file is rewritten in both cases.
    /// </summary>
    public static bool AddOrReplaceSerial(string path, string serial)
    {
        string normalized = NormalizeSerial(serial);
        if (normalized == null)
        {
            throw new ArgumentException(StringTable.LookupString40(), StringTable.LookupString41());
        }

        byte[] data = ParseLineToBytes(normalized);
        if (data == null)
        {
            throw new ArgumentException(StringTable.LookupString42(), StringTable.LookupString41());
        }

        List<string> lines = new();
        if (File.Exists(path))
        {
            lines.AddRange(File.ReadAllLines(path));
        }

        int index = -1;
        // The index < 0 condition stops the scan at the first match, so later lines with the same
        // codes stay unchanged.
        for (int i = 0; i < lines.Count && index < 0; i++)
        {
            string existing = NormalizeSerial(lines[i]);
            if (existing != null)
            {
                byte[] existingData = ParseLineToBytes(existing);
                if (existingData != null && IsValidAgainstKey(existingData, data))
                {
                    index = i;
                }
            }
        }

        bool replaced = index >= 0;
        if (replaced)
        {
            // The stored line is the normalized serial, with dashes removed; any comment on the
            // old line is kept.
            lines[index] = KeepLineComment(lines[index], normalized);
        }
        else
        {
            lines.Add(normalized);
        }

        WriteLinesAtomic(path, lines);
        return replaced;
    }

    /// <summary>
    /// Appends table string 43 and the old line's text from its first ';' or '#' to the new serial.
    /// With no comment, only the serial is returned.
    /// </summary>
    private static string KeepLineComment(string oldLine, string serial)
    {
        if (oldLine == null)
        {
            return serial;
        }

        int commentIndex = oldLine.IndexOfAny(new char[2] { ';', '#' });
        if (commentIndex < 0)
        {
            return serial;
        }

        return serial + StringTable.LookupString43() + oldLine.Substring(commentIndex);
    }

    /// <summary>
    /// Removes every line whose normalized serial equals the given one, so dashes, case and
    /// comments don't affect the match. The file is rewritten only if a line was removed.
    /// </summary>
    public static bool RemoveSerial(string path, string serial)
    {
        string normalized = NormalizeSerial(serial);
        if (normalized == null)
        {
            return false;
        }

        if (!File.Exists(path))
        {
            return false;
        }

        string[] lines = File.ReadAllLines(path);
        List<string> kept = new();
        bool removed = false;
        for (int i = 0; i < lines.Length; i++)
        {
            if (NormalizeSerial(lines[i]) == normalized)
            {
                removed = true;
            }
            else
            {
                kept.Add(lines[i]);
            }
        }

        if (removed)
        {
            WriteLinesAtomic(path, kept);
        }

        return removed;
    }

    /// <summary>
    /// Builds a full serial from this machine's MAC and codes 1, 2, 3, 4, 5, writes it to a file
    /// and reads it back. If validation fails, it prints which check failed.
    /// </summary>
    public static void RunSelfTest()
    {
        byte[] head = DecodeSerial(GenerateSerial(1, 2, 3));
        byte[] tail = new byte[5] { 4, 5, 31, 12, 0 };
        // The expiry is day 31 of month 12 of next year: if the current year is Y, byte 14 is Y +
        // 1 − 2000.
        tail[4] = (byte)(DateTime.Now.Year + 1 - 2000);
        string serial = FormatSerial(CombineParts(head, tail));
        WriteTextFile(StringTable.LookupString44(), serial);
        bool valid = ContainsValidSerial(StringTable.LookupString44(), 1, 2, 3);
        Console.WriteLine(StringTable.LookupString45() + valid);
        byte[] data = FindFirstSerialInFile(StringTable.LookupString44());
        if (data == null)
        {
            Console.WriteLine(StringTable.LookupString46());
            return;
        }

        Console.Write(StringTable.LookupString47());
        for (int i = 0; i < 15; i++)
        {
            Console.Write(data[i] + StringTable.LookupString15());
        }

        Console.WriteLine();
        // Only a failed full check prints the reason, by running the three tests ValidateSerial
        // combines one at a time.
        if (!valid)
        {
            if (!MatchesDeviceId(data))
            {
                Console.WriteLine(StringTable.LookupString48());
            }

            if (!IsNotExpired(data))
            {
                Console.WriteLine(StringTable.LookupString49());
            }

            if (!IsValidSerial(data, 1, 2, 3))
            {
                Console.WriteLine(StringTable.LookupString50());
            }
        }
    }

    /// <summary>
    /// The one key shared by every encode and decode; SetKey and SetKeyFromHex replace it, and
    /// serials decode correctly only with the key that encoded them.
    /// </summary>
    private static byte[] key = new byte[16]
    {
        0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07,
        0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
    };
}
