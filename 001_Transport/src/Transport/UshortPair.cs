/*
 * Holds two 16-bit values that are set once in the constructor and are read-only afterwards.
 */
namespace Transport
{
	public sealed class UshortPair
	{
		public ushort FirstValue { get; private set; }

		public ushort SecondValue { get; private set; }

		public UshortPair(ushort firstValue, ushort secondValue)
		{
			FirstValue = firstValue;
			SecondValue = secondValue;
		}
	}
}
