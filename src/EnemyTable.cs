/*
 * ScriptableObject asset listing, per spawner type, alternative textures used as colour
 * variations. Lookups return the first entry whose type matches, or null when none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralavel;
using UnityEngine;

[CreateAssetMenu(menuName = "traffic-run/Create EnemyTable", fileName = "EnemyTable")]
public class EnemyTable : ScriptableObject
{
    [Serializable]
    public class EnemyInfo
    {
        [SerializeField]
        public SpawnerType type;
        [SerializeField]
        public List<Texture> colorVariationList;

        public int MaxColorVariationCount { get { return this.colorVariationList.Count; } }

        public bool HasColorVariation
        {
            get
            {
                return 0 < this.colorVariationList.Count;
            }
        }

        /// <summary>
        /// Integer Range excludes the upper bound, so the index runs from 0 to Count - 1; with an
        /// empty list it is out of range, which HasColorVariation lets callers detect.
        /// </summary>
        public Texture GetRandomTexture()
        {
            return this.colorVariationList[UnityEngine.Random.Range(0, MaxColorVariationCount)];
        }
    }

    [SerializeField]
    private List<EnemyInfo> infoList;

    public bool HasEnemyInfo(SpawnerType type)
    {
        // True when at least one entry has the given type.
        return (this.infoList.FirstOrDefault(n => n.type == type) != null);
    }

    public EnemyInfo GetEnemyInfo(SpawnerType type)
    {
        return this.infoList.FirstOrDefault(n => n.type == type);
    }
}
