/*
 * Tab button for one shop. It labels itself with the shop type's name and tints its child parts to
 * mark its shop as active or inactive. When tapped, it plays a short scale pulse and asks
 * ShopManager to switch to its shop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel.Skin
{
    public class ShopTab : ImageParts, IPointerClickHandler
    {
        private ShopType myShopType;
        private uGUIParts[] partsList;
        private TextParts shopNameText;

        protected override void Awake()
        {
            base.Awake();
            partsList = GetComponentsInChildren<uGUIParts>();
            shopNameText = GetComponentInChildren<TextParts>();
        }

        public void Init(ShopType type)
        {
            myShopType = type;
            // Shop.Awake can call Init before this tab's own Awake has run, so the text part is
            // looked up again if it is still null.
            if(shopNameText == null)
            {
                shopNameText = GetComponentInChildren<TextParts>();
            }
            shopNameText.UpdateText(myShopType.ToString());
        }

        public override void Show()
        {
            foreach (var parts in partsList)
            {
                parts.ChangeColor(Color.white);
            }
        }

        public override void Hide()
        {
            foreach (var parts in partsList)
            {
                // Color subtraction works per component, so every channel, alpha included, becomes
                // 0.8.
                parts.ChangeColor(Color.white - new Color(0.2f, 0.2f, 0.2f, 0.2f));
            }
        }

        public void OnPointerClick(PointerEventData data)
        {
            ChangeScale(Vector3.one, Vector3.one * 1.2f, 0.15f, null);
            ShopManager.Instance.OnTapTab((int)myShopType);
        }

    }
}
