/*
 * Panel that also shows the first Dialog found among its children when it is activated; that
 * Dialog is looked up once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel.Skin
{
    public class NewSkinNotifyPanel : Panel
    {
        private Dialog dialog;

        protected override void Awake()
        {
            base.Awake();
            dialog = GetComponentInChildren<Dialog>();
        }

        public override void Activate()
        {
            base.Activate();
            dialog.Show();
        }
    }
}
