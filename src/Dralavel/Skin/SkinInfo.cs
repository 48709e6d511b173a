/*
 * Serializable data for one shop entry, edited inside a ShopTable. It carries both display data
 * and unlock rules. Whether the entry is bought with coins or earned through an achievement is
 * derived from whether an achievement is assigned.
 */
using HyperCasual.User;
using System;
using UnityEngine;

namespace Dralavel.Skin
{
    [Serializable]
    public class SkinInfo
    {
        [SerializeField]
        private int order;
        [SerializeField]
        private int price;
        /// <summary>
        /// SkinItem combines this with the shop type to form the saved unlock key, so renaming it
        /// makes a previously unlocked skin load under a new key.
        /// </summary>
        [SerializeField]
        private string uniqueKey;
        [SerializeField]
        private GameObject mySkin;
        [SerializeField]
        private Sprite thumbnail;
        [SerializeField]
        private Color myColor;
        [SerializeField]
        private Achievement achievement;
        /// <summary>
        /// Hidden entries are deactivated in the shop and left out of Shop.GetMaxItemAmount, but
        /// they still take a slot in the shop's item list.
        /// </summary>
        [SerializeField]
        private bool isHide;

        public SkinInfo()
        {
            order = 0;
            price = 0;
            mySkin = null;
            thumbnail = null;
            uniqueKey = "Skin";
            myColor = Color.white;
            isHide = false;
            achievement = null;
        }

        public SkinInfo(int _order, string _uniqueKey)
        {
            order = _order;
            price = 0;
            mySkin = null;
            thumbnail = null;
            uniqueKey = _uniqueKey;
            myColor = Color.white;
            isHide = false;
            achievement = null;
        }

        public string UniqueKey { get { return uniqueKey; } set { uniqueKey = value; } }
        public int Order { get { return order; } set { order = value; } }
        public int Price { get { return price; } set { price = value; } }
        public GameObject MySkin { get { return mySkin; } set { mySkin = value; } }
        public Sprite Thumbnail { get { return thumbnail; } set { thumbnail = value; } }
        public Color MyColor { get { return myColor; } set { myColor = value; } }
        public bool IsHide { get { return isHide; } set { isHide = value; } }
        public Achievement MyAchievement { get { return achievement; } set { achievement = value; } }
        /// <summary>
        /// A null achievement means a coin item; any assigned achievement makes it an achievement
        /// item, whatever its price.
        /// </summary>
        public SkinItemType MyItemType { get { return MyAchievement == null ? SkinItemType.Coin : SkinItemType.Achievement; } }
        public bool HasAchievement { get { return achievement != null; } }
    }
}
