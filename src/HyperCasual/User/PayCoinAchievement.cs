/*
 * A shop item priced in a virtual coin: paramName picks the coin, value is the price, and itemName
 * lets AchievementManager find it for purchase by name. It is unlocked only through
 * AchievementManager's purchase path. Progress compares the coin's current balance against the
 * price.
 */
using UnityEngine;
namespace HyperCasual.User
{

    public class PayCoinAchievement : AchievementBase
    {
        [SerializeField]
        private string itemName;

        [System.NonSerialized]
        private UserDataManager.VirtualCoin _targetCoin;

        public string ItemName => itemName;

        public UserDataManager.VirtualCoin TargetCoin
        {
            get
            {
                // The cached coin is fetched again when it is missing or has an empty key.
                if (_targetCoin == null || string.IsNullOrEmpty(_targetCoin.Key))
                {
                    _targetCoin = SettingsObject<UserDataManager>.Instance.GetVirtualCoin(paramName);
                }
                return _targetCoin;
            }
        }

        public override string GetDescription()
        {
            return Value.ToString();
        }

        public override string GetKey(bool refresh)
        {
            // Ignores refresh and always rebuilds the key: itemName "Hat", paramName "gold" and
            // value 50 give "ShopItem_Hat_gold_50".
            return $"ShopItem_{itemName}_{paramName}_{value}";
        }

        public override float GetRatio()
        {
            if (isUnlocked)
            {
                return 1f;
            }

            // Balance 20 against price 50 gives 0.4. The result is not clamped, so a larger
            // balance gives more than 1.
            return ((float)TargetCoin.Current / value);
        }

        public override string GetRatioText()
        {
            return $"{TargetCoin.Current}/{value}";
        }

        public override bool IsCompleted(int value, string key)
        {
            // Always false, so statistic checks never unlock a coin-priced item.
            return false;
        }
    }
}
