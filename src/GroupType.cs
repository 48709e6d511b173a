/*
 * Serializable group kinds; Skin is 0 and therefore the default.
 */
using System;

[Serializable]
public enum GroupType
{
    Skin,
    Skin2,
}
