/*
 * Tests the kit's achievement managers and how their state carries over a Restart. An ordered
 * manager lets an achievement be achieved only once every one made before it is achieved, and a
 * new manager built with the same keys after a restart reads back what was achieved. The plain
 * manager's CheckAllAchievement achieves just the entries whose condition holds. Reset and
 * ResetAllAchievement clear that saved state for the next run.
 */
using System.Collections.Generic;
using HyperCasual.User.AchievementSystem;
using Xunit;

namespace Game.Tests
{
    public class KitAchievementTests : KitTest
    {
        [Fact]
        public void OrderedAchievementsAreAchievedInOrderAndKeptForTheNextRun()
        {
            // The condition lambdas capture km, so changing it later changes what each
            // TryAchieving call sees.
            var km = 0;
            var manager = new OrderedAchievementManager();
            var first = manager.MakeNewAchievement("km1", "1 km", () => km >= 1);
            var second = (OrderedAchievement)manager.MakeNewAchievement("km5", "5 km", () => km >= 5);
            var achieved = new List<string>();
            first.AddListenerOnAchieved(a => achieved.Add(a.Key));
            second.AddListenerOnAchieved(a => achieved.Add(a.Key));

            Assert.False(first.TryAchieving());
            km = 7;
            // Fails even though 7 >= 5, because km1 before it is not yet achieved.
            Assert.False(second.TryAchieving());
            Assert.True(first.TryAchieving());
            // Achieving km1 unlocks km5, the next one in order.
            Assert.False(second.IsLocked);
            Assert.True(manager.IsAchievedAllExceptFor(second));
            Assert.True(second.TryAchieving());
            // An achievement already achieved returns false, so each listener fires once and the
            // log below holds each key once.
            Assert.False(first.TryAchieving());
            Assert.Equal(new[] { "km1", "km5" }, achieved);

            Restart();
            var again = new OrderedAchievementManager();
            // The condition is false, so IsAchieved here can only come from the state saved before
            // the restart.
            Assert.True(again.MakeNewAchievement("km1", "1 km", () => false).IsAchieved);
            var secondAgain = (OrderedAchievement)again.MakeNewAchievement("km5", "5 km", () => false);
            Assert.True(secondAgain.IsAchieved);
            Assert.False(secondAgain.IsLocked);
            Assert.Equal("km5", secondAgain.Key);
            // A key added after the saved ones is unlocked at once, since every achievement before
            // it is already achieved.
            var third = (OrderedAchievement)again.MakeNewAchievement("km10", "10 km", () => true);
            Assert.False(third.IsLocked);
            Assert.True(third.TryAchieving());
        }

        [Fact]
        public void CheckAllAchievementAchievesOnlyWhatHoldsAndResetsStartOver()
        {
            var manager = new AchievementManager();
            var holds = manager.MakeNewAchievement("login", "Login", () => true);
            var fails = manager.MakeNewAchievement("km100", "100 km", () => false);
            manager.CheckAllAchievement();
            Assert.True(holds.IsAchieved);
            Assert.False(fails.IsAchieved);
            // Already achieved by CheckAllAchievement, so a second try reports false.
            Assert.False(holds.TryAchieving());

            Restart();
            var again = new AchievementManager();
            Assert.True(again.MakeNewAchievement("login", "Login", () => true).IsAchieved);
            // Reset clears what this manager saved, so after the next restart login starts
            // unachieved although its condition still holds.
            again.Reset();
            Restart();
            Assert.False(new AchievementManager().MakeNewAchievement("login", "Login", () => true).IsAchieved);

            Assert.True(new OrderedAchievementManager().MakeNewAchievement("km1", "1 km", () => true).TryAchieving());
            // ResetAllAchievement also clears what the ordered manager saved.
            AchievementManager.ResetAllAchievement();
            Restart();
            Assert.False(new OrderedAchievementManager().MakeNewAchievement("km1", "1 km", () => true).IsAchieved);
        }
    }
}
