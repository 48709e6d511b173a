/*
 * Serializable lane kinds numbered from 0 in declaration order, so inserting or reordering entries
 * shifts every later value.
 */
using System;

/// <summary>
/// ライン番号
/// </summary>
[Serializable]
public enum LineType
{
    Building,
    Road,
    Signal,
    Train,
    None,
    Cliff,
    River,
    Billiards,
    TrainBilliards,
    ThreeLine,
    Horizontal,
    Tutorial_start,
    Tutorial_end,
    Bridge,
    RoundAbout,
    Highway,
}
