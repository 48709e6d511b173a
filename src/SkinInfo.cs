/*
 * Serializable description of one skin: its id, its name and one prefab per color variant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinInfo
{
    public int id;
    public string name;
    public List<GameObject> skins;
}
