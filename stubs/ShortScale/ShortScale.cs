// Stand-in for the PolyLabs and QuataVo ShortScale number formatters: whole numbers below a threshold, else "1.5K", "2.3M", "4.1B".
using System;
using System.Globalization;

namespace PolyLabs
{
    // sizeForFirstMagnitude: significant digits kept once abbreviated; maximumMagnitude: smallest value that gets a suffix;
    // addBreakEveryNDigits: group whole numbers in threes ("9,999").
    public static class ShortScale
    {
        public static string ParseInt(this int value, in int sizeForFirstMagnitude = 3, in int maximumMagnitude = 1000, in bool addBreakEveryNDigits = false)
            => QuataVo.ShortScale.Format(value, sizeForFirstMagnitude, maximumMagnitude, addBreakEveryNDigits, QuataVo.ShortScale.Notation.ShortScale);
    }
}

namespace QuataVo
{
    public static class ShortScale
    {
        public enum Notation { ShortScale, LongScale }

        static readonly string[] shortSuffixes = { "", "K", "M", "B", "T", "Qa", "Qi" };
        static readonly string[] longSuffixes = { "", "K", "M", "Md", "B", "Bd", "T" };

        public static string ParseInt(this int value, int digits = 3, int threshold = 1000, bool showThousands = false)
            => Format(value, digits, threshold, showThousands, Notation.ShortScale);

        public static string ParseInt(this int value, Notation notation, int threshold = 1000, bool showThousands = false)
            => Format(value, 3, threshold, showThousands, notation);

        internal static string Format(long value, int digits, long threshold, bool showThousands, Notation notation)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            long abs = Math.Abs(value);
            if (abs < Math.Max(threshold, 1000)) return value.ToString(showThousands ? "#,0" : "0", inv);
            string[] suffixes = notation == Notation.LongScale ? longSuffixes : shortSuffixes;
            double v = abs;
            int mag = 0;
            while (v >= 1000 && mag < suffixes.Length - 1) { v /= 1000; mag++; }
            int decimals = Math.Max(0, digits - (v < 10 ? 1 : v < 100 ? 2 : 3));
            double p = Math.Pow(10, decimals);
            double shown = Math.Floor(v * p + 1e-9) / p;
            return (value < 0 ? "-" : "") + shown.ToString(decimals > 0 ? "0." + new string('#', decimals) : "0", inv) + suffixes[mag];
        }
    }
}
