/*
 * Activating the shop panel hides the tap-and-hold tutorial and shows the garage. Deactivating it
 * restores the tutorial, hides the garage, and then runs the base Panel deactivation.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    public class ShopPanel : Panel
    {
        [SerializeField]
        private TapAndHoldOperationViewer tutorial;
        [SerializeField]
        private Garage garage;
        public override void Activate()
        {
            tutorial.Deactivate();
            garage.Show();
            IsActive = true;
        }

        public override void Deactivate()
        {
            tutorial.Activate();
            garage.Hide();
            base.Deactivate();
        }
    }
}
