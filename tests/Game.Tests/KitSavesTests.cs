/*
 * Tests the encrypted prefs and UnityTimeSpan. Ints and serializable objects read back unchanged,
 * and nothing is stored under the plain key. A missing key gives the passed default, or null for
 * an object. Time spans parse from day, hour, minute and second parts, and other text is refused.
 */
using System;
using HyperCasual;
using Xunit;
using EncryptedPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    public class KitSavesTests : EngineTest
    {
        /// <summary>
        /// Serializable so SaveEncryptedObject can write its fields.
        /// </summary>
        [Serializable]
        public class Record
        {
            public int level;
            public string name;
        }

        [Fact]
        public void EncryptedPrefsReadBackAnIntAndAnObjectAndHideThem()
        {
            EncryptedPrefs.SaveEncryptedInt("CurrentLevel", 7);
            EncryptedPrefs.SaveEncryptedObject("Record", new Record { level = 3, name = "car" });

            Assert.Equal(7, EncryptedPrefs.LoadEncryptedInt("CurrentLevel"));
            var record = EncryptedPrefs.LoadEncryptedObject<Record>("Record");
            Assert.Equal(3, record.level);
            Assert.Equal("car", record.name);
            // The value was saved, yet plain PlayerPrefs has no entry under that key name.
            Assert.False(UnityEngine.PlayerPrefs.HasKey("CurrentLevel"));
        }

        [Fact]
        public void EncryptedPrefsGiveTheDefaultForAMissingKey()
        {
            Assert.Equal(5, EncryptedPrefs.LoadEncryptedInt("Missing", 5));
            Assert.True(EncryptedPrefs.LoadEncryptedBool("Missing", true));
            Assert.Null(EncryptedPrefs.LoadEncryptedObject<Record>("Missing"));
        }

        [Fact]
        public void UnityTimeSpanParsesDaysHoursMinutesSeconds()
        {
            Assert.True(UnityTimeSpan.TryParse("1d 3h 4m 12s", out var span));
            Assert.Equal(new TimeSpan(1, 3, 4, 12), span.ToTimeSpan());
        }

        [Fact]
        public void UnityTimeSpanRejectsMalformedText()
        {
            Assert.False(UnityTimeSpan.TryParse("1d 3x", out _));
            // A bare number with no unit letter is refused.
            Assert.False(UnityTimeSpan.TryParse("12", out _));
        }
    }
}
