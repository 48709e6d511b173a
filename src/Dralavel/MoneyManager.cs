/*
 * Keeps the virtual coin balance stored through UserDataManager, plus a displayed amount that can
 * run ahead of it. EarnOnView raises only the displayed amount and collects the gain in
 * TotalEarnMoney until SaveEarnMoney commits it. Earn and SpendMoney write to storage at once and
 * then copy the stored balance back into the displayed one. Listeners on onUpdateAmountAction
 * receive the displayed amount.
 */
using UnityEngine;
using HyperCasual;
using HyperCasual.User;

namespace Dralavel
{
	public class MoneyManager : SingletonMonoBehaviour<MoneyManager>
	{
		const string Key = "VirtualCoin";
        UserDataManager.VirtualCoin currentCoin = null;
        UserDataManager userDataManager;
        public event System.Action<long> onUpdateAmountAction;
        private long viewedCurrentAmount;
        public int TotalEarnMoney { get; private set; } = 0;

		public long CurrentAmount {
			get { return viewedCurrentAmount; }
		}

        bool IsMaxMoney()
        {
            // The cap is checked before adding, so 999999 plus 500 is still accepted and only the
            // next earn is refused.
            return 999999 < viewedCurrentAmount;
        }

        protected override void Awake() 
        {
            base.Awake();
            SetParent(GameStructure.Type.Manager);

            Prepare();
        }

        void Prepare()
        {
            userDataManager = SettingsObject<UserDataManager>.Instance;

            currentCoin = userDataManager.GetVirtualCoin(Key);
            viewedCurrentAmount = currentCoin.Current;

            UpdateMoney();
        }

        void UpdateMoney()
        {
            if (!onUpdateAmountAction.IsNullOrEmpty())
            {
                onUpdateAmountAction(CurrentAmount);
            }
        }

        public void EarnOnView(int value)
        {
            if (IsMaxMoney()) return;

            TotalEarnMoney += value;
            viewedCurrentAmount += value;
            UpdateMoney();
        }

        public void ResetEarnMoney()
        {
            TotalEarnMoney = 0;
        }

        public void SaveEarnMoney()
        {
            // With nothing pending, the displayed amount is left as it is.
            if(TotalEarnMoney == 0)
            {
                return;
            }

            userDataManager.EarnVirtualCoin(currentCoin, TotalEarnMoney);
            viewedCurrentAmount = currentCoin.Current;
            TotalEarnMoney = 0;
        }

        public void Earn(int value)
        {
            if (IsMaxMoney()) return;

            userDataManager.EarnVirtualCoin(currentCoin, value);
            viewedCurrentAmount = currentCoin.Current;
            UpdateMoney();
        }

		public bool IsEnoughMoney(int idealAmount)
		{
			return currentCoin.Current >= idealAmount;
		}

        public bool IsEnoughMoneyOnView(int idealAmount)
        {
            return viewedCurrentAmount >= idealAmount;
        }

		public bool SpendMoney(int amount)
		{
            if(amount == 0)
            {
                return true;
            }

			var spendResult = userDataManager.SpendVirtualCoin(currentCoin, amount);
			// The displayed amount is reset from storage even when spending fails, but listeners
			// are told only of a successful spend.
			viewedCurrentAmount = currentCoin.Current;

			if(spendResult)
			{
				UpdateMoney();
			}

			return spendResult;
		}
	}
}
