/*
 * One shop cell bound to a SkinInfo. Initialize builds a per-shop save key, hides the cell for
 * hidden entries, loads the saved unlock flag, and sets up the price or achievement display.
 * Achievement items unlock themselves once their achievement is complete and report that discovery
 * to ShopManager. Tapping an unlocked item selects it through ShopManager; tapping a locked one
 * opens the purchase dialog. Unlock saves the flag and clears the price and gauge display.
 */
using HyperCasual;
using IOUtility = HyperCasual.IOUtility;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel.Skin
{
    public class SkinItem : ImageParts, IPointerClickHandler
    {
        [SerializeField]
        private Color selectedColor;
        [SerializeField]
        private ImageParts thumbnail;
        [SerializeField]
        private ImageParts choiseIcon;
        private SkinInfo mySkinInfo;
        public int Price { get { return mySkinInfo.Price; } }
        public int Order { get { return mySkinInfo.Order; } }
        public bool IsHide { get { return mySkinInfo.IsHide; } }
        public ImageParts Thumbnail { get { return thumbnail; } }
        public ShopType MyShopType { get; private set; }
        public SkinItemType MySkinItemType { get { return mySkinInfo.MyItemType; } }
        public HyperCasual.User.Achievement MyAchievement { get { return mySkinInfo.MyAchievement; } }
        public GameObject MyItem { get { return mySkinInfo.MySkin; } }
        private string MyKey;
        private SkinItemInfo itemInfo;

        public bool IsUnlocked { get; private set; }
        public bool HasAchievement { get { return MyAchievement != null; } }

        private const string TotalSkinItemKey = "TotalSkin";
        private string itemName;


        /// <summary>
        /// Keys listed here are passed as true to the default argument of the saved-flag load in
        /// SetState; every other key gets false.
        /// </summary>
        private readonly string[] DefaultUnlockSkinKeys =
        new string[]
         {
            "DefaultCar"
         };

        protected override void Awake()
        {
            base.Awake();
            itemInfo = GetComponentInChildren<SkinItemInfo>();
        }

        public void Initialize(SkinInfo skinInfo, ShopType shopType)
        {
            mySkinInfo = skinInfo;
            MyShopType = shopType;
            // For example, shop type value 1 and key "Red" give "1_Red", so the same unique key in
            // two shops is saved separately.
            MyKey = (int)MyShopType + "_" + mySkinInfo.UniqueKey;
            // Hidden items return before SetState, so their IsUnlocked stays false and they count
            // as locked.
            if (IsHide == true)
            {
                gameObject.SetActive(false);
                return;
            }

            // For achievement items, the later SetAchievement call replaces this coin display with
            // the gauge or clears it.
            itemInfo.ShowCoin(Price);

            thumbnail.ChangeImage(skinInfo.Thumbnail);
            choiseIcon.Hide();
            SetState();

            if(MySkinItemType == SkinItemType.Coin)
            {
                itemInfo.ShowCoin(Price);
            }

            if (MySkinItemType == SkinItemType.Achievement)
            {
                SetAchievement(MyAchievement);
            }

            if(IsUnlocked == true)
            {
                UpdateUnlockStyle();
            }
        }

        private void SetAchievement(HyperCasual.User.Achievement achievement)
        {
            // This check comes before Unlock because Unlock sets IsUnlocked. The item is therefore
            // reported only while the achievement is complete and the saved flag is still false.
            if(achievement.IsUnlocked == true && IsUnlocked == false)
            {
                ShopManager.Instance.UpdateNewUnlockedAchievementItem(this);
            }

            if (achievement.IsUnlocked == true)
            {
                Unlock();
                return;
            }
            var ratio = achievement.GetRatio();
            itemInfo.ShowAchievement(ratio);
        }

        private void SetState()
        {
            var unlock = false;
            if(IsDefaultUnlock(mySkinInfo.UniqueKey) == true)
            {
                unlock = true;
            }
            // Depends on MyKey, which Initialize builds before calling this.
            IsUnlocked =  IOUtility.PlayerPrefs.LoadEncryptedBool(MyKey, unlock);
        }

        public void Unlock()
        {
            // Repeated calls do nothing, so the save and the style change happen once per item.
            if(IsUnlocked == false)
            {
                IsUnlocked = true;
                IOUtility.PlayerPrefs.SaveEncryptedBool(MyKey, true);
                UpdateUnlockStyle();
            }
        }

        private void UpdateUnlockStyle()
        {
            itemInfo.HideAll();
        }

        public void OnSelect()
        {
            choiseIcon.Show();
        }

        public void OnChange()
        {
            choiseIcon.Hide();
        }

        public void OnPointerClick(PointerEventData data)
        {
            // The pulse plays on every tap. Unlocked items are then selected by Order in their
            // shop, and locked ones open the purchase dialog.
            ChangeScale(Vector3.one * 1.1f, 0.1f, null);
            
            if(IsUnlocked == true)
            {
                ShopManager.Instance.OnSelectItem(this);
                return;
            }

            ShopManager.Instance.ShowDialog(this);
        }

        private bool IsDefaultUnlock(string uniqueKey)
        {
            for(int i = 0; i < DefaultUnlockSkinKeys.Length; i++)
            {
                if (DefaultUnlockSkinKeys[i] == uniqueKey)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
