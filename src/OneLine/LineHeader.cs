/*
 * Two header styles, with None as 0 and therefore the default.
 */
using UnityEngine;

namespace OneLine
{
    public enum LineHeader
    {
        None,
        Short
    }
}
