/*
 * Asset, created from the Dralavel editor menu, that defines one shop's type and skin entries;
 * Shop reads skinList for spawning, counting and lookups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel.Skin
{
    [CreateAssetMenu(menuName ="Dralavel/Create ShopTable",fileName ="ShopTable")]
    public class ShopTable : ScriptableObject
    {
        [SerializeField]
        public ShopType shopType;
        [SerializeField,OneLine.OneLine]
        public List<SkinInfo> skinList;
    }
}
