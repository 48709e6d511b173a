// The roadside things (trees, the traffic signal, houses), the mesh makers that fill turns, the
// roundabout's traffic spawner, the coins with their effects, the praise, and the coin gimmicks
// that level rows point at.
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    static void BuildThings()
    {
        // A tree: three models of its kinds (ShowTree picks one), their sizes spacing the row; a
        // trigger at its foot for the floors that come to overlap it. The models are triggers on
        // the Obstacle layer, like the signal's, so that the floor's sweep of its row
        // (GetObstaclesOnRoad) and a lane's ClearObstacle hand them back to the pool.
        var tree = Root(SpawnerType.Tree, typeof(Tree));
        Trigger(tree, new Vector3(0.6f, 1f, 0.6f), new Vector3(0, 0.5f, 0));
        var models = new List<MapModel>();
        for (int i = 0; i < 3; i++)
        {
            var size = new Vector3(1f + i * 0.25f, 2f + i * 0.6f, 1f + i * 0.25f);
            var model = Box("Tree" + i, tree.transform, size, new Vector3(0, size.y * 0.5f, 0), new Color(0.25f, 0.55f, 0.25f), "Obstacle");
            model.GetComponent<BoxCollider>().isTrigger = true;
            var mapModel = model.AddComponent<MapModel>();
            mapModel.ModelSize = size;
            models.Add(mapModel);
        }
        tree.GetComponent<Tree>().Set("initScale", Vector3.one).Set("treeList", models);

        // The signal builds its model from the Environment's TrafficSignalModel when it wakes.
        Root(SpawnerType.TrafficSignal, typeof(TrafficSignal)).GetComponent<TrafficSignal>().Set("initScale", Vector3.one);

        var houseModel = Root("HouseModel", typeof(MeshFilter), typeof(MeshRenderer));
        houseModel.GetComponent<MeshFilter>().sharedMesh = Assets.Box(new Vector3(2f, 2f, 2f), new Vector3(0, 1f, 0));
        houseModel.GetComponent<MeshRenderer>().sharedMaterial = Material("House", new Color(0.8f, 0.7f, 0.6f));
        Root(SpawnerType.House, typeof(House)).GetComponent<House>().Set("initScale", Vector3.one).Set("prefab", houseModel);

        // Mesh makers: the filler surface is part of the player's road.
        foreach (var type in new[] { SpawnerType.MeshMaker, SpawnerType.FanMaker })
        {
            var maker = Root(type, type == SpawnerType.MeshMaker ? typeof(MeshMaker) : typeof(FanMaker));
            maker.layer = LayerMask.NameToLayer("Floor");
            maker.tag = "PlayerRoad";
        }

        Root(SpawnerType.ObstacleSpawner, typeof(ObstacleSpawner));
    }

    static void BuildCoins()
    {
        // A coin: a trigger the player's car touches.
        var coin = Root(SpawnerType.Coin, typeof(Coin), typeof(SphereCollider));
        var ball = coin.GetComponent<SphereCollider>();
        ball.isTrigger = true;
        ball.radius = 0.6f;
        Box("Model", coin.transform, new Vector3(0.8f, 0.8f, 0.15f), Vector3.zero, new Color(1f, 0.85f, 0.2f));
        coin.GetComponent<Coin>().Set("getSound", Clip("Coin", 0.3f));

        CoinEffect(SpawnerType.CoinEffect, 0.6f);
        CoinEffect(SpawnerType.BigCoinEffect, 0.9f);

        // The praise: a phrase that pops up near the car, facing the camera.
        var praise = OneShot(Root(SpawnerType.PraiseEffect, typeof(PraiseEffect), typeof(TargetTracker), typeof(Billboard)), 1.8f);
        Tracker(praise);
        var phrase = Child("Phrase", praise.transform, Vector3.zero, typeof(RectTransform), typeof(Text), typeof(TextParts));
        phrase.GetComponent<RectTransform>().sizeDelta = new Vector2(4f, 1f);
        phrase.GetComponent<Text>().text = "Great!";
        phrase.GetComponent<TextParts>().Set("languageKey", "").Set("hideOnAwake", true);
        praise.GetComponent<PraiseEffect>()
            .Set("phraseText", phrase.GetComponent<TextParts>())
            .Set("billboard", praise.GetComponent<Billboard>())
            .Set("praiseSE", Clip("Praise", 0.8f));

        // The gimmicks level rows point at (by these names).
        Gimmick<CoinSpawner>("CoinSpawner", 5, true, true);
        Gimmick<BigCoinSpawner>("BigCoinSpawner", 3, true, false);
        Gimmick<ForwardCoinSpawner>("ForwardCoinSpawner", 5, true, true);
        Gimmick<RideCoinSpawner>("RideCoinSpawner", 5, true, true);
        Gimmick<TwoCoinSpawner>("TwoCoinSpawner", 3, false, false);
    }

    // The sparkle of a collected coin, following the car while it plays.
    static void CoinEffect(SpawnerType type, float duration)
    {
        Tracker(OneShot(Root(type, typeof(CoinEffect), typeof(TargetTracker)), duration));
    }

    // Follows its target at the offset it is given.
    static void Tracker(GameObject go)
    {
        go.GetComponent<TargetTracker>()
            .Set("trackType", TargetTracker.TrackType.DiffSync)
            .Set("trackMethod", TargetTracker.TrackMethod.Lerp)
            .Set("isSyncDirection", false);
    }

    static void Gimmick<T>(string name, int count, bool praise, bool bigOnLast) where T : CoinSpawner
    {
        var spawner = Root(name, typeof(T)).GetComponent<T>();
        spawner.Set("maxPutCount", count).Set("hasPraise", praise).Set("putBigCoinOnLast", bigOnLast);
        gimmicks[name] = spawner;
    }
}
