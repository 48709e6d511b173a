/*
 * Serializable stage mode list, holding only Classic.
 */
using System;

[Serializable]
public enum StageType
{
    Classic,
}
