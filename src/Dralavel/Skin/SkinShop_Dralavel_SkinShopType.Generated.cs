/*
 * Declares the shop keys (ShopType, marked serializable) and the two item kinds (SkinItemType)
 * used by skins.
 */
using UnityEngine;
using Dralavel.Skin;

namespace Dralavel.Skin
{
    #region SkinShopKey
    [System.Serializable]
    public enum ShopType
    {
        Skin,
        Skin2,
    }
    #endregion
	#region SkinItemType
    public enum SkinItemType
    {
        Coin,
        Achievement,
    }
	#endregion
}
