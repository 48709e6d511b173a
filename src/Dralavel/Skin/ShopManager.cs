/*
 * Coordinates the child shops and the purchase flow. Awake indexes each child Shop by its shopType
 * and finds the child PurchaseDialog. Start hides every shop except the Skin shop. Tabs switch the
 * visible shop. Item taps either select an unlocked item or open the dialog through ShowDialog,
 * which stores the item and whether it is affordable for OnTapPurchase. The class also sums
 * unlocked, total and purchasable counts across shops, and keeps the latest achievement-unlocked
 * item for a notification panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel.Skin
{
    public class ShopManager : SingletonMonoBehaviour<ShopManager>
    {
        [SerializeField]
        private Dialog warningDialog;
        private Dictionary<ShopType, Shop> shopDict = new Dictionary<ShopType, Shop>();
        private PurchaseDialog purchaseDialog;
        private ShopType CurrentViewingShop;
        private SkinItem currentSelectItem;
        public bool CanPurchase { get; private set; }
        /// <summary>
        /// Set by SkinItem when it finds its achievement complete before the item itself was
        /// unlocked; a later report overwrites an earlier one.
        /// </summary>
        public SkinItem NewUnlockedAchievementItem { get; private set; }

        private const string EventName = "purchased_item";
        private const string ShopTypeParameterName = "shop_type";
        private const string ItemName = "item_name";

        protected override void Awake()
        {
            base.Awake();
            SortEventOrder();
            CurrentViewingShop = ShopType.Skin;
            purchaseDialog = GetComponentInChildren<PurchaseDialog>();
        }

        private void Start()
        {
            ShowShop();
        }

        public void ShowNewUnlockedItem()
        {
            if (NewUnlockedAchievementItem != null)
            {
                PanelSwitcher.Instance.ShowEvent(PanelType.NewSkinNotify);
            }
        }

        public void UpdateNewUnlockedAchievementItem(SkinItem target)
        {
            NewUnlockedAchievementItem = target;
        }

        private void SortEventOrder()
        {
            var shopList = GetComponentsInChildren<Shop>().ToList();
            var sortList = shopList.OrderBy(n => n.shopType).ToList();

            foreach (var item in sortList)
            {
                // Keying by shopType means a later shop with the same type replaces an earlier
                // one. Because OrderBy is stable, the one later in hierarchy order wins.
                shopDict[item.shopType] = item;
            }
        }

        public void OnTapTab(int shopNum)
        {
            // The index is clamped to 0..2 before the cast, so a tab value of 5 switches to the
            // shop type with value 2.
            shopNum = Mathf.Clamp(shopNum, 0, 2);
            SwitchShop((ShopType)shopNum);
        }

        public Shop GetShop(ShopType shopType)
        {
            // Indexes the dictionary directly, so a type with no shop throws KeyNotFoundException
            // rather than logging as HasShop does.
            return shopDict[shopType];
        }

        /// <summary>
        /// Hide every shop except the current viewing one.
        /// </summary>
        public void ShowShop()
        {
            // Called from Start, after Awake has filled shopDict. Shops are only hidden here; none
            // are shown.
            var otherShopList = shopDict.Where(shop => shop.Value.shopType != CurrentViewingShop).ToList();
            otherShopList.ForEach(shop =>
            {
                shop.Value.Hide();
            });
        }

        private void ShowShop(ShopType sType)
        {
            if(HasShop(sType))
            {
                shopDict[sType].Show();
                // The current shop changes only when the target exists, so a missing type keeps
                // the previous value.
                CurrentViewingShop = sType;
            }
        }

        private void HideShop(ShopType sType)
        {
            if (HasShop(sType))
            {
                shopDict[sType].Hide();
            }
        }

        private void SwitchShop(ShopType toShopType)
        {
            // Switching to the visible shop or to an absent one does nothing. Otherwise the old
            // shop is hidden before the new one is shown and recorded.
            if (toShopType == CurrentViewingShop || HasShop(toShopType) == false)
            {
                return;
            }
            var oldShopList = shopDict.Where(shop => shop.Value.shopType == CurrentViewingShop).ToList();
            oldShopList.ForEach(shop =>
            {
                shop.Value.Hide();
            });

            ShowShop(toShopType);
        }

        private bool HasShop(ShopType sType)
        {
            var hasShop = shopDict.ContainsKey(sType);

            if(hasShop == false)
            {
                Debug.LogError("error. shop switcher hasn't " + sType + " shop.");
            }
            return hasShop;
        }

        public void OnSelectItem(SkinItem selectedItem)
        {
            // Routes to the item's own shop, where its Order is used as the index into that shop's
            // item list.
            shopDict[selectedItem.MyShopType].OnSelect(selectedItem.Order);
        }

        /// <summary>
        /// The checks run in this order: the CanPurchase flag from ShowDialog, a stored item, then
        /// the actual spend. Each failure closes the dialog, and the two money failures also show a
        /// warning. Purchase and Purchased go to the currently viewed shop, not to the item's
        /// MyShopType.
        /// </summary>
        public void OnTapPurchase()
        {
            if (CanPurchase == false)
            {
                warningDialog.Show("Not enough star.");
                purchaseDialog.Hide();
                return;
            }

            if (currentSelectItem == null)
            {
                purchaseDialog.Hide();
                return;
            }

            if(shopDict[CurrentViewingShop].Purchase(currentSelectItem) == false)
            {
                warningDialog.Show("Not enough star.");
                purchaseDialog.Hide();
                return;
            }

            shopDict[CurrentViewingShop].Purchased(currentSelectItem.Order);
            purchaseDialog.Hide();
        }

        public void ShowDialog(SkinItem selectedItem)
        {
            currentSelectItem = selectedItem;
            // Affordability is fixed when the dialog opens. OnTapPurchase still relies on
            // SpendMoney's result, which can be false if the money changed in between.
            CanPurchase = MoneyManager.Instance.IsEnoughMoney(selectedItem.Price) && selectedItem.IsUnlocked == false;
            purchaseDialog.Show(selectedItem);
        }

        public void OnTapCancel()
        {
            purchaseDialog.Hide();
        }

        public int GetTotalUnlockedAmount()
        {
            var unlockedAmount = 0;
            foreach(var d in shopDict)
            {
                unlockedAmount += d.Value.GetUnlockedAmount();
            }
            return unlockedAmount;
        }

        public int GetTotalItemAmount()
        {
            var amount = 0;
            foreach (var d in shopDict)
            {
                amount += d.Value.GetMaxItemAmount();
            }
            return amount;
        }

        public Color GetColor(ShopType targetShopType, int order)
        {
            return shopDict[targetShopType].GetColor(order);
        }

        public bool HasPurchasableItem()
        {
            // Returns true as soon as any shop has a visible, locked coin item with a positive
            // price that the player can afford.
            foreach(var d in shopDict)
            {
                if(d.Value.HasPurchasableItem() == true)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
