// The prefabs ObjectPutter pools, as the Unity editor would have saved them, built in code once per
// process under an inactive holder that survives scene loads: floors with their sides, cars and
// trains, trees and signals, the goal, mesh makers, coins and effects, and the gimmick prefabs that
// level rows point at. Sizes assume StageCreater's road width 4 and road length 100; a floor's
// surface is its local y 0, with the player's lane on the "Floor" layer.
using System;
using System.Collections.Generic;
using System.Reflection;
using Dralavel;
using UnityEngine;

public static partial class Prefabs
{
    public const float RoadWidth = 4f;
    public const float RoadLength = 100f;

    static GameObject holder;
    static Shader shader;
    static readonly Dictionary<SpawnerType, GameObject> table = new Dictionary<SpawnerType, GameObject>();
    static readonly Dictionary<string, BaseGimmick> gimmicks = new Dictionary<string, BaseGimmick>();

    public static void Build()
    {
        if (holder != null) return;
        holder = new GameObject("Prefabs");
        holder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(holder);
        shader = Shader.Find("Standard");

        BuildFloors();
        BuildSides();
        BuildTraffic();
        BuildThings();
        BuildCoins();
        foreach (var t in holder.GetComponentsInChildren<Transform>(true)) Curves(t.gameObject);
    }

    // The prefab pooled for a type, or null when there is none.
    public static GameObject Get(SpawnerType type)
    {
        GameObject prefab;
        return table.TryGetValue(type, out prefab) ? prefab : null;
    }

    // A gimmick prefab that level rows point at, by its name (e.g. "CoinSpawner"), or null.
    public static BaseGimmick Gimmick(string name)
    {
        BaseGimmick gimmick;
        return gimmicks.TryGetValue(name, out gimmick) ? gimmick : null;
    }

    // ---- makers ----

    // A prefab root under the holder, listed for its type.
    static GameObject Root(SpawnerType type, params Type[] components)
    {
        var go = Root(type.ToString(), components);
        table[type] = go;
        return go;
    }

    // A prefab root under the holder (not pooled by type: a part other prefabs point at).
    static GameObject Root(string name, params Type[] components)
    {
        return Wiring.Make(name, holder.transform, components);
    }

    // A child object with the components in order.
    static GameObject Child(string name, Transform parent, Vector3 localPos, params Type[] components)
    {
        var go = Wiring.Make(name, parent, components);
        go.transform.localPosition = localPos;
        return go;
    }

    // A drawn box of that size around center (local), with a fitted solid BoxCollider when layer is
    // given (its tag too, when given).
    static GameObject Box(string name, Transform parent, Vector3 size, Vector3 center, Color color, string layer = null, string tag = null)
    {
        var go = Child(name, parent, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
        go.GetComponent<MeshFilter>().sharedMesh = Assets.Box(size, center);
        go.GetComponent<MeshRenderer>().sharedMaterial = Material(name, color);
        if (layer != null)
        {
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            go.layer = LayerMask.NameToLayer(layer);
        }
        if (tag != null) go.tag = tag;
        return go;
    }

    // A trigger box on the object.
    static BoxCollider Trigger(GameObject go, Vector3 size, Vector3 center)
    {
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        box.center = center;
        return box;
    }

    // A one-shot particle effect on the object (loop off, so BaseEffect.Play(onFinish) finishes).
    static GameObject OneShot(GameObject go, float duration)
    {
        var main = go.GetComponent<ParticleSystem>().main;
        main.loop = false;
        main.duration = duration;
        main.startLifetime = duration * 0.5f;
        return go;
    }

    static SpriteRenderer SpriteObject(string name, Transform parent, Vector3 localPos, Color color, params Type[] components)
    {
        var list = new List<Type>(components);
        if (!list.Contains(typeof(SpriteRenderer))) list.Insert(0, typeof(SpriteRenderer));
        var go = Child(name, parent, localPos, list.ToArray());
        var sprite = go.GetComponent<SpriteRenderer>();
        sprite.sprite = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 20f);
        sprite.color = color;
        return sprite;
    }

    static Material Material(string name, Color color)
    {
        return new Material(shader) { name = name, color = color };
    }

    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    // Every serialized AnimationCurve left null on the object's scripts becomes a linear 0..1 curve,
    // as an author would leave them.
    static void Curves(GameObject go)
    {
        foreach (var component in go.GetComponents<MonoBehaviour>())
        {
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.FieldType == typeof(AnimationCurve) && field.GetValue(component) == null)
                    {
                        field.SetValue(component, AnimationCurve.Linear(0f, 0f, 1f, 1f));
                    }
                }
            }
        }
    }
}
