/*
 * Serializable surface kinds for a lane side, from ground to highway.
 */
using System;

[Serializable]
public enum SideType
{
    Ground,      // 芝生
    MapObjGround,   // エレベーター等
    River,          // 川
    Road,           // 道路
    Train,          // 線路
    Highway,        // 高速道路上
}
