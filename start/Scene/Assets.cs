// The data assets of the game, as the Unity editor would have saved them, built in code once per
// process from start/Data: the stage and level tables, the enemy table, the skin tables with their
// car prefabs, the Environment (Resources "traffic-run/Environment"), the pool table and the sounds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Dralavel;
using UnityEngine;

/// <summary>
/// Every property is set once by Build and kept for the rest of the process.
/// </summary>
public static class Assets
{
    /// <summary>
    /// Inactive and kept across scene loads; it parents every car skin and model made here, and
    /// once set it makes later Build calls return at once.
    /// </summary>
    static GameObject holder;

    public static StageTable StageTable { get; private set; }
    public static LevelTable TutorialTable { get; private set; }
    public static EnemyTable EnemyTable { get; private set; }
    public static List<SkinTable> SkinTables { get; private set; }
    public static Dralavel.Environment Environment { get; private set; }
    public static SpawnerTable SpawnerTable { get; private set; }
    public static Shader Shader { get; private set; }
    // The shared material the scene's Terrain tints with the level's colour.
    public static Material TerrainMaterial { get; private set; }

    // The player's sounds.
    public static AudioClip ImpactSound { get; private set; }
    public static AudioClip BrakeSound { get; private set; }
    public static AudioClip CrashSound { get; private set; }
    public static AudioClip GoalSound { get; private set; }

    // Needs Prefabs.Build first: level rows point at its gimmick prefabs, the pool table at its prefabs.
    public static void Build()
    {
        if (holder != null) return;
        holder = new GameObject("WorldAssets");
        // Made inactive before any child is added, so every prefab under it stays inactive in the
        // hierarchy and its components never wake as live scene objects.
        holder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(holder);
        // Shader has to be set before the first Material call, since every material is built from
        // it.
        Shader = Shader.Find("Standard");
        TerrainMaterial = Material("Terrain", Color.white);

        // Mono clips of the given length at 44100 Hz with no data written: 0.6 seconds is 26460
        // samples.
        ImpactSound = Clip("Impact", 0.6f);
        BrakeSound = Clip("Brake", 0.8f);
        CrashSound = Clip("Crash", 0.8f);
        GoalSound = Clip("Goal", 1.5f);

        BuildStage(Load<LevelsData>("levels.json"));
        BuildSkins(Load<SkinsData>("skins.json"));
        BuildEnvironment(Load<EnvironmentData>("environment.json"));
        BuildSpawnerTable();
    }

    // ---- stage, levels, enemies ----

    static void BuildStage(LevelsData data)
    {
        // One EnemyInfo per enemy, with one texture per colour named type_colour: type "Truck"
        // with colours Red and Blue gets "Truck_Red" and "Truck_Blue". The type must name a
        // SpawnerType.
        EnemyTable = Named<EnemyTable>("EnemyTable");
        var infos = new List<EnemyTable.EnemyInfo>();
        foreach (var enemy in data.enemies)
        {
            var textures = new List<Texture>();
            for (int i = 0; i < enemy.colors.Length; i++) textures.Add(Texture(enemy.type + "_" + enemy.colors[i]));
            infos.Add(new EnemyTable.EnemyInfo { type = Parse<SpawnerType>(enemy.type), colorVariationList = textures });
        }
        EnemyTable.Set("infoList", infos);

        StageTable = Named<StageTable>("StageTable");
        StageTable.stageType = Parse<StageType>(data.stageType);
        // The stage table points at the same EnemyTable object.
        StageTable.enemyTable = EnemyTable;
        StageTable.levelList = new List<StageTable.StageInfo>();
        foreach (var level in data.levels)
        {
            // Levels keep the file's order and id; id 3 gets a LevelTable named "Level3".
            StageTable.levelList.Add(new StageTable.StageInfo { id = level.id, levelTable = Level("Level" + level.id, level.floors) });
        }
        // Built the same way as a level but kept in TutorialTable, outside levelList.
        TutorialTable = Level("Tutorial", data.tutorial.floors);
    }

