// Builds the main scene from the project's classes, as Unity would load it: the game structure and
// its managers, the player's car with its effects, the camera, the terrain and light, and the UI
// (UiBuilder). Every root is built inactive, wired, then activated in the order the scripts' Awake
// calls need; SceneManager.LoadScene builds it again through Engine.SceneBuilder.
using System;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public static class SceneBuilder
{
    // The camera's offset from the car, which waits at the origin (on the first stage's lead-in
    // floor at z 0); TargetTrackingCamera keeps it.
    static readonly Vector3 cameraOffset = new Vector3(0f, 10f, -8f);
    const float cameraPitch = 48f;

    public static void Boot()
    {
        // Assets and prefabs live for the whole process, like a build's; the kit's services need
        // the Resources registrations first.
        Prefabs.Build();
        Assets.Build();
        UiBuilder.BuildAssets();
        KitServices.Boot();
        Engine.SceneBuilder = Build;
        Build();
    }

    public static void Build()
    {
        var refs = new SceneRefs { SkinTables = Assets.SkinTables };

        // ---- managers ----
        var structure = Root("GameStructure", typeof(GameStructure));
        var levelManager = Root("LevelManager", typeof(LevelManager));
        var environmentManager = Root("EnvironmentManager", typeof(EnvironmentManager));
        var adsManager = Root("AdsManager", typeof(AdsManager));
        var hutui = Root("Hutui", typeof(Hutui));
        var timeController = Root("TimeController", typeof(TimeController));
        timeController.GetComponent<TimeController>().Set("fadeCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        var skinDataManager = Root("SkinDataManager", typeof(SkinDataManager));
        skinDataManager.GetComponent<SkinDataManager>().Set("skinTableList", Assets.SkinTables);
        var objectPutter = Root("ObjectPutter", typeof(ObjectPutter));
        objectPutter.GetComponent<ObjectPutter>().Set("spawnerTable", Assets.SpawnerTable);
        var services = new List<GameObject>
        {
            Root("Config", typeof(Config)),
            Root("SoundManager", typeof(SoundManager)),
            timeController,
            Root("MoneyManager", typeof(MoneyManager)),
            skinDataManager,
            Root("DralavelAdManager", typeof(DralavelAdManager)),
            Root("GroundManager", typeof(GroundManager)),
            objectPutter,
            adsManager,
            hutui,
        };

        // ---- the player, the camera, the terrain and the light ----
        var player = BuildPlayer();
        var barrier = BuildBarrier();
        var nearMiss = BuildNearMissArea(player);
        player.GetComponent<PlayerEffect>().Set("barrierEffect", barrier.GetComponent<BarrierEffect>());
        var camera = BuildCamera(player);
        var terrain = Root("Terrain", typeof(MeshFilter), typeof(MeshRenderer), typeof(Terrain));
        terrain.transform.position = new Vector3(0f, -10f, 0f);
        terrain.GetComponent<MeshFilter>().sharedMesh = Assets.Box(new Vector3(1000f, 1f, 100000f), new Vector3(0f, -0.5f, 49000f));
        terrain.GetComponent<MeshRenderer>().sharedMaterial = Assets.TerrainMaterial;
        var light = Root("Directional Light", typeof(Light), typeof(DirectionalLight));
        light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);

        var game = Root("GameManager", typeof(ThisGameManager));
        var stage = Root("StageManager", typeof(ThisStageManager));
        var provider = player.GetComponent<PlayerProvider>();
        stage.GetComponent<StageCreater>().Set("playerProvider", provider);
        stage.GetComponent<ThisStageManager>().Set("stageTable", Assets.StageTable).Set("tutorialStageTable", Assets.TutorialTable);

        refs.Player = provider;
        refs.GameManager = game.GetComponent<ThisGameManager>();
        refs.MainCamera = camera.GetComponent<Camera>();

        // ---- the UI, then the fields that cross between world and UI ----
        var canvas = UiBuilder.Build(refs);
        levelManager.GetComponent<LevelManager>().Set("levelGauge", canvas.GetComponentInChildren<LevelGauge>(true));
        adsManager.GetComponent<AdsManager>().OppoMoreGame = refs.OppoMoreGame;
        hutui.GetComponent<Hutui>().OppoMoreGame = refs.OppoMoreGame;
        Wiring.Listen(refs.OppoMoreGame.GetComponent<UnityEngine.UI.Button>().onClick, hutui.GetComponent<Hutui>(), "MoreGame");
        refs.GameManager.Set("playerProvider", provider).Set("terrain", terrain.GetComponent<Terrain>())
            .Set("isSeamless", false).Set("loadingWindow", refs.LoadingWindow).Set("skinList", refs.SkinList);
        foreach (var shop in refs.SkinShops) shop.Set("playerModel", player.GetComponent<PlayerModel>());

        // ---- activation, in the order the Awake calls need ----
        // The level is read before the environment picks its colours; the managers before the
        // car and the UI whose Awake subscribe to them; the car before the camera that tracks it
        // and the UI's hold gauge; the camera before the terrain that tints its background; the
        // panel switcher before ScoreManager adds its labels; the score before the game manager
        // that resets it; the game manager before the stage that subscribes to its goal.
        structure.SetActive(true);
        levelManager.SetActive(true);
        environmentManager.SetActive(true);
        foreach (var service in services) service.SetActive(true);
        player.SetActive(true);
        barrier.SetActive(true);
        nearMiss.SetActive(true);
        camera.SetActive(true);
        terrain.SetActive(true);
        light.SetActive(true);
        canvas.SetActive(true);
        Root("ScoreManager", typeof(ScoreManager)).SetActive(true);
        game.SetActive(true);
        stage.SetActive(true);
    }

    // ---- the player's car: provider, parts, effects, sounds, lights and traces ----

    static GameObject BuildPlayer()
    {
        var player = Root("Player", typeof(PlayerProvider), typeof(PlayerCollider));
        player.tag = "Player";
        var t = player.transform;

        var mover = player.GetComponent<PlayerMover>();
        mover.Set("baseMaxSpeed", 12).Set("addScoreDistance", 2)
            .Set("pushInfo", new PlayerMover.MovementInfo { duration = 1.2f, animeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) })
            .Set("stopInfo", new PlayerMover.MovementInfo { duration = 0.6f, animeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) });

        var brakeTrace = Trace("BrakeTrace", t);
        var powerTrace = Trace("PowerTrace", t);
        var tailLight = Wiring.Make("TailLight", t, typeof(TailLight));
        foreach (var side in new[] { -1f, 1f })
        {
            var lamp = Wiring.Make(side < 0 ? "LampLeft" : "LampRight", tailLight.transform, typeof(SpriteRenderer));
            lamp.transform.localPosition = new Vector3(side * 0.3f, 0f, 0f);
            lamp.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f);
        }
        player.GetComponent<PlayerModel>().Set("traceList", new[] { brakeTrace, powerTrace })
            .Set("tailLight", tailLight.GetComponent<TailLight>()).Set("physicMat", new PhysicMaterial { name = "Player" });

        var frontLight = Wiring.Make("FrontLight", t, typeof(Light));
        frontLight.transform.localPosition = new Vector3(0f, 0.6f, 1f);
        frontLight.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
        var light = frontLight.GetComponent<Light>();
        light.spotAngle = 40f;
        light.intensity = 10f;

        player.GetComponent<PlayerEffect>()
            .Set("explodeEffect", Effect<ExplodeCircleEffect>("ExplodeEffect", t, false))
            .Set("crashEffect", Effect<CrashEffect>("CrashEffect", t, false))
            .Set("speedyEffect", Effect<BaseEffect>("SpeedyEffect", t, true))
            .Set("impactSound", Assets.ImpactSound).Set("brakeSound", Assets.BrakeSound)
            .Set("crashSound", Assets.CrashSound).Set("goalSound", Assets.GoalSound)
            .Set("frontlight", light);

        player.GetComponent<PlayerTail>()
            .Set("normalSmoke", Effect<BaseEffect>("NormalSmoke", t, true))
            .Set("powerUpSmoke", Effect<BaseEffect>("PowerUpSmoke", t, true))
            .Set("brakeTrace", brakeTrace).Set("powerTrace", powerTrace);
        return player;
    }

    // A pair of tyre trails.
    static PlayerTrace Trace(string name, Transform parent)
    {
        var trace = Wiring.Make(name, parent, typeof(PlayerTrace));
        var right = Wiring.Make("Right", trace.transform, typeof(TireTrace));
        var left = Wiring.Make("Left", trace.transform, typeof(TireTrace));
        var component = trace.GetComponent<PlayerTrace>();
        component.Set("rightTrace", right.GetComponent<TireTrace>()).Set("leftTrace", left.GetComponent<TireTrace>());
        return component;
    }

    // A particle effect under parent; a one-shot one must not loop, or it never ends.
    static T Effect<T>(string name, Transform parent, bool loop) where T : BaseEffect
    {
        var go = Wiring.Make(name, parent, typeof(T));
        var main = go.GetComponent<ParticleSystem>().main;
        main.loop = loop;
        main.duration = 1f;
        main.startLifetime = 0.5f;
        return go.GetComponent<T>();
    }

    // The revival barrier: played where the car comes back, its trigger clears the cars it meets.
    static GameObject BuildBarrier()
    {
        var barrier = Root("BarrierEffect", typeof(SphereCollider), typeof(BarrierEffect));
        var collider = barrier.GetComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = 4f;
        return barrier;
    }

    // The near-miss zone follows the car on its own object, so that the car's collider stays the
    // first one PlayerCollider finds among its children.
    static GameObject BuildNearMissArea(GameObject player)
    {
        var area = Root("NearMissArea", typeof(BoxCollider), typeof(NearMissArea), typeof(TargetTracker));
        area.tag = "NearMissArea";
        var box = area.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(3f, 1.5f, 2.5f);
        box.center = new Vector3(0f, 0.5f, 0f);
        area.GetComponent<NearMissArea>().Set("playerProvider", player.GetComponent<PlayerProvider>());
        area.GetComponent<TargetTracker>().Set("target", player.transform).Set("playTracking", true)
            .Set("trackType", TargetTracker.TrackType.Sync).Set("speed", 20).Set("isSyncDirection", true);
        return area;
    }

    static GameObject BuildCamera(GameObject player)
    {
        var go = Root("Main Camera", typeof(Camera), typeof(CameraProvider), typeof(TargetTrackingCamera), typeof(Shake), typeof(ZoomIn), typeof(ZoomOut));
        go.tag = "MainCamera";
        go.transform.position = player.transform.position + cameraOffset;
        go.transform.rotation = Quaternion.Euler(cameraPitch, 0f, 0f);
        go.GetComponent<Camera>().fieldOfView = 45f;
        go.GetComponent<TargetTrackingCamera>().Set("target", player.transform).Set("playTracking", true)
            .Set("trackType", TargetTracker.TrackType.DiffSync).Set("speed", 8).Set("isSyncDirection", false);
        return go;
    }

    // An inactive root object with the components, so that Awake waits for its fields.
    static GameObject Root(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }
}
