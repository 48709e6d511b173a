/*
 * Holds the package version and the supported Unity version range as constants, and compares
 * dotted Unity version strings such as "2018.1.9f2" part by part.
 */
using System;
using System.Text.RegularExpressions;

namespace HyperCasual
{
    public class HyperCasualVersion
    {
        public const string Version = "1.4.15";
        public const string MinUnityVersion = "2018.1";
        public const string MaxUnityVersion = "2018.1.9f2";

        /// <summary>
        /// Returns a negative, zero or positive value like CompareTo, ordering the first argument
        /// against the second, whichever is actually larger; parts are lower-cased so letter case
        /// never matters.
        /// </summary>
        public static int CompareUnityVersions(string larger, string smaller)
        {
            string[] lFragment = larger.Split('.');
            string[] sFragment = smaller.Split('.');

            for (int i = 0; i < lFragment.Length; i++)
            {
                // When the first version still has parts after the second has run out, the first
                // counts as larger, so "2018.1.1" against "2018.1" gives 1.
                if (sFragment.Length <= i)
                {
                    return 1;
                }

                string l = lFragment[i].ToLower();
                string s = sFragment[i].ToLower();

                if (l != s)
                {
                    int lVal = 0;
                    int sVal = 0;

                    // Purely numeric parts compare as numbers, so "10" beats "9" where a string
                    // compare would not.
                    if (int.TryParse(l, out lVal) && int.TryParse(s, out sVal))
                    {
                        return lVal.CompareTo(sVal);
                    }
                    else
                    {
                        // A mixed part such as "9f2" splits into a leading number, letters and a
                        // trailing number, each of which may be missing (a missing number counts
                        // as 0): "9f2" against "9b3" compares 9 with 9, then "f" with "b", and
                        // returns a positive value; "3" against "2f1" compares 3 with 2.
                        Regex reg = new Regex(@"(?<n1>[0-9]*)(?<s>[a-z]*)(?<n2>[0-9]*)");
                        var lMatch = reg.Match(l);
                        var sMatch = reg.Match(s);

                        int.TryParse(lMatch.Groups["n1"].Value, out lVal);
                        int.TryParse(sMatch.Groups["n1"].Value, out sVal);

                        if (lVal != sVal)
                        {
                            return lVal.CompareTo(sVal);
                        }

                        l = lMatch.Groups["s"].Value;
                        s = sMatch.Groups["s"].Value;

                        if (l != s)
                        {
                            return l.CompareTo(s);
                        }

                        int.TryParse(lMatch.Groups["n2"].Value, out lVal);
                        int.TryParse(sMatch.Groups["n2"].Value, out sVal);

                        if (lVal != sVal)
                        {
                            return lVal.CompareTo(sVal);
                        }
                    }
                }
            }

            // Every part of the first version matched, as in "2018.1" against "2018.1"; a second
            // version with more parts, as in "2018.1" against "2018.1.1", is the larger.
            return lFragment.Length < sFragment.Length ? -1 : 0;
        }
    }
}