    static LevelTable Level(string name, FloorData[] rows)
    {
        var table = Named<LevelTable>(name);
        table.floorList = new List<LevelTable.Floor>();
        foreach (var row in rows)
        {
            // lineType and slopeAngle go through the constructor, the rest are set as fields;
            // lineType must name a LineType.
            var floor = new LevelTable.Floor(Parse<LineType>(row.lineType), row.slopeAngle)
            {
                step = row.step,
                horizontalAngle = row.horizontalAngle,
                freeParam1 = row.freeParam1,
                freeParam2 = row.freeParam2,
                freeParam3 = row.freeParam3
            };
            // An empty or missing gimmick name leaves myGimmick unset; an unknown one is logged to
            // standard error, stays null, and the build goes on.
            if (!string.IsNullOrEmpty(row.myGimmick))
            {
                floor.myGimmick = Prefabs.Gimmick(row.myGimmick);
                if (floor.myGimmick == null) Console.Error.WriteLine("Assets: no gimmick prefab " + row.myGimmick + " (" + name + ")");
            }
            table.floorList.Add(floor);
        }
        return table;
    }

    // ---- skins: one CarSkin prefab per car and colour ----

    static void BuildSkins(SkinsData data)
    {
        // One SkinTable per group in file order; each car's skins list holds one prefab per
        // colour, so a prefab's index there equals its colour index.
        SkinTables = new List<SkinTable>();
        foreach (var group in data.groups)
        {
            var table = Named<SkinTable>("SkinTable_" + group.groupType);
            table.groupType = Parse<GroupType>(group.groupType);
            table.skinList = new List<SkinInfo>();
            foreach (var car in group.cars)
            {
                var info = new SkinInfo { id = car.id, name = car.name, skins = new List<GameObject>() };
                for (int i = 0; i < car.colors.Length; i++) info.skins.Add(CarSkinPrefab(car, i));
                table.skinList.Add(info);
            }
            SkinTables.Add(table);
        }
    }

    static GameObject CarSkinPrefab(CarData car, int colorId)
    {
        // Only a kind of exactly "Patcar" gets the Patcar component and the lamp bar; any other
        // kind gets a plain CarSkin.
        bool police = car.kind == "Patcar";
        var color = ParseColor(car.colors[colorId]);
        var size = Vec(car.size);
        var go = Wiring.Make(car.name + "_" + colorId, holder.transform, police ? typeof(Patcar) : typeof(CarSkin));
        var skin = go.GetComponent<CarSkin>();
        // The theme runs from the car colour to halfway to white: #FF0000 gives red to (1, 0.5,
        // 0.5).
        skin.Set("themaColor", TwoKeys(color, Color.Lerp(color, Color.white, 0.5f)));
        skin.Set("traceTrailWidth", car.traceTrailWidth);
        skin.Set("distanceOfTire", car.distanceOfTire);
        skin.Set("isShowTailLump", car.isShowTailLump);
        skin.Set("tailLumpPos", Vec(car.tailLumpPos));

        // The body: a box resting on the ground at the car's origin.
        var body = Wiring.Make("Body", go.transform, typeof(MeshFilter), typeof(MeshRenderer));
        // The box is lifted 0.1 off the origin: a height of 1.2 puts its centre at 0.7 and spans
        // 0.1 to 1.3.
        body.GetComponent<MeshFilter>().sharedMesh = Box(size, new Vector3(0, size.y * 0.5f + 0.1f, 0));
        body.GetComponent<MeshRenderer>().sharedMaterial = Material(car.name + "_" + colorId, color);
        // The skin's own hit box (a trigger) comes first among the car's colliders, so it is the one
        // PlayerCollider switches off at the goal and on a crash; the body capsule that PlayerModel
        // adds keeps the car on the road.
        var hitBox = go.AddComponent<BoxCollider>();
        hitBox.isTrigger = true;
        // Same size and centre as the body mesh, so the trigger covers exactly the drawn box.
        hitBox.size = size;
        hitBox.center = new Vector3(0, size.y * 0.5f + 0.1f, 0);

        if (police)
        {
            var lamp = Wiring.Make("PatLamp", go.transform, typeof(PatLamp));
            // The body's top is at size.y + 0.1, so the lamp bar sits 0.1 above the roof, its red
            // and blue lamps 0.2 to either side.
            lamp.transform.localPosition = new Vector3(0, size.y + 0.2f, 0);
            Lamp("LampRed", lamp.transform, new Vector3(-0.2f, 0, 0), new Color(1f, 0f, 0f));
            Lamp("LampBlue", lamp.transform, new Vector3(0.2f, 0, 0), new Color(0f, 0f, 1f));
            skin.Set("patLamp", lamp.GetComponent<PatLamp>());
        }
        return go;
    }

