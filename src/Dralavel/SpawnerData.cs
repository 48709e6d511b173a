/*
 * Inspector-editable table asset that maps each SpawnerType to a script object and a prefab,
 * looked up by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    [Serializable]
    public class SpawnerInfo
    {
        [SerializeField]
        public SpawnerType type;

        [SerializeField]
        public UnityEngine.Object spawerScript;

        [SerializeField]
        public GameObject prefab;
    }

    [CreateAssetMenu(menuName = "Dralavel/Create SpawnerTable", fileName = "SpawnerTable")]
    public class SpawnerTable : ScriptableObject
    {
        [SerializeField, OneLine.OneLine]
        List<SpawnerInfo> infoList;

        public SpawnerInfo GetSpawnerInfo(SpawnerType type)
        {
            // Returns the first entry for the type, or null when none matches.
            return infoList.FirstOrDefault(n => n.type == type);
        }
    }
}
