/*
 * A length of time that the engine can serialize: a whole number of seconds. Text form is a list
 * of numbers with a unit each, d(ays), h(ours), m(inutes) or s(econds), like "1d 3h 4m 12s";
 * parts may repeat and add up, spaces between them are optional, and a number may carry a sign.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace HyperCasual
{
    [Serializable]
    public struct UnityTimeSpan
    {
        private const long SecondsPerMinute = 60;
        private const long SecondsPerHour = 60 * SecondsPerMinute;
        private const long SecondsPerDay = 24 * SecondsPerHour;

        public static readonly UnityTimeSpan Zero = new UnityTimeSpan(0);
        public static readonly UnityTimeSpan OneYear = new UnityTimeSpan(365 * SecondsPerDay);

        [SerializeField]
        private long value;

        private UnityTimeSpan(long totalSeconds)
        {
            value = totalSeconds;
        }

        /// <summary>
        /// Total length in seconds.
        /// </summary>
        public long Value
        {
            get { return value; }
        }

        public static UnityTimeSpan CreateFromTotalHours(double hours)
        {
            return new UnityTimeSpan((long)Math.Round(hours * SecondsPerHour));
        }

        public TimeSpan ToTimeSpan()
        {
            return TimeSpan.FromSeconds(value);
        }

        public static bool TryParse(string text, out UnityTimeSpan result)
        {
            result = Zero;
            if (text == null)
            {
                return false;
            }

            long total = 0;
            var parts = 0;
            var i = 0;
            while (true)
            {
                while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                if (i == text.Length) break;

                var start = i;
                if (text[i] == '-' || text[i] == '+') i++;
                var digitsStart = i;
                while (i < text.Length && text[i] >= '0' && text[i] <= '9') i++;
                long number;
                if (i == digitsStart || i == text.Length ||
                    !long.TryParse(text.Substring(start, i - start), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }

                long unit;
                switch (char.ToLowerInvariant(text[i]))
                {
                    case 'd': unit = SecondsPerDay; break;
                    case 'h': unit = SecondsPerHour; break;
                    case 'm': unit = SecondsPerMinute; break;
                    case 's': unit = 1; break;
                    default: return false;
                }
                i++;

                total += number * unit;
                parts++;
            }

            if (parts == 0)
            {
                return false;
            }

            result = new UnityTimeSpan(total);
            return true;
        }
    }
}