    static void Lamp(string name, Transform parent, Vector3 localPos, Color color)
    {
        var lamp = Wiring.Make(name, parent, typeof(SpriteMapObject));
        lamp.transform.localPosition = localPos;
        var sprite = lamp.GetComponent<SpriteRenderer>();
        sprite.sprite = Sprite(name);
        sprite.color = color;
    }

    // ---- environment ----

    static void BuildEnvironment(EnvironmentData data)
    {
        Environment = Named<Dralavel.Environment>("Environment");
        // One LevelColor per colour set in file order, each with its own road textures; the first
        // two background entries are the gradient's ends, so each set needs at least two.
        Environment.colorSchema = new Dralavel.Environment.ColorSchema();
        foreach (var set in data.colorSets)
        {
            Environment.colorSchema.colorList.Add(new Dralavel.Environment.LevelColor
            {
                FogColor = ParseColor(set.fogColor),
                Background = TwoKeys(ParseColor(set.background[0]), ParseColor(set.background[1])),
                myRoadTexture = Texture("PlayerRoad"),
                roadTexture = Texture("SideRoad"),
                dotRoadTexture = Texture("DotRoad"),
                TreeColor = ParseColor(set.treeColor),
                GrassColor = ParseColor(set.grassColor)
            });
        }
        // All eight materials start white from the one shader.
        Environment.GroundColorMat = Material("Ground", Color.white);
        Environment.GroundColorMat2 = Material("Ground2", Color.white);
        Environment.PlayerRoadMat = Material("PlayerRoad", Color.white);
        Environment.SideRoadMat = Material("SideRoad", Color.white);
        Environment.AdditionalLineMat = Material("AdditionalLine", Color.white);
        Environment.DeepGroundMat = Material("DeepGround", Color.white);
        Environment.TreeMat = Material("Tree", Color.white);
        Environment.GrassMat = Material("Grass", Color.white);
        Environment.LevelGaugeColor = ParseColor(data.levelGaugeColor);
        Environment.LevelGaugeTextColor = ParseColor(data.levelGaugeTextColor);
        Environment.ObstacleHeadLightColor = ParseColor(data.obstacleHeadLightColor);
        Environment.ObstacleBackLightColor = ParseColor(data.obstacleBackLightColor);

        // The signal and truck models: boxes with their renderer at the root, where the scripts add
        // the collider that fits it.
        Environment.TrafficSignalModel = Model("TrafficSignalModel", new Vector3(0.4f, 3f, 0.4f), Color.gray);
        Environment.TruckModel = Model("TruckModel", new Vector3(1.2f, 1.4f, 3f), Color.white);

        // Registered under that resource path only after every field above is set.
        Resources.Register("traffic-run/Environment", Environment);
    }

    static GameObject Model(string name, Vector3 size, Color color)
    {
        var go = Wiring.Make(name, holder.transform, typeof(MeshFilter), typeof(MeshRenderer));
        // Unlike the car body, this box rests right on the origin: the 3-high signal spans 0 to 3.
        go.GetComponent<MeshFilter>().sharedMesh = Box(size, new Vector3(0, size.y * 0.5f, 0));
        go.GetComponent<MeshRenderer>().sharedMaterial = Material(name, color);
        return go;
    }

    // ---- the pool table: every SpawnerType that has a prefab ----

    static void BuildSpawnerTable()
    {
        SpawnerTable = Named<SpawnerTable>("SpawnerTable");
        var infos = new List<SpawnerInfo>();
        // Every SpawnerType value is tried in declaration order; types Prefabs has no prefab for
        // are left out.
        foreach (SpawnerType type in Enum.GetValues(typeof(SpawnerType)))
        {
            var prefab = Prefabs.Get(type);
            if (prefab != null) infos.Add(new SpawnerInfo { type = type, prefab = prefab });
        }
        SpawnerTable.Set("infoList", infos);
    }

    // ---- small makers ----

