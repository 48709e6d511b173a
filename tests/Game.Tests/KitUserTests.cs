using System;
using System.Collections.Generic;
using HyperCasual;
using HyperCasual.StageSystem;
using HyperCasual.User;
using Xunit;
using EncryptedPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    public class KitUserTests : KitTest
    {
        // The user record's saved fields that login reads (the rest keep their defaults).
        [Serializable]
        public class SavedLogin
        {
            public int TotalLoginDays;
            public int ContinuousLoginDays;
            public string lastLongDateString;
        }

        [Fact]
        public void StageRecordsCountStartsFailuresAndClearsAsTheGameCallsThem()
        {
            // ThisGameManager: StartGame, GameOver, StartGame, LevelClear after one continue.
            var stages = StageScoreManager.Default;
            stages.StartStage(3);
            stages.Fail(3);
            stages.StartStage(3);
            stages.Success(3, 120, 1);

            Restart();
            var record = StageScoreManager.Default.GetScoreSet(3);
            Assert.Equal((2, 1, 120L), (record.playCount, record.clearCount, record.bestScore));
            Assert.Equal((3, 3, 3), (StageScoreManager.Default.LastPlayStageID, StageScoreManager.Default.LastClearStageID, StageScoreManager.Default.MaxClearStageID));
            Assert.Equal(2, UserDataManager.Instance.GetTotalGames());
            Assert.Equal(1, UserDataManager.Instance.GetTotalContinues());
        }

        [Fact]
        public void BestScoreIsTheHighestAndMaxClearOnlyGrows()
        {
            var stages = StageScoreManager.Default;
            stages.StartStage(5);
            Assert.True(stages.Success(5, 100, 0));
            stages.StartStage(5);
            Assert.False(stages.Success(5, 100, 0));
            stages.StartStage(5);
            Assert.False(stages.Success(5, 80, 0));
            stages.StartStage(2);
            stages.Success(2, 10, 0);

            Assert.Equal(100, stages.GetBestScore(5));
            Assert.Equal(80, stages.GetScoreSet(5).lastScore);
            Assert.Equal((2, 5), (stages.LastClearStageID, stages.MaxClearStageID));
        }

        [Fact]
        public void CoinsAreEarnedSpentAndKeptAsMoneyManagerUsesThem()
        {
            var users = UserDataManager.Instance;
            var coin = users.GetVirtualCoin("VirtualCoin");
            users.EarnVirtualCoin(coin, 50);
            Assert.True(users.SpendVirtualCoin(coin, 30));
            Assert.False(users.SpendVirtualCoin(coin, 21));

            Restart();
            var saved = UserDataManager.Instance.GetVirtualCoin("VirtualCoin");
            Assert.Equal((20L, 50L), (saved.Current, saved.Accumulation));
        }

        [Fact]
        public void LoginCountsEachNewDayAndRestartsTheRunAfterAGap()
        {
            var now = DateTime.Now;
            foreach (var (daysAgo, total, run) in new[] { (1, 6, 3), (3, 6, 1) })
            {
                Restart();
                EncryptedPrefs.SaveEncryptedObject("UserData", new SavedLogin
                {
                    TotalLoginDays = 5,
                    ContinuousLoginDays = 2,
                    lastLongDateString = now.AddDays(-daysAgo).ToString(System.Globalization.CultureInfo.InvariantCulture),
                });

                var users = UserDataManager.Instance;
                Assert.True(users.Login());
                Assert.False(users.Login());
                Assert.Equal((total, run), (users.GetTotalLoginDays(), users.GetContinuousLoginDays()));
            }
        }

        // The saved login date reads back after the device's date format changes.
        [Fact]
        public void TheLoginDateIsReadBackUnderAnotherDateFormat()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                Assert.True(UserDataManager.Instance.Login());

                Restart();
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Assert.False(UserDataManager.Instance.Login());
                Assert.Equal(1, UserDataManager.Instance.GetTotalLoginDays());
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        static Achievement PlayTimes(int times)
        {
            return Asset<Achievement>(("type", Achievement.AchievementType.TotalGames), ("value", times));
        }

        AchievementManager RegisterAchievements(params AchievementBase[] achievements)
        {
            var manager = Asset<AchievementManager>(("achievements", new List<AchievementBase>(achievements)));
            Register(manager);
            return manager;
        }

        [Fact]
        public void AnAchievementUnlocksWhenPlaysReachItsValueAndStaysUnlocked()
        {
            var playTwice = PlayTimes(2);
            RegisterAchievements(playTwice);
            var unlocked = new List<Achievement>();
            AchievementManager.Instance.OnAchievementUnlocked += list => unlocked.AddRange(list);

            StageScoreManager.Default.StartStage(1);
            StageScoreManager.Default.Fail(1);
            Assert.False(playTwice.IsUnlocked);
            StageScoreManager.Default.StartStage(1);
            StageScoreManager.Default.Success(1, 10, 0);
            Assert.True(playTwice.IsUnlocked);
            Assert.Equal(new[] { playTwice }, unlocked);

            Restart();
            var again = PlayTimes(2);
            RegisterAchievements(null, again);
            Assert.True(AchievementManager.Instance.IsUnlocked(again));
            Assert.True(again.IsUnlocked);

            // An asset saved with its own unlock text shows that text.
            UnityEngine.JsonUtility.FromJsonOverwrite("{\"isUsedSpecialDescription\":true,\"howToUnlockText\":\"Find the key\"}", again);
            Assert.Equal("Find the key", again.GetDescription());
        }

        [Fact]
        public void ACoinPricedAchievementIsBoughtOnlyWithEnoughCoins()
        {
            var hat = Asset<PayCoinAchievement>(("itemName", "Hat"), ("paramName", "VirtualCoin"), ("value", 30));
            RegisterAchievements(hat);
            var users = UserDataManager.Instance;
            var coin = users.GetVirtualCoin("VirtualCoin");

            users.EarnVirtualCoin(coin, 29);
            Assert.False(AchievementManager.Instance.TryPurchaseAchievement("Hat"));
            Assert.Equal(29, coin.Current);
            users.EarnVirtualCoin(coin, 1);
            Assert.True(AchievementManager.Instance.TryPurchaseAchievement("Hat"));
            Assert.Equal(0, coin.Current);
            Assert.True(hat.IsUnlocked);
            Assert.False(AchievementManager.Instance.TryPurchaseAchievement("Hat"));
        }
    }
}
