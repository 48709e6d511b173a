/*
 * Builds one shop's item grid from its ShopTable and tracks which item is selected. Awake spawns
 * one SkinItem per table entry, sorted by Order, and sets up the optional tab. Start writes the
 * unlocked/visible count. ShopManager routes selection and purchases here by item Order. Purchase
 * only spends money; Purchased then unlocks, recounts and selects the item, and UseItem is the
 * hook a subclass overrides to apply the choice.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Dralavel.Skin
{
    public class Shop : MonoBehaviour
    {
        [SerializeField]
        public ShopType shopType;
        [SerializeField]
        public TextParts collectedAmountText;
        [SerializeField]
        protected ShopTable shopTable;
        public SkinItem CurrentSelectItem { get; protected set; }
        private ShopTab shopTab;

        private Spawner itemSapwner;
        [SerializeField]
        private ImageParts background;
        /// <summary>
        /// Filled once in PutItems in ascending Order, so an item's index is its position in the
        /// sorted table, and hidden entries still take a slot.
        /// </summary>
        private List<SkinItem> itemList = new List<SkinItem>();
        public int MaxItemCount { get { return itemList.Count; } }

        private void Awake()
        {
            itemSapwner = GetComponentInChildren<Spawner>(true);

            shopTab = GetComponentInChildren<ShopTab>();

            if (shopTab != null)
            {
                shopTab.Init(shopType);
            }

            Init();
        }
        private void Init()
        {
            PutItems();
        }

        private void Start()
        {
            UpdateUnlockedAmount();
        }

        private void PutItems()
        {
            // OrderBy is stable, so entries with equal Order keep their order in the table.
            var sortedSkinList = shopTable.skinList.OrderBy(item => item.Order).ToList();

            var targetItemCount = sortedSkinList.Count;
            for(int i = 0; i < targetItemCount; i++)
            {
                itemList.Add(itemSapwner.Spawn().GetComponent<SkinItem>());
            }
            for(int i = 0; i < targetItemCount; i++)
            {
                itemList[i].Initialize(sortedSkinList[i], shopType);
            }
        }

        private void UpdateUnlockedAmount()
        {
            var unlockedAmount = GetUnlockedAmount();
            var maxItemAmount = GetMaxItemAmount();
            // The two counts differ in scope: unlocked counts spawned items, while the maximum
            // counts only table entries whose IsHide is false. For example, 5 entries with one
            // hidden and 2 unlocked show "2/4".
            collectedAmountText.UpdateText(unlockedAmount + "/" + maxItemAmount);
        }

        public int GetUnlockedAmount()
        {
            return itemList.Count(item => item.IsUnlocked == true);
        }

        public int GetMaxItemAmount()
        {
            return shopTable.skinList.Count(skin => skin.IsHide == false);
        }

        public bool HasPurchasableItem()
        {
            return itemList.Any(item => item.IsHide == false &&
                                        item.MySkinItemType == SkinItemType.Coin &&
                                        item.IsUnlocked == false &&
                                        0 < item.Price &&
                                        MoneyManager.Instance.IsEnoughMoney(item.Price));
        }

        /// <summary>
        /// selectOrder is used both as the index into itemList and as the value compared with the
        /// current item's Order, so the two agree only when every entry's Order equals its sorted
        /// position (0, 1, 2, ...). A locked item opens the purchase dialog instead. Reselecting
        /// the current item does nothing. Otherwise the previous item's choice icon is hidden
        /// before the new item is marked and UseItem runs.
        /// </summary>
        public void OnSelect(int selectOrder)
        {
            if(itemList[selectOrder].IsUnlocked == false)
            {
                ShopManager.Instance.ShowDialog(itemList[selectOrder]);
                return;
            }

            if (CurrentSelectItem != null)
            {
                if (CurrentSelectItem.Order == selectOrder)
                {
                   return;
                }
                CurrentSelectItem.OnChange();
            }
            CurrentSelectItem = itemList[selectOrder];
            CurrentSelectItem.OnSelect();
            UseItem();
        }

        public Color GetColor(int order)
        {
            // The clamp allows MaxItemCount itself, and the lookup is by Order, not by index. An
            // order with no matching entry yields white. For example, with 4 items an order of 9
            // clamps to 4, which matches only if some entry has Order 4.
            order = Mathf.Clamp(order, 0, MaxItemCount);
            var info = shopTable.skinList.Where(n => n.Order == order).FirstOrDefault();
            return info?.MyColor ?? Color.white;
        }

        public bool Purchase(SkinItem targetItem)
        {
            return MoneyManager.Instance.SpendMoney(targetItem.Price);
        }

        /// <summary>
        /// Runs only after Purchase succeeded. By the time of the final OnSelect the item is
        /// unlocked, so OnSelect selects it and calls UseItem rather than reopening the dialog.
        /// </summary>
        public void Purchased(int selectOrder)
        {
            itemList[selectOrder].Unlock();
            UpdateUnlockedAmount();
            OnSelect(selectOrder);
        }

        public virtual void UseItem()
        {

        }

        public GameObject GetSkinObj(int orderNumber)
        {
            var info = shopTable.skinList.Where(n => n.Order == orderNumber).FirstOrDefault();
            return info?.MySkin;
        }

        public Texture2D GetTexture(int orderNumber)
        {
            var info = shopTable.skinList.Where(n => n.Order == orderNumber).FirstOrDefault();
            return info?.Thumbnail.texture;
        }


        public void Show()
        {
            background.Activate();

            if(shopTab != null)
            {
                shopTab.Show();
            }
        }

        public void Hide()
        {
            background.Deactivate();

            if (shopTab != null)
            {
                shopTab.Hide();
            }
        }

    }
}
