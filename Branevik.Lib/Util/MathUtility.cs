using System;

namespace Branevik.Lib.Util
{
    public static class MathUtility
    {
        /// <summary>Seconds since 1970-01-01 UTC as a UTC DateTime.</summary>
        public static DateTime ParseUnixTimeStamp(long seconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
        }

        /// <summary>True when the text is one or more decimal digits and nothing else.</summary>
        public static bool IsPositiveNumeric(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            foreach (char c in text)
            {
                if (c < '0' || c > '9') return false;
            }
            return true;
        }
    }
}
