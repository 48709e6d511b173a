using System.Collections.Generic;
using System.Linq;
using Dralavel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Traffic, near misses, power-up, crash and continue, through the start's scene.</summary>
    public class GameTrafficTests : GameTest
    {
        // A returning player at that level (zero-based index), with a fixed seed.
        static GameHost At(int level, int seed)
        {
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt("CurrentLevel", level);
            return new GameHost(seed);
        }

        static PlayerProvider Player => ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player;

        static string Traffic(string screen) => screen.Split('\n').Last(l => l.StartsWith("traffic:"));

        [Fact]
        public void TrafficCrossesTheRoadsAndPassingCloseScoresANearMiss()
        {
            var host = At(1, 3);
            var early = Run(host, "tap", "press", "wait 1", "screen");
            var screens = Enumerable.Range(0, 8).Select(_ => Run(host, "wait 0.25", "screen")).ToList();

            Assert.NotEqual(Traffic(early), Traffic(screens[0]));
            Assert.Contains(screens, s => s.Contains("擦肩而过 +2"));
            Assert.DoesNotContain(screens, s => s.Contains("[Continue]"));
        }

        [Fact]
        public void HoldingPowersTheCarUpAndThePoweredCarBlowsUpTheCarItHitsForPoints()
        {
            var host = At(2, 2);
            var powered = Run(host, "tap", "press", "wait 5", "screen");
            Assert.Contains("mode PowerUp", powered);

            var hit = Run(host, "wait 1", "screen");
            Assert.Contains("sound: Impact", hit);
            Assert.Contains("| +30", hit);
            Assert.Contains("state Operational mode Normal", hit);
            Assert.DoesNotContain("[Continue]", hit);
        }

        [Fact]
        public void ACrashOffersToContinueContinuingRevivesTheCarAndDecliningRestartsTheLevel()
        {
            var host = At(1, 7);
            var crashed = Run(host, "tap", "press", "wait 2.5", "screen");
            Assert.Contains("[Continue]", crashed);
            Assert.Contains("10% 完成", crashed);
            Assert.Contains("ContinueButton, CancelButton", crashed);

            var revived = Run(host, "release", "click ContinueButton", "wait 0.2", "screen");
            Assert.Contains("video: ContinueGame", revived);
            Assert.DoesNotContain("[Continue]", revived);
            var driven = Run(host, "press", "wait 1", "screen");
            Assert.Contains("state Operational", driven);
            Assert.True(World(driven)[6] > World(revived)[6] + 3, "the revived car drives on");

            var again = Run(host, "wait 3", "screen");
            Assert.Contains("sound: TrainHorn", again);
            Assert.Contains("[Continue]", again);
            var score = World(again)[1];
            var restarted = Run(host, "release", "click CancelButton", "wait 1", "screen");
            Assert.Contains("[Title]", restarted);
            Assert.Equal(new[] { 2, 0, score }, World(restarted).Take(3));
        }

        // Every line type of the level table, as StageCreater lays it: the floor's script, its pool
        // type and the side pieces at its end (for the floors that take one from GroundManager).
        [Fact]
        public void EachLineTypeLaysItsFloorWithItsSide()
        {
            new GameHost(1);
            var rows = new (LineType type, int p1, int p2, float p3, string laid)[]
            {
                (LineType.Building, 0, 0, 0, "AirSpace/BuildingSpace:Ground"),
                (LineType.Signal, 0, 0, 0, "AirSpace/BuildingSpace:Ground"),
                (LineType.Road, 0, 0, 0, "Road/Road:SideRoad"),
                (LineType.Train, 0, 0, 0, "TrainRoad/TrainRoad:RailRoad"),
                (LineType.None, 0, 0, 0, "AirSpace/AirSpace:Ground"),
                (LineType.Cliff, 0, 0, 0, "Cliff/Cliff:Ground"),
                (LineType.River, 0, 0, 0, "River/River"),
                (LineType.Cliff, 0, 0, 0, "Cliff/Cliff:Ground"),
                (LineType.Billiards, 30, 20, 1, "BilliardsCarRoad/BilliardsRoad"),
                (LineType.TrainBilliards, -30, 20, 1, "BilliardsCarRoad/BilliardsTrainRoad"),
                (LineType.ThreeLine, 45, 20, 0, "ThreeLineRoad/ThreeLineRoad"),
                (LineType.Horizontal, -45, 16, 0, "HorizontalRoad/HorizontalRoad"),
                (LineType.Bridge, 0, 16, 0, "BaseBridge/Bridge"),
                (LineType.RoundAbout, 0, 90, 1, "Roundabout/Roundabout"),
                (LineType.Highway, 0, 0, 0, "Road/Highway:Ground+Highway"),
                (LineType.Tutorial_start, 0, 0, 0, "TutorialStop/Tutorial_start:SideRoad"),
                (LineType.Tutorial_end, 0, 0, 0, "Road/Tutorial_end:SideRoad"),
            };
            var floors = Lay(rows.Select(r => (r.type, r.p1, r.p2, r.p3)));
            Engine.Advance(0.1f);

            var sides = Object.FindObjectsOfType<BaseSide>();
            var laid = floors.Select(f => f.GetType().Name + "/" + f.MySpawnerType
                + (f is AirSpace || f is Cliff
                    ? ":" + string.Join("+", sides.Where(s => Flat(s.transform.position - f.EndPos).magnitude < 0.01f).Select(s => s.GetType().Name).OrderBy(n => n))
                    : ""));
            Assert.Equal(rows.Select(r => r.laid), laid);

            // The signal row stands its signal beside the road that follows it.
            Assert.Single(Object.FindObjectsOfType<TrafficSignal>(), s => Flat(s.transform.position - floors[1].EndPos).magnitude < 4f);
            // The roundabout's traffic comes from its own spawner.
            Assert.Single(Object.FindObjectsOfType<ObstacleSpawner>());
        }

        // Laid floors hand back what they took from the pool (their side pieces, the ground beside
        // cliffs, three-line roads and highways, the trees, the roundabout's traffic spawner) when
        // they go, and a stage laid again reuses them.
        [Fact]
        public void RemovedFloorsHandTheirPiecesBackToThePoolForReuse()
        {
            new GameHost(1);
            var rows = new (LineType, int, int, float)[]
            {
                (LineType.Building, 0, 0, 0), (LineType.Cliff, 0, 0, 0), (LineType.ThreeLine, 45, 20, 0),
                (LineType.Highway, 0, 0, 0), (LineType.RoundAbout, 0, 90, 1), (LineType.Building, 0, 0, 0),
            };
            var pieces = new[] { SpawnerType.Ground, SpawnerType.Tree, SpawnerType.ObstacleSpawner, SpawnerType.HighwayRoad, SpawnerType.MeshMaker, SpawnerType.FanMaker };
            Engine.Advance(0.1f);
            var before = Pool(pieces, active: true);

            var floors = Lay(rows, all: true);
            Engine.Advance(0.1f);
            foreach (var floor in floors) floor.Deactivate();
            Engine.Advance(0.1f);
            Assert.Equal(before, Pool(pieces, active: true));

            // Trees are left out: how many a row takes is random.
            var made = Pool(pieces, active: false).Where((_, i) => pieces[i] != SpawnerType.Tree);
            Lay(rows, all: true);
            Engine.Advance(0.1f);
            Assert.Equal(made, Pool(pieces, active: false).Where((_, i) => pieces[i] != SpawnerType.Tree));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ACarHitInNormalModeEndsTheRunButAPoweredCarBlowsItUpForPoints(bool powered)
        {
            var host = new GameHost(1);
            Run(host, "tap", "wait 0.2");
            if (powered) Player.PowerUp();
            var car = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Car).GetComponent<Obstacle>();
            car.MoveWorldPos(Player.transform.position + Vector3.forward * 4f);
            car.UpdateWorldRotation(Vector3.up * 180f);
            car.Init(Player.CurrentFloor, 30f, 0.5f);

            var after = Run(host, "wait 2", "screen");

            if (powered)
            {
                Assert.Contains("state Operational mode Normal", after);
                Assert.InRange(World(after)[1], 10, 12);
                Assert.False(car.gameObject.activeSelf, "the car blew up");
                Assert.DoesNotContain("[Continue]", after);
            }
            else
            {
                Assert.Contains("state Ignore", after);
                Assert.Contains("[Continue]", after);
                Assert.Equal("Crashed", SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType);
            }
        }

        // A wall crash revives the car on the next cliff; with none ahead the panel offers no revive
        // (only the decline), and the countdown running out restarts the level.
        [Fact]
        public void AWallCrashWithNoCliffAheadOffersNoReviveAndTheCountdownRestartsTheLevel()
        {
            var host = At(1, 1);
            Run(host, "tap", "wait 0.2");
            Player.transform.position += Vector3.right * 4f;

            var crashed = Run(host, "wait 1.5", "screen");
            Assert.Contains("[Continue]", crashed);
            Assert.DoesNotContain("ContinueButton", crashed);
            Assert.Contains("CancelButton", crashed);

            var restarted = Run(host, "wait 5", "screen");
            Assert.Contains("[Title]", restarted);
            Assert.DoesNotContain("[Continue]", restarted);
            Assert.Equal(new float[] { 2, 0 }, World(restarted).Take(2));
        }

        // Sinking in the river ends the run; continuing puts the car back on the first cliff at or
        // after the floor it was on.
        [Fact]
        public void SinkingInTheRiverEndsTheRunAndContinuingRevivesTheCarOnACliff()
        {
            var host = At(2, 1);
            var sunk = Run(host, "tap", "press", "wait 1.5", "release", "wait 3", "press", "wait 0.7", "release", "wait 2",
                "press", "wait 0.8", "release", "wait 2", "screen");
            Assert.Contains("sound: Splash", sunk);
            Assert.Contains("[Continue]", sunk);
            Assert.Equal("Submerged", SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType);

            Run(host, "click ContinueButton", "wait 0.2");
            Assert.Contains(Object.FindObjectsOfType<Cliff>(), c => Flat(c.MyWorldPos - Player.transform.position).magnitude < 0.1f);
        }

        // A roundabout may be the first floor, with none before it; its cars and the player's ring
        // path go straight from one waypoint to the next.
        [Fact]
        public void ARoundaboutLaysAsTheFirstFloorAndItsWaypointsAreWalkedStraight()
        {
            new GameHost(1);
            var creater = Object.FindObjectOfType<StageCreater>();
            var row = new LevelTable.Floor(LineType.RoundAbout, 0) { freeParam1 = 0, freeParam2 = 90, freeParam3 = 1 };
            var roundabout = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Roundabout).GetComponent<Roundabout>();
            roundabout.Init(null, row, 10f, creater.RoadWidth, 0, 0);
            Assert.Single(Object.FindObjectsOfType<ObstacleSpawner>());

            var mover = new WayPointMover();
            mover.Init(new[] { new Vector3(10f, 0f, 0f), new Vector3(0f, 0f, 10f) });
            var half = mover.GetNextPoint(0.5f * Mathf.Sqrt(200f) / Time.deltaTime);
            Assert.True((half - new Vector3(5f, 0f, 5f)).magnitude < 0.01f, "halfway is the segment's middle");
        }

        // Ride coins step back along their floor's own forward, so on a turned floor they stay on it.
        [Fact]
        public void RideCoinsOnATurnedFloorLieAlongThatFloor()
        {
            new GameHost(1);
            Engine.Advance(0.1f);
            var before = Object.FindObjectsOfType<Coin>();
            var table = ScriptableObject.CreateInstance<LevelTable>();
            table.floorList = new List<LevelTable.Floor>
            {
                new LevelTable.Floor(LineType.Building, 0) { horizontalAngle = 30 },
                new LevelTable.Floor(LineType.Building, 0) { horizontalAngle = 30, myGimmick = Prefabs.Gimmick("RideCoinSpawner") },
            };
            var creater = Object.FindObjectOfType<StageCreater>();
            creater.CreateStage(table);
            while (!creater.IsCreatedAllFloor) creater.CreateNextFloor();
            var floor = Object.FindObjectsOfType<BaseFloor>().Single(f => f.FloorId == 1 && f.HorizontalAngle == 30);

            var coins = Object.FindObjectsOfType<Coin>().Except(before).ToList();
            Assert.Equal(5, coins.Count);
            Assert.All(coins, c => Assert.True(Vector3.Cross(Flat(c.transform.position - floor.MyWorldPos), floor.Forward).magnitude < 0.5f, "on the floor's centre line"));
        }

        // The car model's moves ease by their curve; a gauge already at its target still finishes.
        [Fact]
        public void TheCarModelMovesByItsCurveAndTheGaugeAtItsTargetFinishesAtOnce()
        {
            var host = new GameHost(1);
            var model = Player.GetComponent<PlayerModel>();
            var start = model.MyLocalPos;
            var curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0f), new Keyframe(1f, 1f));
            model.MoveLocalPos(curve, start + Vector3.right, 1f);
            Engine.Advance(0.4f);
            Assert.True(model.MyLocalPos.x - start.x < 0.05f, "still at the curve's flat start");
            Engine.Advance(1f);
            Assert.True((model.MyLocalPos - start - Vector3.right).magnitude < 0.01f);

            Run(host, "tap");
            var gauge = Object.FindObjectOfType<HoldGauge>();
            var finished = false;
            gauge.UpdateFillAmount(gauge.FillAmount, 0.1f, () => finished = true);
            Assert.True(finished);
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        // Lays a level of these rows after the current stage, all of them at once; returns the
        // rows' floors (or, with all, every floor laid: lead-in, rows and after the goal).
        static List<BaseFloor> Lay(IEnumerable<(LineType type, int p1, int p2, float p3)> rows, bool all = false)
        {
            var table = ScriptableObject.CreateInstance<LevelTable>();
            table.floorList = rows.Select(r => new LevelTable.Floor(r.type, 0) { freeParam1 = r.p1, freeParam2 = r.p2, freeParam3 = r.p3 }).ToList();
            var creater = Object.FindObjectOfType<StageCreater>();
            var last = creater.PrevSpawnFloor;
            creater.CreateStage(table);
            while (!creater.IsCreatedAllFloor) creater.CreateNextFloor();

            var floors = new List<BaseFloor>();
            for (var f = creater.PrevSpawnFloor; f != last; f = f.PrevFloor)
            {
                if (all || f.FloorId >= 0) floors.Insert(0, f);
            }
            return floors;
        }

        // How many pooled pieces of each type are active (or were made at all).
        static int[] Pool(SpawnerType[] types, bool active)
        {
            var spawners = SingletonMonoBehaviour<ObjectPutter>.Instance.GetComponentsInChildren<Spawner>(true);
            return types.Select(t => spawners.Where(s => s.spawnerType == t)
                .Sum(s => Enumerable.Range(0, s.transform.childCount).Count(i => !active || s.transform.GetChild(i).gameObject.activeSelf))).ToArray();
        }
    }
}
