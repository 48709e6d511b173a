/*
 * Clickable image whose click calls GameManager.Retry.
 */
namespace Dralavel
{
    public class TitleTransfer : Transfer
    {
        public override void OnClick()
        {
            SingletonMonoBehaviour<GameManager>.Instance.Retry();
        }
    }
}
