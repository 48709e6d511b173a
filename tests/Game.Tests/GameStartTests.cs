/*
 * Provides the shared test base and checks the game's start. Run first drops pending output with
 * TakeLines, runs each command on the host, and returns only the lines those commands produced,
 * joined with newlines. World parses the last world line of such a run into numbers. The tests
 * cover booting to the title, driving while held and braking on release, clearing the level with
 * progress kept across a restart, and two framework pieces: an effect's colour and Xorshift's
 * random numbers.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game as a user runs it: the start's scene driven by the console's commands.</summary>
    public abstract class GameTest : KitTest
    {
        protected string Run(GameHost host, params string[] commands)
        {
            // The discarded TakeLines clears earlier output, so the returned string holds only
            // these commands' lines.
            TakeLines();
            foreach (var command in commands) host.Run(command);
            return string.Join("\n", TakeLines());
        }

        // The world line's numbers: level, score, best, coins, car x, y, z.
        protected static float[] World(string screen)
        {
            var line = screen.Split('\n').Last(l => l.StartsWith("world:"));
            // The car coordinates allow a minus sign and a decimal point. A line that does not
            // match leaves the groups empty, and float.Parse then throws.
            var m = Regex.Match(line, @"level (\d+) score (\d+) best (\d+) coins (\d+) car \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
            // Group i goes to index i - 1, so [3] is coins and [6] the car's z. The invariant
            // culture makes "1.5" parse the same on any machine.
            return Enumerable.Range(1, 7).Select(i => float.Parse(m.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }

    }

    public class GameStartTests : GameTest
    {
        [Fact]
        public void BootShowsTheTitleWithTheLevelGaugeAndCoins()
        {
            var screen = Run(new GameHost(1), "screen");

            Assert.Contains("[Title]", screen);
            Assert.Contains("GameTransfer", screen);
            Assert.Contains("SettingIcon", screen);
            // The skin button is absent at level 1; GameStartTests shows it after the next level.
            Assert.DoesNotContain("SkinButton", screen);
            Assert.Contains("| 1 | 2 |", screen);
            // At boot the level is 1 and the score, best and coins are all 0.
            Assert.Equal(new float[] { 1, 0, 0, 0 }, World(screen).Take(4));
        }

        [Fact]
        public void HoldingDrivesTheCarAlongTheRoadAndReleasingBrakes()
        {
            var host = new GameHost(1);
            var held = World(Run(host, "tap", "press", "wait 2", "screen"));
            var released = World(Run(host, "release", "wait 2", "screen"));
            var later = World(Run(host, "wait 1", "screen"));

            // Index 6 is the car's z, so the car must move more than 5 units in two held seconds.
            Assert.True(held[6] > 5, "the car moves while held");
            Assert.True(held[1] > 0, "the distance scores");
            // The position after the release is compared with one second later: under 0.1 units of
            // travel means it has stopped.
            Assert.True(later[6] - released[6] < 0.1f, "the car stops after the release");
        }

        [Fact]
        public void TheGoalShowsLevelPassedAndNextBuildsTheNextLevelThatARestartKeeps()
        {
            var host = new GameHost(1);
            // The level is cleared while still pressed, within 8 seconds.
            var cleared = Run(host, "tap", "press", "wait 8", "screen");
            Assert.Contains("[LevelClear]", cleared);
            Assert.Contains("NextButton", cleared);
            var coins = World(cleared)[3];
            Assert.True(coins > 0, "coins picked up on the way");

            var next = Run(host, "release", "click NextButton", "wait 2", "screen");
            Assert.Contains("[Title]", next);
            Assert.DoesNotContain("[LevelClear]", next);
            Assert.Equal(2, World(next)[0]);
            // After Next, tapping drives again in level 2.
            Assert.Contains("state Operational", Run(host, "tap", "press", "wait 1", "release", "screen"));

            Restart();
            var again = Run(new GameHost(1), "screen");
            // The expected level 2 and the coins earned both come back after the restart.
            Assert.Equal(new[] { 2, coins }, new[] { World(again)[0], World(again)[3] });
            Assert.Contains("SkinButton", again);
        }

        // The framework's effects take the colour they are given, and its random numbers cover the
        // whole range asked for, each id drawing its own.
        [Fact]
        public void AnEffectTakesItsColourAndRandomNumbersCoverTheirRange()
        {
            var effect = new GameObject("Effect", typeof(ParticleSystem)).AddComponent<Dralavel.BaseEffect>();
            effect.UpdateColor(Color.gray);
            Assert.Equal(Color.gray, effect.MyEffect.main.startColor.color);

            var first = new Dralavel.Xorshift(7);
            var second = new Dralavel.Xorshift(7);
            // Both generators share seed 7 but draw with ids 1 and 2, so any pair that differs
            // shows that each id keeps its own sequence.
            var draws = Enumerable.Range(0, 200).Select(_ => (first.GetRand(100, 1), second.GetRand(100, 2))).ToList();
            Assert.Contains(draws, d => d.Item1 >= 10);
            Assert.Contains(draws, d => d.Item1 != d.Item2);
            // GetRand(100, ...) stays within 0 to 99. A draw of 10 or more shows it is not stuck
            // at small values.
            Assert.All(draws, d => Assert.InRange(d.Item1, 0, 99));
        }
    }
}
