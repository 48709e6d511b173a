// The side pieces GroundManager lays beside the floors (by SideType), and the traffic on them:
// cars, buses, taxis, trucks and trains.
using Dralavel;
using UnityEngine;

public static partial class Prefabs
{
    static void BuildSides()
    {
        // Ground: a slab across the stage, 3.7 thick, that GroundManager sinks 1.9 or 1.95, so its
        // top lies just under the road; its sides are the walls a falling car hits.
        var ground = Root(SpawnerType.Ground, typeof(Ground), typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
        var groundSize = new Vector3(RoadLength, 3.7f, RoadWidth);
        ground.GetComponent<MeshFilter>().sharedMesh = Assets.Box(groundSize, Vector3.zero);
        ground.GetComponent<MeshRenderer>().sharedMaterial = Material("Ground", Color.green);
        ground.GetComponent<BoxCollider>().size = groundSize;

        var side = Root(SpawnerType.SideRoad, typeof(SideRoad));
        side.GetComponent<SideRoad>().Set("sideFloor", Asphalt(side.transform));

        // The highway: a fast side road with its pillars under it.
        var highway = Root(SpawnerType.HighwayRoad, typeof(Highway));
        var pillars = Child("Pillars", highway.transform, Vector3.zero);
        for (int i = 0; i < 4; i++)
        {
            Box("Pillar" + i, pillars.transform, new Vector3(1f, 3f, 1f), new Vector3(0, -1.6f, 0), Color.gray)
                .transform.localPosition = new Vector3(-45f + i * 30f, 0, 0);
        }
        highway.GetComponent<Highway>().Set("sideFloor", Asphalt(highway.transform)).Set("pillerParent", pillars.transform);

        // The railway: rails across the stage and the crossing alarm (two lamps) beside the lane.
        var rail = Root(SpawnerType.RailRoad, typeof(RailRoad));
        Box("Rails", rail.transform, new Vector3(RoadLength, 0.1f, RoadWidth), new Vector3(0, -0.06f, 0), new Color(0.4f, 0.3f, 0.2f), "Default");
        var alarm = Child("CrossingAlarm", rail.transform, new Vector3(RoadWidth * 0.5f + 0.6f, 0, -RoadWidth * 0.5f - 0.6f), typeof(CrossingAlarm));
        SpriteObject("Lamp0", alarm.transform, new Vector3(-0.3f, 1.5f, 0), new Color(1f, 0f, 0f));
        SpriteObject("Lamp1", alarm.transform, new Vector3(0.3f, 1.5f, 0), new Color(1f, 0f, 0f));
        alarm.GetComponent<CrossingAlarm>().Set("alartSound", Clip("CrossingAlarm", 1.2f)).Set("trainSound", Clip("TrainPass", 2f));

        // The waterway: a wet side, water across the stage under the road.
        var waterway = Root(SpawnerType.Waterway, typeof(Waterway));
        waterway.GetComponent<Waterway>()
            .Set("waterModel", (MapModel)Water(waterway.transform))
            .Set("splashEffect", OneShot(Child("Splash", waterway.transform, Vector3.zero, typeof(BaseEffect)), 1f).GetComponent<BaseEffect>())
            .Set("splashSound", Clip("Splash", 1f));
    }

    // A road strip across the stage (solid, for rolled cars to land on), its top 0.01 under the
    // floor's surface; traffic runs 0.02 above the strip's origin.
    static Renderer Asphalt(Transform parent)
    {
        return Box("SideFloor", parent, new Vector3(RoadLength, 0.1f, RoadWidth), new Vector3(0, -0.06f, 0), Color.gray, "Default")
            .GetComponent<MeshRenderer>();
    }

    static void BuildTraffic()
    {
        var horn = Clip("Horn", 0.5f);
        Car(SpawnerType.Car, typeof(Car), new Vector3(1.1f, 1.1f, 2.4f), 20, new Color(0.85f, 0.25f, 0.25f), horn);
        Car(SpawnerType.Taxi, typeof(Car), new Vector3(1.1f, 1.2f, 2.5f), 22, new Color(0.95f, 0.76f, 0.19f), horn);
        Car(SpawnerType.Bus, typeof(Bus), new Vector3(1.4f, 1.8f, 5f), 16, new Color(0.25f, 0.65f, 0.35f), horn);
        // The truck builds its model from the Environment's TruckModel when it wakes.
        Car(SpawnerType.Truck, typeof(Truck), new Vector3(1.2f, 1.4f, 3f), 15, Color.white, horn);

        var train = Root(SpawnerType.Train, typeof(Train));
        train.tag = "Obstacle";
        train.layer = LayerMask.NameToLayer("Obstacle");
        train.GetComponent<Rigidbody>().isKinematic = true;
        var model = Box("Model", train.transform, new Vector3(2.4f, 3f, 24f), new Vector3(0, 1.5f, 0), new Color(0.2f, 0.4f, 0.8f), "Obstacle", "Obstacle");
        model.AddComponent<MapModel>().ModelSize = new Vector3(2.4f, 3f, 24f);
        OneShot(Child("Explosion", train.transform, Vector3.zero, typeof(BaseEffect)), 1f);
        train.GetComponent<Train>().Set("speed", 40).Set("trainSound", Clip("Train", 3f)).Set("hornSound", Clip("TrainHorn", 1f));
    }

    // A car: kinematic body moved by the script, the model (tagged and layered Obstacle, as the
    // player's and the searches' tests want) unless the script builds it, head and back lights,
    // and the explosion it blows up with.
    static void Car(SpawnerType type, System.Type script, Vector3 size, int speed, Color color, AudioClip horn)
    {
        var car = Root(type, script);
        car.tag = "Obstacle";
        car.layer = LayerMask.NameToLayer("Obstacle");
        car.GetComponent<Rigidbody>().isKinematic = true;
        if (type != SpawnerType.Truck)
        {
            var model = Box("Model", car.transform, size, new Vector3(0, size.y * 0.5f, 0), color, "Obstacle", "Obstacle");
            model.AddComponent<MapModel>().ModelSize = size;
        }
        float front = size.z * 0.5f, low = size.y * 0.35f;
        Light(car.transform, "HeadLightL", new Vector3(-size.x * 0.3f, low, front), ObstacleLight.LightType.Head);
        Light(car.transform, "HeadLightR", new Vector3(size.x * 0.3f, low, front), ObstacleLight.LightType.Head);
        Light(car.transform, "BackLightL", new Vector3(-size.x * 0.3f, low, -front), ObstacleLight.LightType.Back);
        Light(car.transform, "BackLightR", new Vector3(size.x * 0.3f, low, -front), ObstacleLight.LightType.Back);
        OneShot(Child("Explosion", car.transform, Vector3.zero, typeof(BaseEffect)), 1f);
        car.GetComponent<Obstacle>().Set("speed", speed).Set("hornSound", horn).Set("initScale", Vector3.one);
    }

    static void Light(Transform car, string name, Vector3 pos, ObstacleLight.LightType type)
    {
        SpriteObject(name, car, pos, Color.white, typeof(ObstacleLight)).GetComponent<ObstacleLight>().Set("type", type);
    }
}
