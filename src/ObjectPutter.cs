/*
 * The pool of every spawnable prefab of the stage: floors, side pieces, cars, trains, coins, trees,
 * signals, mesh makers and effects. Each SpawnerType gets its own Dralavel.Spawner child on first
 * use, fed with the prefab that the SpawnerTable asset lists for that type. As with Spawner, an
 * object is free again once it is inactive, so whoever deactivates it returns it. A handed-out
 * object that is a MapObject is activated with its type, which runs its OnActivate.
 */
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class ObjectPutter : SingletonMonoBehaviour<ObjectPutter>
{
    [SerializeField]
    private SpawnerTable spawnerTable;

    private Dictionary<SpawnerType, Spawner> spawnerDict = new Dictionary<SpawnerType, Spawner>();

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.LevelDesign);
    }

    public Transform PutObject(SpawnerType type)
    {
        Spawner spawner;
        if (!spawnerDict.TryGetValue(type, out spawner))
        {
            spawner = new GameObject(type.ToString()).AddComponent<Spawner>();
            spawner.transform.SetParent(transform);
            spawner.Init(type, spawnerTable.GetSpawnerInfo(type).prefab);
            spawnerDict.Add(type, spawner);
        }

        Transform putObject = spawner.Spawn();
        MapObject mapObject = putObject.GetComponent<MapObject>();
        if (mapObject != null)
        {
            mapObject.Activate(type);
        }
        return putObject;
    }
}
