using System;
using System.Globalization;

namespace App.Tiles
{
    /// <summary>
    /// Number text that reads the same in every culture, for the map and chart files.
    /// </summary>
    public static class InvariantConverter
    {
        public static string ToInvariantString(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Round-trip text: ToDouble gives back the same double.</summary>
        public static string FormatExact(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>Short text for an axis label.</summary>
        public static string FormatValue(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>Null gives 0.</summary>
        public static double ToDouble(string text)
        {
            return Convert.ToDouble(text, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The number text of TileMap2's data file (Save2 writes it, Load reads it).</summary>
    public static class NumberTextExtensions
    {
        public static string D(this double value)
        {
            return InvariantConverter.FormatExact(value);
        }

        public static double De(this string text)
        {
            return InvariantConverter.ToDouble(text);
        }

        public static int I(this string text)
        {
            return text == null ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Reads what float.ToString() wrote, in the current culture.</summary>
        public static float Fl(this string text)
        {
            return text == null ? 0 : float.Parse(text, CultureInfo.CurrentCulture);
        }
    }
}
