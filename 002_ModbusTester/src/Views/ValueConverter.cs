/*
 * Converts between 16-bit register words and typed values shown as text. Every conversion passes
 * through a big-endian byte array. ToBytes reorders words and bytes according to WordOrder,
 * FormatValue reads the value from those bytes with BinaryPrimitives, and ParseValue writes the
 * parsed value big-endian and hands the bytes to ToRegisters, which undoes the same reordering.
 * ParseValues and ParseBits split free text into tokens for lists of values or bits. The private
 * parsers remove some separator strings and accept prefixed hex and comma decimals, and integer
 * input is range-checked before any cast.
 */
using System;
using System.Collections.Generic;
using App;

namespace ModbusTester.Views
{
    /// <summary>Conversion between tag values and 16-bit registers.</summary>
    public static class ValueConverter
    {
        /// <summary>
        /// All enum values, fetched once and ordered by their underlying value.
        /// </summary>
        public static readonly ValueFormat[] ValueFormats = Enum.GetValues<ValueFormat>();
        public static readonly WordOrder[] WordOrders = Enum.GetValues<WordOrder>();

        /// <summary>
        /// Display name for each format. Only the Hex16 and Binary16 names are localized, and
        /// unknown values fall back to the enum name.
        /// </summary>
        public static string FormatName(ValueFormat format) => format switch
        {
            ValueFormat.UInt16 => StringCache.CachedText687(),
            ValueFormat.Int16 => StringCache.CachedText688(),
            ValueFormat.Hex16 => LanguageSettings.Localize(StringCache.CachedText689(), StringCache.CachedText690()),
            ValueFormat.Binary16 => LanguageSettings.Localize(StringCache.CachedText691(), StringCache.CachedText692()),
            ValueFormat.Ascii => StringCache.CachedText693(),
            ValueFormat.Int32 => StringCache.CachedText694(),
            ValueFormat.UInt32 => StringCache.CachedText695(),
            ValueFormat.Float32 => StringCache.CachedText696(),
            ValueFormat.Int64 => StringCache.CachedText697(),
            ValueFormat.UInt64 => StringCache.CachedText698(),
            ValueFormat.Float64 => StringCache.CachedText699(),
            _ => format.ToString()
        };
        public static string WordOrderName(WordOrder order) => order switch
        {
            WordOrder.ABCD => StringCache.CachedText700(),
            WordOrder.CDAB => StringCache.CachedText701(),
            WordOrder.BADC => StringCache.CachedText702(),
            WordOrder.DCBA => StringCache.CachedText703(),
            _ => order.ToString()
        };

        /// <summary>
        /// Registers per value: 2 for the 32-bit formats, 4 for the 64-bit ones and 1 for the rest,
        /// Ascii included, although Ascii text may span more registers.
        /// </summary>
        public static int RegisterCount(ValueFormat format) => format switch { ValueFormat.UInt32 or ValueFormat.Int32 or ValueFormat.Float32 => 2, ValueFormat.UInt64 or ValueFormat.Int64 or ValueFormat.Float64 => 4, _ => 1 };
        public static bool IsFloat(ValueFormat format) => format is ValueFormat.Float32 or ValueFormat.Float64;
        /// <summary>
        /// Together, the two flags define the four orders: ABCD has neither, CDAB swaps words, BADC
        /// swaps bytes and DCBA swaps both.
        /// </summary>
        private static bool IsByteSwapped(WordOrder order) => order is WordOrder.BADC or WordOrder.DCBA;
        private static bool IsWordSwapped(WordOrder order) => order is WordOrder.CDAB or WordOrder.DCBA;
        /// <summary>
        /// Builds the byte sequence that a big-endian read turns into the value. For words [0x1234,
        /// 0x5678]: ABCD gives 12 34 56 78, CDAB gives 56 78 12 34, BADC gives 34 12 78 56 and DCBA
        /// gives 78 56 34 12. Word swapping reverses the whole word list, not just pairs.
        /// </summary>
        public static byte[] ToBytes(ReadOnlySpan<ushort> words, WordOrder order)
        {
            byte[] bytes = new byte[words.Length * 2];
            for (int i = 0; i < words.Length; i++)
            {
                ushort word = words[IsWordSwapped(order) ? words.Length - 1 - i : i];
                // The byte cast keeps only the low 8 bits, so word >> 8 yields the high byte and
                // word alone the low byte.
                bytes[i * 2] = (byte)(IsByteSwapped(order) ? word : word >> 8);
                bytes[i * 2 + 1] = (byte)(IsByteSwapped(order) ? word >> 8 : word);
            }
            return bytes;
        }
        /// <summary>
        /// Inverse of ToBytes for the same order. An odd trailing byte is ignored because wordCount
        /// rounds down. With CDAB, bytes 56 78 12 34 give back [0x1234, 0x5678].
        /// </summary>
        public static ushort[] ToRegisters(ReadOnlySpan<byte> bytes, WordOrder order)
        {
            int wordCount = bytes.Length / 2;
            ushort[] words = new ushort[wordCount];
            for (int i = 0; i < wordCount; i++)
            {
                ushort word = IsByteSwapped(order) ? (ushort)(bytes[i * 2] | bytes[i * 2 + 1] << 8) : (ushort)(bytes[i * 2] << 8 | bytes[i * 2 + 1]);
                // Word swapping writes from the end of the array, matching the reversed reads in
                // ToBytes.
                words[IsWordSwapped(order) ? wordCount - 1 - i : i] = word;
            }
            return words;
        }

