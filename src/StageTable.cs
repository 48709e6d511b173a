/*
 * Asset listing a stage's levels with their LevelTables, plus the stage's enemy table.
 * GetLevelTable cycles any level number through entries 1 to Count-1, so entry 0 is reachable only
 * by id through GetTargetLevelTable.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using OneLine;

[CreateAssetMenu(menuName = ("traffic-run/Create StageTable"), fileName = ("StageTable"))]
public class StageTable : ScriptableObject
{
    [SerializeField] public StageType stageType;
    [SerializeField] public EnemyTable enemyTable;
    [OneLine] [SerializeField] public List<StageInfo> levelList;

    public int MaxLevel => this.levelList.Count;

    /// <summary>
    /// With 5 entries, level 0 gives entry 1, level 3 gives entry 4, and level 4 wraps back to
    /// entry 1. At least two entries are needed.
    /// </summary>
    public LevelTable GetLevelTable(int currentLevel)
    {
        int targetMaxLevel = this.MaxLevel - 1;
        int targetLevel = currentLevel % targetMaxLevel;
        return this.levelList[targetLevel + 1].levelTable;
    }
    
    /// <summary>
    /// Looks up by the stored id rather than by position. Returns null when no entry has that id.
    /// </summary>
    public LevelTable GetTargetLevelTable(int levelNumber)
    {
        StageInfo stageInfo = this.levelList.FirstOrDefault(n => n.id == levelNumber);

        return stageInfo?.levelTable;
    }

    [System.Serializable]
    public class StageInfo
    {
        public int id;
        public LevelTable levelTable;
    }
}
