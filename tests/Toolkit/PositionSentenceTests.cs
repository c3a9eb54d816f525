using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    public class PositionSentenceTests
    {
        [Fact]
        public void BuiltSentencesValidateAndParseBackToPositionTimeAndSpeed()
        {
            PositionSentence parsed = new PositionSentence();

            string position = PositionSentence.BuildPositionSentence(12, 34, 56.25, -5.5125, -113.25, 0, 0).TrimEnd();
            Assert.Equal(4, parsed.ParseSentence(position));
            Assert.Equal(-5.5125, parsed.Latitude, 4);
            Assert.Equal(-113.25, parsed.Longitude, 4);
            Assert.Equal(12, parsed.Time.Hour);
            Assert.Equal(34, parsed.Time.Minute);
            Assert.Equal(56, parsed.Time.Second);
            Assert.Equal(250, parsed.Time.Millisecond);

            Assert.Equal(4, parsed.ParseSentence(PositionSentence.BuildPositionSentence(12, 0, 0, 12.99999, 20.5, 0, 0).TrimEnd()));
            Assert.Equal(13, parsed.Latitude, 4);

            string velocity = PositionSentence.BuildVelocitySentence(87.5, 12.5).TrimEnd();
            Assert.Equal(5, parsed.ParseSentence(velocity));
            Assert.Equal(12.5, parsed.SpeedKnots, 6);
            Assert.Equal(12.5 * 1.852, parsed.SpeedKmh, 3);
            Assert.Equal(87.5, parsed.TrueHeading, 6);
        }

        [Fact]
        public void BadChecksumIsRefusedAndLeavesValues()
        {
            PositionSentence parsed = new PositionSentence();
            string good = PositionSentence.BuildPositionSentence(12, 0, 0, 10.5, 20.5, 0, 0).TrimEnd();
            char last = good[good.Length - 1];
            string bad = good.Substring(0, good.Length - 1) + (last == '0' ? '1' : '0');

            Assert.Equal(2, parsed.ParseSentence(bad));
            Assert.Equal(0, parsed.Latitude);
            Assert.Equal("", PositionSentence.BuildPositionSentence(0, 0, 0, 91, 0, 0, 0));
        }
    }
}
