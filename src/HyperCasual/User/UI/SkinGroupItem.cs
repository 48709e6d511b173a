/*
 * UI entry for one skin group. It shows the part name, tints its button with the selector's
 * selected or unselected colour, and forwards clicks with its group to the SkinSelector singleton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.User.UI
{
    public class SkinGroupItem : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private Text label;

        [NonSerialized]
        private SkinGroup group;
        public SkinGroup SkinGroup { get { return group; } }

        public void SetSkinGroup(SkinGroup group)
        {
            this.group = group;
            // SetSkinGroup must be called before a click, since OnClickButton passes the stored
            // group.
            label.text = group.Part;
        }

        public void SetSelected(bool selected)
        {
            button.image.color = selected ? SkinSelector.Instance.SelectedColor : SkinSelector.Instance.UnselectedColor;
        }

        public void OnClickButton()
        {
            SkinSelector.Instance.OnClickSkinGroup(group);
        }
    }
}
