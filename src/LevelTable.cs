/*
 * Editor asset that lists a level's floors in order, one Floor row each, drawn as single inspector
 * lines by OneLine. MaxFloorCount is the row count.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "traffic-run/Create LevelTable", fileName = "LevelTable")]
public class LevelTable : ScriptableObject
{
    [Serializable]
    public class Floor
    {
        [SerializeField]
        public LineType lineType;
        [SerializeField]
        public int slopeAngle;
        [SerializeField]
        public int step;
        [SerializeField]
        public int horizontalAngle;
        /// <summary>
        /// Gimmick placed on the floor; null when the row is built through the constructor.
        /// </summary>
        [SerializeField]
        public BaseGimmick myGimmick;
        /// <summary>
        /// Generic per-floor values whose meaning is not fixed in this class.
        /// </summary>
        [SerializeField]
        public int freeParam1;
        [SerializeField]
        public int freeParam2;
        [SerializeField]
        public float freeParam3;

        /// <summary>
        /// Every field except type and slope starts at zero or null.
        /// </summary>
        public Floor(LineType type, int _slope)
        {
            this.lineType = type;
            this.slopeAngle = _slope;
            this.step = 0;
            this.horizontalAngle = 0;
            this.freeParam1 = freeParam2 = 0;
            this.freeParam3 = 0.0f;
            this.myGimmick = null;
        }
    }


    /// <summary>
    /// Column labels in the same order as the Floor fields.
    /// </summary>
    [Header("種類 | 傾斜角度 | 段差 | 横角度 | ギミック | 自由枠1 | 自由枠2 | 自由枠3 |")]
    [SerializeField, OneLine.OneLine]
    public List<Floor> floorList;

    public int MaxFloorCount
    {
        get
        {
            return floorList.Count;
        }
    }

    /// <summary>
    /// Assigns the same list reference, so later edits to either table's rows show in both.
    /// </summary>
    public void Copy(LevelTable org)
    {
        this.floorList = org.floorList;
    }
}
