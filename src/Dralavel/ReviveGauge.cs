/*
 * An Image gauge whose fill is nowValue divided by maxValue; InitFillAmount resets it to full.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class ReviveGauge : ImageParts 
    {
        public void InitFillAmount()
        {
            image.fillAmount = 1.0f;
        }

        public void UpdateFillAmount(float maxValue, float nowValue)
        {
            image.fillAmount = nowValue / maxValue;
        }
    }
}
