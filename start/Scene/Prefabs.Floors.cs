// The floor prefabs StageCreater lays, one per LineType (see StageCreater.CreateFloor), and the goal.
using Dralavel;
using UnityEngine;

public static partial class Prefabs
{
    static readonly Color LaneColor = new Color(0.35f, 0.35f, 0.4f);

    static void BuildFloors()
    {
        // Empty rows get plain ground; building and signal rows the ground with trees (and the
        // signal); the highway row is a road whose side is the highway; after the tutorial's stop
        // comes a plain road.
        Cell(SpawnerType.AirSpace, typeof(AirSpace), SideType.Ground);
        Cell(SpawnerType.BuildingSpace, typeof(AirSpace), SideType.MapObjGround);
        Cell(SpawnerType.Road, typeof(Road), SideType.Road);
        Cell(SpawnerType.Highway, typeof(Road), SideType.Highway);
        Cell(SpawnerType.TrainRoad, typeof(TrainRoad), SideType.Train);
        Cell(SpawnerType.Tutorial_end, typeof(Road), SideType.Road);
        TutorialStart();
        Cliff();
        River();

        // No script drives trains across a lane, so the train billiards row is a car billiards one.
        Billiards(SpawnerType.BilliardsRoad, typeof(BilliardsCarRoad));
        Billiards(SpawnerType.BilliardsTrainRoad, typeof(BilliardsCarRoad));
        Billiards(SpawnerType.Bridge, typeof(BaseBridge));
        Billiards(SpawnerType.HorizontalRoad, typeof(HorizontalRoad));
        ThreeLine();
        Roundabout();
        Goal();
    }

    // The player's lane of a cell: a slab whose top is the floor's surface, on the Floor layer.
    static MeshRenderer Lane(Transform parent, float length)
    {
        var lane = Box("CenterFloor", parent, new Vector3(RoadWidth, 0.2f, length), new Vector3(0, -0.1f, 0), LaneColor, "Floor", "Floor");
        return lane.GetComponent<MeshRenderer>();
    }

    // An AirSpace-kind cell: its lane and the side GroundManager lays at it.
    static GameObject Cell(SpawnerType type, System.Type script, SideType side)
    {
        var go = Root(type, script);
        go.GetComponent<AirSpace>().Set("sideType", side).Set("centerFloor", Lane(go.transform, RoadWidth));
        return go;
    }

    // The tutorial's crossing: time stops just before the road while the finger is held, unless
    // the player already let go in the cover before it; the hint spot flashes meanwhile.
    static void TutorialStart()
    {
        var go = Cell(SpawnerType.Tutorial_start, typeof(TutorialStop), SideType.Road);
        var road = go.GetComponent<TutorialStop>();

        var spot = Child("Spot", go.transform, new Vector3(0, 0, -5.5f), typeof(TutorialSpot));
        var spotBox = spot.GetComponent<BoxCollider>();
        spotBox.isTrigger = true;
        spotBox.size = new Vector3(RoadWidth, 3f, 7f);
        spotBox.center = new Vector3(0, 1.5f, 0);
        var images = new System.Collections.Generic.List<SpriteRenderer>();
        for (int i = 0; i < 4; i++)
        {
            images.Add(SpriteObject("Hint" + i, spot.transform, new Vector3(i % 2 == 0 ? -1.2f : 1.2f, 0.05f, i < 2 ? 1f : -1f), Color.white));
        }
        spot.GetComponent<TutorialSpot>().Set("imageList", images);

        var stop = Child("TimeStop", go.transform, new Vector3(0, 0, -2.5f), typeof(TutorialTimeStop));
        Trigger(stop, new Vector3(RoadWidth, 3f, 1f), new Vector3(0, 1.5f, 0));
        stop.GetComponent<TutorialTimeStop>().Set("myRoad", road).Set("spot", spot.GetComponent<TutorialSpot>());

        var cover = Child("PrevCover", go.transform, new Vector3(0, 0, -6f), typeof(PrevCover));
        Trigger(cover, new Vector3(RoadWidth, 3f, 6f), new Vector3(0, 1.5f, 0));
        cover.GetComponent<PrevCover>().Set("timerStop", stop.GetComponent<TutorialTimeStop>());
    }

    static void Cliff()
    {
        var go = Root(SpawnerType.Cliff, typeof(Cliff));
        var deep = Box("DeepTerrain", go.transform, new Vector3(RoadLength, 4f, RoadWidth), new Vector3(0, -6f, 0), Color.gray);
        go.GetComponent<Cliff>().Set("centerFloor", Lane(go.transform, RoadWidth)).Set("deepTerrian", deep.GetComponent<MeshRenderer>());
    }

    // A river cell: no lane, only water whose surface lies half a unit below the road.
    static void River()
    {
        var go = Root(SpawnerType.River, typeof(River));
        go.GetComponent<River>()
            .Set("waterModel", Water(go.transform))
            .Set("splashEffect", OneShot(Child("Splash", go.transform, Vector3.zero, typeof(BaseEffect)), 1f).GetComponent<BaseEffect>())
            .Set("splashSound", Clip("Splash", 1f));
    }

    // A water slab (trigger) 5 deep, its top 0.5 below the surface: the splash sits 0.1 above it.
    static WaterModel Water(Transform parent)
    {
        var water = Box("Water", parent, new Vector3(RoadLength, 5f, RoadWidth), Vector3.zero, new Color(0.3f, 0.6f, 0.9f));
        water.transform.localPosition = new Vector3(0, -3f, 0);
        Trigger(water, new Vector3(RoadLength, 5f, RoadWidth), Vector3.zero);
        return water.AddComponent<WaterModel>();
    }

