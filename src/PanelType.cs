/*
 * Names the UI panels that can be shown, from the title screen to the new-skin notice.
 */
using UnityEngine;

public enum PanelType
{
    Title,
    Game,
    Continue,
    LevelClear,
    Shop,
    NewSkinNotify,
}