    static T Named<T>(string name) where T : ScriptableObject
    {
        // The asset lives only in memory under the given name; nothing is saved.
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    static Texture2D Texture(string name)
    {
        return new Texture2D(4, 4) { name = name };
    }

    static Sprite Sprite(string name)
    {
        // The whole 4x4 texture with a centred pivot at 20 pixels per unit, so the sprite is 0.2
        // units across.
        return UnityEngine.Sprite.Create(Texture(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 20f);
    }

    public static Material Material(string name, Color color)
    {
        return new Material(Shader) { name = name, color = color };
    }

    public static Gradient TwoKeys(Color from, Color to)
    {
        var gradient = new Gradient();
        // Colour keys at the two ends and full alpha throughout, so the gradient blends from one
        // colour to the other.
        gradient.SetKeys(new[] { new GradientColorKey(from, 0f), new GradientColorKey(to, 1f) },
            new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        return gradient;
    }

    // A box of that size around center, as a mesh.
    public static Mesh Box(Vector3 size, Vector3 center)
    {
        // Bit 0 of a corner index picks the x side, bit 1 y and bit 2 z, 0 for minus half size and
        // 1 for plus: corner 5, binary 101, is (+x, -y, +z). Twelve triangles, two per face, use
        // 36 indices.
        var h = size * 0.5f;
        var vertices = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            vertices[i] = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
        }
        return new Mesh
        {
            name = "Box",
            vertices = vertices,
            triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 }
        };
    }

    static T Parse<T>(string name) where T : struct
    {
        // Case-sensitive; a name that is not in T throws and stops Build.
        return (T)Enum.Parse(typeof(T), name);
    }

    static Vector3 Vec(float[] v)
    {
        // Takes the first three numbers; a shorter array throws.
        return new Vector3(v[0], v[1], v[2]);
    }

    // "#RRGGBB" or "#RRGGBBAA".
    public static Color ParseColor(string hex)
    {
        // Two hex digits per channel from the given offset: "#FF8000" gives (1, 128/255, about
        // 0.50, 0, 1). Alpha is read only with eight or more digits, else 1.
        hex = hex.TrimStart('#');
        Func<int, float> channel = i => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f;
        return new Color(channel(0), channel(2), channel(4), hex.Length >= 8 ? channel(6) : 1f);
    }

    static T Load<T>(string file)
    {
        // IncludeFields is needed because the data classes below use public fields, which
        // System.Text.Json skips by default; keys must match field names in case.
        var path = Path.Combine(AppContext.BaseDirectory, "Data", file);
        return JsonSerializer.Deserialize<T>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
    }

    // ---- the shapes of the data files (filled by the JSON reader) ----
#pragma warning disable CS0649

    class LevelsData
    {
        /// <summary>
        /// Must name a StageType; the tutorial has the same shape as a level.
        /// </summary>
        public string stageType;
        public LevelData[] levels;
        public LevelData tutorial;
        public EnemyData[] enemies;
    }

    class LevelData
    {
        public int id;
        public FloorData[] floors;
    }

    class FloorData
    {
        public string lineType;
        public int slopeAngle;
        public int step;
        public int horizontalAngle;
        public string myGimmick;
        public int freeParam1;
        public int freeParam2;
        public float freeParam3;
    }

    class EnemyData
    {
        public string type;
        public string[] colors;
    }

    class SkinsData
    {
        public GroupData[] groups;
    }

    class GroupData
    {
        public string groupType;
        public CarData[] cars;
    }

    class CarData
    {
        public int id;
        public string name;
        public string kind;
        /// <summary>
        /// Hex strings for ParseColor; their count sets how many prefabs the car gets.
        /// </summary>
        public string[] colors;
        /// <summary>
        /// The x, y and z of the car's box, as Vec reads them.
        /// </summary>
        public float[] size;
        public float traceTrailWidth;
        public float distanceOfTire;
        public bool isShowTailLump;
        public float[] tailLumpPos;
    }

    class EnvironmentData
    {
        public ColorSetData[] colorSets;
        public string levelGaugeColor;
        public string levelGaugeTextColor;
        public string obstacleHeadLightColor;
        public string obstacleBackLightColor;
    }

    class ColorSetData
    {
        public string fogColor;
        public string[] background;
        public string treeColor;
        public string grassColor;
    }
#pragma warning restore CS0649
}