    // A piece that leaves the stage for a lane: the lane (local z along it, 20 long unless the
    // piece stretches it to its lane length) and the turnaround points at its two ends.
    static GameObject Billiards(SpawnerType type, System.Type script)
    {
        var go = Root(type, script);
        var lane = Lane(go.transform, 1f);
        lane.transform.localScale = new Vector3(1f, 1f, 20f);
        go.GetComponent<BaseFloor>()
            .Set("centerFloor", (Renderer)lane)
            .Set("startTurnaroundPoint", Turnaround("StartTurnaround", go.transform))
            .Set("endTurnaroundPoint", Turnaround("EndTurnaround", go.transform));
        return go;
    }

    // A trigger one road width square; its x scale is the width, so the exit it steers to lies
    // beyond the trigger's edge.
    static TurnaroundPoint Turnaround(string name, Transform parent)
    {
        var go = Child(name, parent, Vector3.zero, typeof(BoxCollider), typeof(TurnaroundPoint));
        go.transform.localScale = new Vector3(RoadWidth, 1f, RoadWidth);
        var box = go.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 3f, 1f);
        box.center = new Vector3(0, 1f, 0);
        return go.GetComponent<TurnaroundPoint>();
    }

    // The three-line road: the player's lane between a lane of traffic going its way (left) and
    // one coming towards it (right). Its lane begins a crossing's length past the cell the player
    // turns in and ends as far before the one it leaves by, and the fillers there have no
    // collider, so its slab is three lanes wide and reaches 18 back and ahead of its centre.
    static void ThreeLine()
    {
        var go = Billiards(SpawnerType.ThreeLineRoad, typeof(ThreeLineRoad));
        Slab(go.transform.Find("CenterFloor"), new Vector3(RoadWidth * 3, 0.2f, 36f));
        go.GetComponent<ThreeLineRoad>()
            .Set("leftLaneRoad", LaneRoad("LeftLane", go.transform, -RoadWidth, 0f))
            .Set("rightLaneRoad", LaneRoad("RightLane", go.transform, RoadWidth, 180f));
    }

    static LaneRoad LaneRoad(string name, Transform parent, float x, float yaw)
    {
        var go = Child(name, parent, new Vector3(x, 0, 0), typeof(LaneRoad));
        go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        Box("Asphalt", go.transform, new Vector3(RoadWidth, 0.1f, 20f), new Vector3(0, -0.06f, 0), Color.gray, "Default");
        return go.GetComponent<LaneRoad>();
    }

    // The roundabout: one slab under the ring and its entry and exit roads (moved to the ring's
    // centre by Place), the ring part whose pivots turn the traffic's way in and out, the traffic
    // spawner's spot 12 beyond the ring facing it, and the traffic's turnaround triggers.
    static void Roundabout()
    {
        const float radius = 25f;
        var go = Billiards(SpawnerType.Roundabout, typeof(Roundabout));
        Slab(go.transform.Find("CenterFloor"), new Vector3(radius * 2 + 6, 0.2f, radius * 2 + 16));

        var round = Child("RoundPart", go.transform, Vector3.zero);
        var start = Child("StartObstacle", round.transform, Vector3.zero);
        var end = Child("EndObstacle", round.transform, Vector3.zero);
        var spawnSpot = Child("ObstaclePos", start.transform, new Vector3(0, 0.02f, radius + 12));
        spawnSpot.transform.localRotation = Quaternion.Euler(0, 180, 0);

        go.GetComponent<Roundabout>()
            .Set("radius", radius)
            .Set("roundPart", round.transform)
            .Set("startObstacleTrans", start.transform)
            .Set("endObstacleTrans", end.transform)
            .Set("obstaclePosTrans", spawnSpot.transform)
            .Set("startObstacleTurnaroundPoint", ObstacleTurnaround("StartObstacleTurnaround", go.transform, true))
            .Set("endObstacleTurnaroundPoint", ObstacleTurnaround("EndObstacleTurnaround", go.transform, false));
    }

    // Makes a piece's lane an unscaled slab of that size, its top at the surface.
    static void Slab(Transform lane, Vector3 size)
    {
        lane.localScale = Vector3.one;
        lane.GetComponent<MeshFilter>().sharedMesh = Assets.Box(size, new Vector3(0, -0.1f, 0));
        lane.GetComponent<BoxCollider>().size = size;
    }

    static ObstacleTurnaroundPoint ObstacleTurnaround(string name, Transform parent, bool isStart)
    {
        var go = Child(name, parent, Vector3.zero, typeof(ObstacleTurnaroundPoint));
        Trigger(go, new Vector3(6f, 3f, 6f), new Vector3(0, 1f, 0));
        return go.GetComponent<ObstacleTurnaroundPoint>().Set("isStart", isStart);
    }

    // The goal: a gate 10 wide (Place scales it to the road) whose trigger clears the level, and
    // the confetti spawner.
    static void Goal()
    {
        var go = Root(SpawnerType.Goal, typeof(Goal));
        var gate = Box("GoalModel", go.transform, new Vector3(10f, 3f, 10f), new Vector3(0, 1.5f, 0), Color.white);
        Trigger(gate, new Vector3(10f, 3f, 10f), new Vector3(0, 1.5f, 0));
        gate.AddComponent<GoalModel>();

        var confetti = OneShot(Root("Confetti", typeof(BaseEffect)), 1.5f);
        var papers = Child("PaperSpawner", go.transform, Vector3.zero, typeof(Spawner));
        papers.GetComponent<Spawner>().Set("prefab", confetti);
    }
}
