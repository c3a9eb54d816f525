using System;
using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    public class ValueConverterTests
    {
        [Fact]
        public void Base32AndBase64RoundTrip()
        {
            int[] bytes = { 0xFF, 0x10, 0xA5, 0x00, 0x7E };
            string text = ValueConverter.FiveBitArrayToBase32String(ValueConverter.SplitBytesTo5BitGroups(bytes));
            Assert.Equal(8, text.Length);
            Assert.Equal(bytes, ValueConverter.JoinFiveBitGroupsToBytes(ValueConverter.Base32StringToDigits(text)));

            string original = "Grüße, Modbus!";
            string b64 = ValueConverter.Utf8ToBase64(original);
            Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(original)), b64);
            Assert.Equal(original, ValueConverter.Utf8FromBase64(b64));
            Assert.Equal("plain", ValueConverter.AsciiFromBase64(ValueConverter.AsciiToBase64("plain")));
        }

        [Fact]
        public void FloatIsPackedBigEndianAndUnpacked()
        {
            byte[] buffer = new byte[6];
            ValueConverter.WriteFloat(1.5f, ref buffer, 2);
            Assert.Equal(new byte[] { 0, 0, 0x3F, 0xC0, 0, 0 }, buffer);
            Assert.Equal(1.5f, ValueConverter.ReadFloat(buffer, 2));

            ValueConverter.FloatToUInt16Pair(-12.25f, out ushort low, out ushort high);
            Assert.Equal(-12.25f, ValueConverter.UInt16PairToFloat(low, high));
            ValueConverter.FloatToUInt16PairSwapped(-12.25f, out ushort first, out ushort second);
            Assert.Equal(-12.25f, ValueConverter.UInt16PairToFloatSwapped(first, second));
        }

        [Fact]
        public void LooseParsingTakesEitherDecimalSeparator()
        {
            Assert.Equal(1.5, ValueConverter.ParseDouble("1,5"));
            Assert.Equal(1.5, ValueConverter.ParseDouble("1.5"));
            Assert.Equal(-2.25f, ValueConverter.ParseFloat("-2,25"));
            Assert.Equal(3, ValueConverter.ParseInt("3,7"));
            Assert.Equal(0.0, ValueConverter.ParseDouble("abc"));
            Assert.Equal("2.5", ValueConverter.DoubleToStringFormatDot(2.5));
            Assert.Equal("2,5", ValueConverter.DoubleToStringFormatComma(2.5));
        }

        [Fact]
        public void HexTextAndBytesRoundTrip()
        {
            byte[] data = { 0x01, 0xAB, 0xFF };
            string hex = ValueConverter.BytesToHex(data);
            Assert.Equal(6, hex.Length);
            Assert.Equal(data, ValueConverter.ParseHexBytes(hex));
        }
    }
}
