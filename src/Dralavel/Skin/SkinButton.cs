/*
 * Button that opens the shop panel and shows overall skin progress. It can activate only once the
 * current level is above 0. Each activation refreshes the "unlocked / total" text and the stored
 * rate from the garage panel's totals. Appeal is a coroutine that repeatedly pulses the button and
 * plays a glow effect while the button is active, and Stop halts it through the saved handle.
 */
using HyperCasual;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel.Skin
{
    public class SkinButton : ButtonParts, IPointerClickHandler
    {
        [SerializeField]
        private BaseTextParts rateText;
        [SerializeField]
        private GameObject notificationMark;
        [SerializeField]
        private GaragePanel garagePanel;
        [SerializeField]
        private KagayakiEffect kagayakiEffect;
        [SerializeField]
        private UnlockRandomButton unlockRandomButton;
        public float UnclokRate { get { return unlockRate; } }
        float unlockRate;
        Coroutine appealCor;


        protected override bool CanActivate()
        {
            return 0 < LevelManager.Instance.CurrentLevel;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            Refresh();
        }

        public void Refresh()
        {
            var totalUnlockedAmount = garagePanel.GetTotalUnlockedAmount();
            var totalItemAmount = garagePanel.GetTotalItemAmount();
            
            // Zero unlocked gives a rate of 0 without dividing. Otherwise the rate is the clamped
            // fraction; for example, 3 of 12 gives 0.25. A total of 0 makes the float division
            // give infinity, which Clamp01 turns into 1.
            if(totalUnlockedAmount == 0)
            {
                unlockRate = 0;
            }
            else
            {
                unlockRate = Mathf.Clamp01((float)totalUnlockedAmount / totalItemAmount);
            }
            rateText.UpdateText(totalUnlockedAmount + " / " + totalItemAmount);
        }

        protected override void OnClick()
        {
            PanelSwitcher.Instance.SwitchEvent(PanelType.Shop);
            Hutui.instance.OppoMoreGame.SetActive(false);
        }

        private void Stop()
        {
            if(appealCor != null)
            {
                StopCoroutine(appealCor);
            }
        }

        System.Collections.IEnumerator Appeal()
        {
            // One second passes before the first pulse. After that, a 0.55-second pulse to 1.15
            // scale and the effect repeat every 3.5 seconds until IsActive is false.
            yield return new WaitForSeconds(1);
            while (IsActive == true)
            {
                ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.55f);
                kagayakiEffect.ShowKagayaki(new Vector2(400, 120), 1, 1.1f);
                yield return new WaitForSeconds(3.5f);
            }
        }
    }
}