        /// <summary>
        /// The value is read from the start of the reordered bytes. Too few words for the format
        /// makes BinaryPrimitives throw, and extra bytes beyond the format's size are ignored.
        /// </summary>
        public static string FormatValue(ReadOnlySpan<ushort> words, ValueFormat format, WordOrder order)
        {
            byte[] bytes = ToBytes(words, order);
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            switch (format)
            {
                case ValueFormat.UInt16: { ushort value = System.Buffers.Binary.BinaryPrimitives.ReadUInt16BigEndian(bytes); return value.ToString(culture); }
                case ValueFormat.Int16: { short value = System.Buffers.Binary.BinaryPrimitives.ReadInt16BigEndian(bytes); return value.ToString(culture); }
                // Hex16 output is the prefix string followed by the value in the format from the
                // cache.
                case ValueFormat.Hex16: { ushort value = System.Buffers.Binary.BinaryPrimitives.ReadUInt16BigEndian(bytes); return StringCache.CachedText704() + value.ToString(StringCache.CachedText682()); }
                case ValueFormat.Binary16:
                    {
                        // Padding to 16 digits keeps the four 4-bit groups aligned; for example, 5
                        // becomes 0000, 0000, 0000 and 0101.
                        string binary = Convert.ToString(System.Buffers.Binary.BinaryPrimitives.ReadUInt16BigEndian(bytes), 2).PadLeft(16, '0');
                        return binary.Substring(0, 4) + StringCache.CachedText433() + binary.Substring(4, 4) + StringCache.CachedText433() + binary.Substring(8, 4) + StringCache.CachedText433() + binary.Substring(12);
                    }
                case ValueFormat.Ascii:
                    {
                        System.Text.StringBuilder builder = new System.Text.StringBuilder(StringCache.CachedText705());
                        // Bytes below 32 or from 127 up are shown as character 183, so control and
                        // non-ASCII bytes never enter the text.
                        foreach (byte by in bytes) { builder.Append(by < 32 || by >= 127 ? (char)183 : (char)by); }
                        return builder.Append((char)34).ToString();
                    }
                case ValueFormat.Int32: { int value = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes); return value.ToString(culture); }
                case ValueFormat.UInt32: return System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(bytes).ToString(culture);
                case ValueFormat.Float32: return System.Buffers.Binary.BinaryPrimitives.ReadSingleBigEndian(bytes).ToString(StringCache.CachedText706(), culture);
                case ValueFormat.Int64: return System.Buffers.Binary.BinaryPrimitives.ReadInt64BigEndian(bytes).ToString(culture);
                case ValueFormat.UInt64: return System.Buffers.Binary.BinaryPrimitives.ReadUInt64BigEndian(bytes).ToString(culture);
                case ValueFormat.Float64: return System.Buffers.Binary.BinaryPrimitives.ReadDoubleBigEndian(bytes).ToString(StringCache.CachedText707(), culture);
                default: return StringCache.CachedText0();
            }
        }
        /// <summary>
        /// Returns the registers for one value. Empty or blank text throws FormatException. Apart
        /// from Ascii, the result always has RegisterCount(format) words.
        /// </summary>
        public static ushort[] ParseValue(string text, ValueFormat format, WordOrder order)
        {
            string trimmed = text.Trim();
            if (trimmed.Length == 0) { throw new FormatException(LanguageSettings.Localize(StringCache.CachedText708(), StringCache.CachedText709())); }
            // Zero-filled buffer sized for the format, written big-endian by the cases below and
            // reordered by ToRegisters.
            byte[] encoded = new byte[RegisterCount(format) * 2];
            switch (format)
            {
                case ValueFormat.Ascii:
                    // Ascii takes any length. Characters 34 are trimmed from both ends, and an odd
                    // length is padded by one cached string so the bytes fill whole registers.
                    string ascii = trimmed.Trim((char)34);
                    byte[] bytes = System.Text.Encoding.ASCII.GetBytes(ascii.Length % 2 == 0 ? ascii : ascii + StringCache.CachedText710());
                    return ToRegisters(bytes, order);
                // Removes separator strings, then parses base 2. Convert.ToUInt16 throws on
                // non-binary digits or on more than 16 bits.
                case ValueFormat.Binary16: System.Buffers.Binary.BinaryPrimitives.WriteUInt16BigEndian(encoded, Convert.ToUInt16(trimmed.Replace(StringCache.CachedText433(), StringCache.CachedText0()).Replace(StringCache.CachedText711(), StringCache.CachedText0()).Replace(StringCache.CachedText712(), StringCache.CachedText0()), 2)); break;
                case ValueFormat.Float32: System.Buffers.Binary.BinaryPrimitives.WriteSingleBigEndian(encoded, (float)ParseDouble(trimmed)); break;
                case ValueFormat.Float64: System.Buffers.Binary.BinaryPrimitives.WriteDoubleBigEndian(encoded, ParseDouble(trimmed)); break;
                // NormalizeHex removes any prefix or trailing h, and re-adding the prefix makes
                // ParseInteger take its hex branch; the range then caps the value at 65535.
                case ValueFormat.Hex16: System.Buffers.Binary.BinaryPrimitives.WriteUInt16BigEndian(encoded, (ushort)ParseInteger(StringCache.CachedText704() + NormalizeHex(trimmed), decimal.Zero, new decimal(65535))); break;
                case ValueFormat.UInt16: System.Buffers.Binary.BinaryPrimitives.WriteUInt16BigEndian(encoded, (ushort)ParseInteger(trimmed, decimal.Zero, new decimal(65535))); break;
                // Accepts both signed and unsigned 16-bit input. For example, 65535 becomes short
                // -1 through the unchecked cast and is written as FF FF, the same bits as -1.
                case ValueFormat.Int16: System.Buffers.Binary.BinaryPrimitives.WriteInt16BigEndian(encoded, unchecked((short)(int)ParseInteger(trimmed, new decimal(-32768), new decimal(65535)))); break;
                // The same dual range for 32 bits. For example, 4294967295 passes through long and
                // wraps to int -1.
                case ValueFormat.Int32: System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(encoded, unchecked((int)(long)ParseInteger(trimmed, new decimal(int.MinValue), new decimal(uint.MaxValue)))); break;
                case ValueFormat.UInt32: System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(encoded, (uint)ParseInteger(trimmed, decimal.Zero, new decimal(uint.MaxValue))); break;
                case ValueFormat.Int64:
                    {
                        decimal wide = ParseInteger(trimmed, new decimal(long.MinValue), new decimal(ulong.MaxValue));
                        // Negative values cast directly. Positive values go through ulong, so
                        // values above long.MaxValue wrap to the matching negative bit pattern.
                        System.Buffers.Binary.BinaryPrimitives.WriteInt64BigEndian(encoded, wide < 0 ? (long)wide : unchecked((long)(ulong)wide));
                        break;
                    }
                case ValueFormat.UInt64: System.Buffers.Binary.BinaryPrimitives.WriteUInt64BigEndian(encoded, (ulong)ParseInteger(trimmed, decimal.Zero, new decimal(ulong.MaxValue))); break;
            }
            return ToRegisters(encoded, order);
        }
        /// <summary>
        /// Ascii text is always one value, so separators inside it are kept. Other formats join the
        /// registers of each token, so "1 2" as Int32 gives four registers.
        /// </summary>
        public static ushort[] ParseValues(string text, ValueFormat format, WordOrder order)
        {
            if (format == ValueFormat.Ascii) { return ParseValue(text, format, order); }
            List<ushort> registers = new List<ushort>();
            // Commas separate tokens except for floats, where a comma may be the decimal point, so
            // "1,5;2" as Float32 parses 1.5 and 2.
            foreach (string item in SplitTokens(text, !IsFloat(format))) { registers.AddRange(ParseValue(item, format, order)); }
            if (registers.Count == 0) { throw new FormatException(LanguageSettings.Localize(StringCache.CachedText713(), StringCache.CachedText714())); }
            return registers.ToArray();
        }
        public static bool[] ParseBits(string text)
        {
            List<bool> bits = new List<bool>();
            // Commas always separate bits, and each token is parsed by ParseBool.
            foreach (string item in SplitTokens(text, true)) { bits.Add(ParseBool(item)); }
            if (bits.Count == 0) { throw new FormatException(LanguageSettings.Localize(StringCache.CachedText713(), StringCache.CachedText714())); }
            return bits.ToArray();
        }
        public static bool ParseBool(string token)
        {
            // Comparison is done after trimming and invariant lowercasing. Only "1", "0" and the
            // listed cached strings are accepted.
            string value = token.Trim().ToLowerInvariant();
            if (value == "1" || value == StringCache.CachedText715() || value == StringCache.CachedText716() || value == StringCache.CachedText717() || value == StringCache.CachedText719() || value == StringCache.CachedText720()) { return true; }
            if (value == "0" || value == StringCache.CachedText718() || value == StringCache.CachedText721() || value == StringCache.CachedText722() || value == StringCache.CachedText723()) { return false; }
            // The message quotes the original, untrimmed token.
            throw new FormatException(StringCache.CachedText552() + token + LanguageSettings.Localize(StringCache.CachedText724(), StringCache.CachedText725()));
        }
        private static IEnumerable<string> SplitTokens(string text, bool includeCommas)
        {
            char[] separators = includeCommas ? new[] { ' ', '\t', '\r', '\n', ';', ',' } : new[] { ' ', '\t', '\r', '\n', ';' };
            // RemoveEmptyEntries means runs of separators or blank text produce no tokens, which
            // the callers then report as empty input.
            return text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }
        private static string NormalizeHex(string text)
        {
            text = text.Replace(StringCache.CachedText433(), StringCache.CachedText0());
            // A leading prefix loses its first two characters; otherwise trailing h or H
            // characters are trimmed.
            return !text.StartsWith(StringCache.CachedText704(), StringComparison.OrdinalIgnoreCase) ? text.TrimEnd('h', 'H') : text.Substring(2);
        }
        private static double ParseDouble(string text)
        {
            text = text.Replace(StringCache.CachedText433(), StringCache.CachedText0());
            // A comma counts as the decimal point only when there is no dot: "3,14" becomes 3.14.
            // Otherwise a cached string is removed before parsing with the invariant culture.
            if (text.Contains(',') && !text.Contains('.')) { text = text.Replace(',', '.'); } else { text = text.Replace(StringCache.CachedText507(), StringCache.CachedText0()); }
            return double.Parse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Returns the parsed value when it lies within minimum and maximum inclusive. Otherwise it
        /// throws OverflowException, whose message holds the cleaned text and both bounds.
        /// </summary>
        private static decimal ParseInteger(string text, decimal minimum, decimal maximum)
        {
            text = text.Replace(StringCache.CachedText433(), StringCache.CachedText0()).Replace(StringCache.CachedText711(), StringCache.CachedText0());
            decimal value;
            if (text.StartsWith(StringCache.CachedText704(), StringComparison.OrdinalIgnoreCase))
            {
                // Prefixed text parses as unsigned hex into ulong, so hex input can't be negative.
                // More than 16 hex digits overflow in ulong.Parse itself.
                value = ulong.Parse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                // Decimal text is parsed with the Integer style after removing another cached
                // string, so a leading sign is allowed but a fraction is not.
                value = decimal.Parse(text.Replace(StringCache.CachedText37(), StringCache.CachedText0()), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (value < minimum || value > maximum) { throw new System.OverflowException(LanguageSettings.Localize(StringCache.CachedText680(), StringCache.CachedText681()) + text + LanguageSettings.Localize(StringCache.CachedText726(), StringCache.CachedText727()) + minimum.ToString() + StringCache.CachedText617() + maximum.ToString()); }
            return value;
        }
    }
}
