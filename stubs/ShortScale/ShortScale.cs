// Stand-in for the ShortScale number formatters: below a threshold numbers are written in full, above it in short scale (1500 -> 1.5K).
using System;
using System.Globalization;

namespace PolyLabs
{
    public static class ShortScale
    {
        static readonly string[] suffixes = { "", "K", "M", "B", "T", "Qa", "Qi" };

        /// <summary>sizeForFirstMagnitude: significant digits kept when shortened; maximumMagnitude: smallest number shortened; addBreakEveryNDigits: group the digits of a number written in full.</summary>
        public static string ParseInt(this int input, in int sizeForFirstMagnitude = 3, in int maximumMagnitude = 1000, in bool addBreakEveryNDigits = false) => Format(input, sizeForFirstMagnitude, maximumMagnitude, addBreakEveryNDigits);

        internal static string Format(long number, int digits, int threshold, bool showThousands)
        {
            if (Math.Abs(number) < Math.Max(threshold, 1000)) return number.ToString(showThousands ? "#,0" : "0", CultureInfo.InvariantCulture);
            double v = number; int k = 0;
            while (Math.Abs(v) >= 1000 && k < suffixes.Length - 1) { v /= 1000; k++; }
            int whole = Math.Abs(v) >= 100 ? 3 : Math.Abs(v) >= 10 ? 2 : 1;
            double factor = Math.Pow(10, Math.Max(digits - whole, 0));
            v = Math.Truncate(v * factor) / factor;
            return v.ToString("0.##", CultureInfo.InvariantCulture) + suffixes[k];
        }
    }
}

namespace QuataVo
{
    public static class ShortScale
    {
        public enum Notation { ShortScale = 3, LongScale = 6 }
        public static string ParseInt(this int number, int digits = 3, int threshold = 1000, bool showThousands = false) => PolyLabs.ShortScale.Format(number, digits, threshold, showThousands);
        /// <summary>Long scale groups by millions (1.5M, then 1.5Md for a thousand millions).</summary>
        public static string ParseInt(this int number, Notation notation, int threshold = 1000, bool showThousands = false)
            => notation == Notation.ShortScale || System.Math.Abs(number) < 1000000 ? PolyLabs.ShortScale.Format(number, 3, threshold, showThousands) : PolyLabs.ShortScale.Format(number, 3, threshold, showThousands).Replace("B", "Md");
    }
}
