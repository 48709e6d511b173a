/*
 * Drives the game with console commands (tap, press, wait, click, drag, back, screen) and checks
 * what it prints: sounds, videos, panel texts and the coins on the world line. The areas covered
 * are coins picked up on the road, the garage and skin shop, the growing random-unlock price, the
 * settings menu and the back key. Several tests set up saved progress with Player and then drive
 * the host it returns. Car, Texts and World read a screen dump, so every run passed to them ends
 * with the screen command. The Oppo channel is a static setting, so its test puts it back to
 * Default.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Dralavel;
using HyperCasual;
using HyperCasual.User;
using HyperCasual.Vibration;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Coins, the garage, the skin shop, the settings and the back key, from the start's console.</summary>
    public class GameShopTests : GameTest
    {
        /// <summary>A player who reached the level, holds the coins and continued so many times, saved through the game's and the kit's calls; the game started again.</summary>
        GameHost Player(int level, int coins, int continues = 0)
        {
            new GameHost(1);
            // Increase runs level - 1 times, so level 1 adds nothing and level 2 adds one step.
            for (int i = 1; i < level; i++) SingletonMonoBehaviour<LevelManager>.Instance.Increase();
            SingletonMonoBehaviour<MoneyManager>.Instance.Earn(coins);
            SettingsObject<UserDataManager>.Instance.IncrementContinueCount(continues);
            // The returned host is started after Restart, so the test drives a game that loads
            // these values from the save rather than reusing the live objects.
            Restart();
            return new GameHost(1);
        }

        // The car the world line names: skin and colour.
        static (string skin, int colour) Car(string screen)
        {
            // This takes the last world line, so a run holding several screens reports the latest
            // car. Without any world line Last throws, and a line with no skin and colour makes
            // int.Parse throw.
            var m = Regex.Match(screen.Split('\n').Last(l => l.StartsWith("world:")), @"skin (\w+) colour (\d+)");
            return (m.Groups[1].Value, int.Parse(m.Groups[2].Value));
        }

        static int Count(string output, string line)
        {
            // Only whole lines are counted, so "sound: Coin" does not also count lines that only
            // begin with it.
            return output.Split('\n').Count(l => l == line);
        }

        // The texts of one shown panel.
        static string Texts(string screen, string panel)
        {
            var lines = screen.Split('\n').ToList();
            // IndexOf gives -1 for a panel that is not shown, so this returns the run's first line
            // instead of failing.
            return lines[lines.IndexOf("[" + panel + "]") + 1];
        }

        // The colour of a button's image.
        static Color ButtonColor(string button)
        {
            // Single throws unless exactly one Image found sits on an object with that name.
            return Object.FindObjectsOfType<Image>().Single(i => i.gameObject.name == button).color;
        }

        [Fact]
        public void CoinsOnTheRoadArePickedUpCountedAndAFullRowIsPraised()
        {
            var run = Run(new GameHost(1), "tap", "press", "wait 30", "screen");

            // The first level's row: four coins and a big one last (5), all taken.
            Assert.Equal(5, Count(run, "sound: Coin"));
            Assert.Equal(1, Count(run, "sound: Praise"));
            // Index 3 is the coins field: the five pickups bring the total to 9, and the Game
            // panel shows the same 9.
            Assert.Equal(9, World(run)[3]);
            Assert.Contains("| 9 |", Texts(run, "Game"));
        }

        [Fact]
        public void TheGarageFromTheLevelClearUnlocksARandomCarWithAVideoColourAndDecidingChangesTheCar()
        {
            var host = new GameHost(1);
            var garage = Run(host, "tap", "press", "wait 30", "release", "click TransSkinButton", "wait 2", "screen");
            Assert.Contains("[Shop]", garage);
            // Opening the garage costs nothing: the coins are still the 9 from the level.
            Assert.Equal(9, World(garage)[3]);

            var video = Run(host, "click EarnCoinButton", "wait 1", "screen");
            Assert.Contains("video: EarnCoin", video);
            // The EarnCoin video adds 100: 9 becomes 109.
            Assert.Equal(109, World(video)[3]);

            var unlocked = Run(host, "click UnlockRandomButton", "wait 6", "click NewColorButton", "wait 4", "click DecideButton", "wait 1", "screen");
            Assert.Contains("video: NewColorCar", unlocked);
            // The random unlock takes the 100 back (109 - 100 = 9), so the first unlock costs 100.
            // The colour video and Decide cost no coins.
            Assert.Equal(9, World(unlocked)[3]);
            var car = Car(unlocked);
            // Without a swipe the unlock draws from the first group; the second group's skins
            // appear in the swipe test.
            Assert.Contains(car.skin, new[] { "Coupe", "Van", "PoliceCar" });
            Assert.NotEqual(0, car.colour);
            // The car on the road is rebuilt from the chosen skin.
            var chosen = SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkin().GetComponent<CarSkin>();
            var driven = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.GetComponentInChildren<CarSkin>();
            // The first key of each skin's theme gradient is compared, so the driven car has to
            // come from the chosen prefab and not from the previous skin.
            Assert.Equal(chosen.ThemaColor.colorKeys[0].color, driven.ThemaColor.colorKeys[0].color);

            Restart();
            var again = Run(new GameHost(1), "screen");
            // Tuple equality compares both the skin name and the colour number after the restart.
            Assert.Equal(car, Car(again));
            // With no successful unlock the title shows 1 / 7 (see
            // RandomUnlockNeedsItsPriceInCoins), so 2 / 7 counts this unlock.
            Assert.Contains("| 2 / 7 |", Texts(again, "Title"));
        }

        [Fact]
        public void TheSkinShopAnnouncesAnAchievementSkinShowsProgressAndWarnsWhenCoinsAreShort()
        {
            // Three continues meet the "Continue 3 times in total" goal, so opening the shop shows
            // that skin's notice. 250 coins is the amount that later proves too few.
            var host = Player(level: 2, coins: 250, continues: 3);

            var notice = Run(host, "click SkinButton", "wait 1", "screen");
            Assert.Contains("Continue 3 times in total", Texts(notice, "NewSkinNotify"));
            Assert.Contains("UseButton", notice);
            var used = Run(host, "click UseButton", "wait 1", "screen");
            // After UseButton the notice is gone, but the shop stays open for the next clicks.
            Assert.DoesNotContain("[NewSkinNotify]", used);

            // The other achievement skin: its goal and progress, and nothing to buy.
            var progress = Run(host, "click ShopItem_Skin_3", "wait 1", "screen");
            Assert.Contains("| Play 3 times |", progress);
            Assert.Contains("| 0/3 |", progress);
            Assert.DoesNotContain("PurchaseButton", progress);

            // The second tab: one of its two shown skins unlocked, the hidden one not listed.
            var tab = Run(host, "click PurchaseCancelButton", "click Skin2Tab", "wait 1", "screen");
            Assert.Contains("| Skin2 | 1/2 |", Texts(tab, "Shop"));
            // The listed names skip ShopItem_Skin2_1, the hidden skin. The 1/2 count is out of the
            // two shown skins.
            Assert.Contains("ShopItem_Skin2_0, ShopItem_Skin2_2", tab);

            var warned = Run(host, "click ShopItem_Skin2_0", "wait 1", "click PurchaseButton", "wait 1", "screen");
            Assert.Contains("Not enough star.", warned);
            // A refused purchase leaves the coins at 250.
            Assert.Equal(250, World(warned)[3]);
        }

        [Fact]
        public void ABoughtSkinIsOwnedAndNotSoldAgain()
        {
            var host = Player(level: 2, coins: 450);

            var bought = Run(host, "click SkinButton", "wait 1", "click ShopItem_Skin_1", "wait 1", "click PurchaseButton", "wait 1", "screen");
            // 450 - 250 = 200 is the price of ShopItem_Skin_1. The owned count goes from 1/4 to
            // 2/4.
            Assert.Equal(250, World(bought)[3]);
            Assert.Contains("| Skin | 2/4 |", Texts(bought, "Shop"));

            Restart();
            var again = Run(new GameHost(1), "click SkinButton", "wait 1", "click ShopItem_Skin_1", "wait 1", "screen");
            // After the restart the owned skin offers no PurchaseButton, and neither the count nor
            // the coins change.
            Assert.DoesNotContain("PurchaseButton", again);
            Assert.Contains("| Skin | 2/4 |", Texts(again, "Shop"));
            Assert.Equal(250, World(again)[3]);
        }

        [Fact]
        public void RandomUnlockNeedsItsPriceInCoins()
        {
            // 99 is one coin short of the first unlock's 100.
            var host = Player(level: 2, coins: 99);

            var tried = Run(host, "click SkinButton", "wait 1", "click UnlockRandomButton", "wait 6", "click BackButton", "wait 2", "screen");

            // The coins and the title's 1 / 7 are unchanged, so a refused unlock neither charges
            // nor unlocks.
            Assert.Equal(99, World(tried)[3]);
            Assert.Contains("| 1 / 7 |", Texts(tried, "Title"));
        }

        [Fact]
        public void ASwipePastHalfAPageTurnsTheGarageToTheSecondGroupForRandomUnlock()
        {
            var host = Player(level: 2, coins: 1000);

            // A 100-unit drag is under half a page, so the garage snaps back to the first group
            // and the unlock draws from it.
            var shortSwipe = Run(host, "click SkinButton", "wait 1", "drag SkinScroll -100 0", "wait 3", "click UnlockRandomButton", "wait 6", "click DecideButton", "wait 1", "screen");
            Assert.Contains(Car(shortSwipe).skin, new[] { "Coupe", "Van", "PoliceCar" });

            // The same host continues; an 800-unit drag passes half a page, and the unlock draws
            // from the second group.
            var turned = Run(host, "drag SkinScroll -800 0", "wait 3", "click UnlockRandomButton", "wait 6", "click DecideButton", "wait 1", "screen");
            Assert.Contains(Car(turned).skin, new[] { "Buggy", "Limousine", "Pickup" });
        }

        [Fact]
        public void TheRandomUnlockPriceGrowsByAHundredAnUnlockUpTo600AndIsKept()
        {
            var host = Player(level: 2, coins: 1000);

            var twice = Run(host, "click SkinButton", "wait 1", "click UnlockRandomButton", "wait 6", "click UnlockRandomButton", "wait 6", "screen");
            // Two unlocks cost 100 then 200: 1000 - 300 = 700. The next price shown is 300.
            Assert.Equal(700, World(twice)[3]);
            Assert.Contains("| 300 |", Texts(twice, "Shop"));

            Restart();
            // After a restart the price is still 300, so the unlock count is saved.
            Assert.Contains("| 300 |", Texts(Run(new GameHost(1), "click SkinButton", "wait 1", "screen"), "Shop"));

            // Seven unlocks would cost 700: the price stays at 600.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt("CountOfRandomUnlock", 7);
            // The count is written straight into the encrypted prefs under the game's key, then
            // the game restarts so the shop's price comes from that saved count.
            Restart();
            Assert.Contains("| 600 |", Texts(Run(new GameHost(1), "click SkinButton", "wait 1", "screen"), "Shop"));
        }

        [Fact]
        public void TheSettingsMenuSwitchesVibrationAndLanguageAndKeepsThem()
        {
            var host = new GameHost(1);
            // The vibration switch only shows once the settings menu is open.
            Assert.DoesNotContain("VibrationIcon", Run(host, "screen"));

            var open = Run(host, "click SettingIcon", "wait 1", "screen");
            Assert.Contains("SeIcon, VibrationIcon, EnglishButton, JapaneseButton, ChineseButton", open);
            Run(host, "click VibrationIcon", "click EnglishButton");
            // The chosen language's button is tinted (1, 0.8, 0.4), and the other language buttons
            // are gray.
            Assert.Equal(new Color(1f, 0.8f, 0.4f), ButtonColor("EnglishButton"));
            Assert.Equal(Color.gray, ButtonColor("ChineseButton"));
            // A second click on SettingIcon closes the open menu, so its icons leave the screen.
            Assert.DoesNotContain("VibrationIcon", Run(host, "click SettingIcon", "wait 1", "screen"));

            Restart();
            new GameHost(1);
            Assert.False(SettingsObject<VibrationManager>.Instance.Enable);
            // The language is stored as the SystemLanguage value in plain PlayerPrefs. Vibration
            // is read back from its settings object.
            Assert.Equal((int)SystemLanguage.English, UnityEngine.PlayerPrefs.GetInt("LangSettingByUser"));
        }

        [Fact]
        public void SoundOffPlaysNoSoundAndStaysOff()
        {
            var host = new GameHost(1);
            // SettingIcon is clicked twice: once to open the menu and once to close it, with
            // SeIcon turning sound off in between.
            var off = Run(host, "click SettingIcon", "wait 1", "click SeIcon", "click SettingIcon", "tap", "press", "wait 30");
            Assert.DoesNotContain("sound:", off);

            Restart();
            host = new GameHost(1);
            Assert.DoesNotContain("sound:", Run(host, "tap", "press", "wait 30"));
            // After the level is cleared, SeIcon turns sound back on for the next level, and the
            // release plays the brake sound.
            Assert.Contains("sound: Brake", Run(host, "release", "click NextButton", "wait 5", "click SettingIcon", "wait 1", "click SeIcon", "tap", "press", "wait 2", "release", "wait 1"));
        }

        [Fact]
        public void TheBackKeyQuitsOrOpensTheMarketsExitDialogAndOppoShowsMoreGames()
        {
            var title = Run(new GameHost(1), "back", "wait 0.1", "screen");
            // On the title with the default channel, back prints an exact "exit" line and no
            // more-games button is shown.
            Assert.Contains("exit", title.Split('\n'));
            Assert.DoesNotContain("MoreGameButton", title);

            Restart();
            // ChannelName is static and shared by every test, so the finally block always restores
            // Default.
            AdsManager.ChannelName = AdsManager.AndroidChannelName.Oppo;
            try
            {
                var oppo = Run(new GameHost(1), "click MoreGameButton", "back", "wait 0.1");
                // The output must be exactly these two lines in this order: the button's reaction,
                // then the back key's dialog.
                Assert.Equal(new[] { "more games", "exit dialog" }, oppo.Split('\n'));
            }
            finally
            {
                AdsManager.ChannelName = AdsManager.AndroidChannelName.Default;
            }
        }

        // A skin with no save gets its colours from its own group's table, whatever the tables' order.
        [Fact]
        public void ASkinWithNoSaveReadsItsOwnGroupsTable()
        {
            new GameHost(1);
            var manager = SingletonMonoBehaviour<SkinDataManager>.Instance;
            // Enumerable.Reverse yields a reversed sequence without changing Assets.SkinTables
            // itself.
            With(manager, ("skinTableList", Enumerable.Reverse(Assets.SkinTables).ToList()));

            var save = manager.LoadSkinSaveData(GroupType.Skin2, 4, "Car_Buggy", "Buggy");
            // Two unlock entries are what the Skin2 table gives this skin when no save exists.
            Assert.Equal(2, save.unlockList.Count);
        }
    }
}
