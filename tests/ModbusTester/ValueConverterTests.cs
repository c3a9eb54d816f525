using System;
using System.Linq;
using ModbusTester;
using ModbusTester.Views;
using Xunit;

namespace Tests.ModbusTesterApp
{
    public class ValueConverterTests
    {
        [Fact]
        public void EveryFormatAndWordOrderRoundTrips()
        {
            ushort[] sample = { 0x4049, 0x0FDB, 0x1234, 0x5678 };
            foreach (ValueFormat format in ValueConverter.ValueFormats)
            {
                ushort[] words = format == ValueFormat.Ascii ? new ushort[] { 0x4142 } : sample.Take(ValueConverter.RegisterCount(format)).ToArray();
                foreach (WordOrder order in ValueConverter.WordOrders)
                {
                    string text = ValueConverter.FormatValue(words, format, order);
                    Assert.True(words.SequenceEqual(ValueConverter.ParseValue(text, format, order)), format + " " + order + ": " + text);
                }
            }
        }

        [Fact]
        public void BadInputGivesTheConvertersError()
        {
            OverflowException range = Assert.Throws<OverflowException>(() => ValueConverter.ParseValue("70000", ValueFormat.UInt16, WordOrder.ABCD));
            Assert.Contains("70000", range.Message);
            Assert.Contains("65535", range.Message);
            FormatException word = Assert.Throws<FormatException>(() => ValueConverter.ParseBits("1 0 maybe"));
            Assert.Contains("maybe", word.Message);
        }
    }
}
