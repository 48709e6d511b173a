/*
 * Chooses the LevelTable for the current level and hands it to the StageCreater on the same
 * GameObject, which builds floors from it; later floors are requested through CreateNextFloor.
 * Levels above 111 use GetLevelTable, level 0 can use the tutorial table, and other levels use
 * GetTargetLevelTable, falling back to a random layout when that returns null. It also turns a
 * floor id into a 0 to 1 progress rate for LevelManager.
 */
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using static StageTable;

[RequireComponent(typeof(StageCreater))]
public class ThisStageManager : StageManager {
    [SerializeField]
    StageTable stageTable;

    [SerializeField]
    LevelTable tutorialStageTable;

    StageCreater stageCreater;

    public EnemyTable CurrentEnemyTable {
        get {
            return stageTable.enemyTable;
        }
    }

    LevelTable currentTable;

    bool useTutorial;
    public bool IsUseTutorial {
        get {
            return useTutorial;
        }
    }

    public float ProgressRate { get; private set; }

    public void UpdateUseTutorial(bool use) {
        useTutorial = use;
    }

    protected override void Awake() {
        base.Awake();

        stageCreater = GetComponent<StageCreater>();
    }

    LevelTable GetLevelStage(int levelNumber) {
        // Clamps the index into the level list, so a negative level maps to entry 0 and anything
        // past the end maps to the last entry.
        levelNumber = Mathf.Clamp(levelNumber, 0, (stageTable.MaxLevel - 1));
        return stageTable.levelList[levelNumber].levelTable;
    }

    public override void CreateStage() {
        var currentLevel = LevelManager.Instance.CurrentLevel;
        
        if(111 < currentLevel) {
            currentTable = stageTable.GetLevelTable(currentLevel);
        } else if(currentLevel == 0 && useTutorial) {
            currentTable = tutorialStageTable;
        } else {
            currentTable = stageTable.GetTargetLevelTable(currentLevel);
            if(currentTable == null) currentTable = CreateInfiniteStage(currentLevel);
        }
        stageCreater.CreateStage(currentTable);
    }

    /// <summary>
    /// Builds a random list of floors: 30 floors up to level 60, 20 for levels 61 to 80 and 25
    /// above 80. Weights are in Building, Signal, Train, Road order; at level 70 the weights 10,
    /// 10, 5, 10 give a Train floor with probability 5/35.
    /// </summary>
    LevelTable CreateInfiniteStage(int currentLevel) {
        int stageLength = 30;

		if(60 < currentLevel) {
			stageLength = 20;
		}
        if(80 < currentLevel) {
            stageLength = 25;
		}

		LevelTable table = new LevelTable();
		table.floorList = new List<LevelTable.Floor>();

		for(int i = 0; i < stageLength; i++) {
			int lineType = 0;
			if(60 < currentLevel && currentLevel <= 80) {
				lineType = GetRandomIndexWithWeight(10, 10, 5, 10);
			} else if(80 < currentLevel) {
				lineType = GetRandomIndexWithWeight(16, 10, 7, 15);
			} else {
				lineType = GetRandomIndexWithWeight(13, 10, 7, 20);
			}
			switch(lineType) {
				case 0:
					table.floorList.Add(new LevelTable.Floor(LineType.Building, 0));
					break;
				case 1:
					table.floorList.Add(new LevelTable.Floor(LineType.Signal, 0));
					break;
				case 2:
					table.floorList.Add(new LevelTable.Floor(LineType.Train, 0));
					break;
				default:
					table.floorList.Add(new LevelTable.Floor(LineType.Road, 0));
					break;
			}
		}

		return table;
    }

	/// <summary>
	/// Draws r from 1 to the weight total and walks the weights, subtracting each until one is at
	/// least r. With 13, 10, 7, 20 (total 50) and r = 25: 13 fails and r becomes 12, 10 fails and r
	/// becomes 2, and 7 succeeds, so the index is 2. Returns -1 when no weight reaches r, for
	/// example when all weights are zero.
	/// </summary>
	int GetRandomIndexWithWeight(params int[] weightArray) {
        int total = 0;
        for(int i = 0; i < weightArray.Length; i++) {
            total += weightArray[i];
        }

		int r = Random.Range(1, total + 1);
        var index = -1;

		for(int i = 0; i < weightArray.Length; i++) {
            if(weightArray[i] >= r) {
                index = i;
                break;
            }
            r -= weightArray[i];
		}

		return index;
	}

    public override void CreateNextFloor() {
        if(stageCreater.IsCreatedAllFloor == false) {
            stageCreater.CreateNextFloor();
        }
    }

    public override void UpdateCurrentProgress(int floorId) {
        var max = currentTable.MaxFloorCount;

        // The given floor counts as reached: floorId is clamped to 0..max and one is added, then
        // the result is divided by max and capped at 1. With 30 floors, floorId 14 gives 15/30 =
        // 0.5.
        var current = Mathf.Clamp(floorId, 0, max) + 1;

        ProgressRate = Mathf.Clamp01((float)current/ max);
        LevelManager.Instance.UpdateProgress(ProgressRate);
    }
}
