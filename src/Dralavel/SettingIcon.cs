/*
 * Button that toggles a settings menu. Each click flips isShown and either fans two columns of
 * buttons out from the icon or pulls them back, while the icon rotates and a window pops in or out
 * with a small overshoot. The button lists are gathered once in Awake from two parent transforms,
 * and OnActivate hides every button so the menu starts closed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public class SettingIcon : ImageParts
    {
        [SerializeField]
        Transform iconListParent;

        [SerializeField]
        Transform languageParent;

        [SerializeField]
        ImageParts window;

        bool isShown;

        List<ButtonParts> iconList = new List<ButtonParts>();

        List<ButtonParts> languageIconList = new List<ButtonParts>();

        protected override void Awake()
        {
            base.Awake();

            isShown = false;

            // GetComponentsInChildren without includeInactive finds ButtonParts only on active
            // objects, and it includes the parent itself if the parent carries one; buttons added
            // after Awake are not picked up.
            iconList = iconListParent.GetComponentsInChildren<ButtonParts>().ToList();
            languageIconList = languageParent.GetComponentsInChildren<ButtonParts>().ToList();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            isShown = false;
            window.Hide();

            foreach (var icon in iconList)
            {
                icon.Hide();
            }

            foreach (var icon in languageIconList)
            {
                icon.Hide();
            }
        }

        public void OnClick()
        {
            ChangeMode();
        }

        private void ChangeMode()
        {
            isShown = !isShown;

            if (isShown == true)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        public override void Show()
        {
            // Turns the icon to 90 over 0.25 s; Hide turns it back to 0.
            Rotate(rotationCurve, 90, 0.25f);

            var movedPosition = Vector2.zero;
            var movementMagnitude = 130;

            // Buttons stack downward from the origin: three icons go to y 0, -130 and -260.
            for (int i = 0; i < iconList.Count; i++)
            {
                iconList[i].MovePosition(movementCurve, movedPosition, 0.25f);
                iconList[i].Show();

                movedPosition.y -= movementMagnitude;
            }

            movedPosition = Vector2.zero;
            // The language column uses 120-unit steps, so its buttons sit at 0, -120, -240.
            movementMagnitude = 120;

            for (int i = 0; i < languageIconList.Count; i++)
            {
                languageIconList[i].MovePosition(movementCurve, movedPosition, 0.25f);
                languageIconList[i].Show();

                movedPosition.y -= movementMagnitude;
            }

            window.Show();
            window.Activate();

            // Grows the window from zero to 1.1 over 0.25 s, then settles it to 1 over 0.1 s,
            // which gives an overshoot pop.
            window.ChangeScale(Vector3.zero, Vector3.one * 1.1f, 0.25f, () => { window.ChangeScale(Vector3.one * 1.1f, Vector3.one, 0.1f); });

            window.UpdateRaycastTarget(true);
        }

        public override void Hide()
        {
            Rotate(rotationCurve, 0, 0.25f);

            var movedPosition = Vector2.zero;

            // Every button slides back to position zero, stacking on top of the others, while it
            // hides.
            for (int i = 0; i < iconList.Count; i++)
            {
                iconList[i].MovePosition(movementCurve, movedPosition, 0.25f);
                iconList[i].Hide();
            }

            movedPosition = Vector2.zero;

            for (int i = 0; i < languageIconList.Count; i++)
            {
                languageIconList[i].MovePosition(movementCurve, movedPosition, 0.25f);
                languageIconList[i].Hide();
            }

            // Reverse pop: the window swells to 1.1 over 0.1 s, shrinks to zero over 0.2 s, and
            // only then is hidden, so the shrink stays visible.
            window.ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.1f, () => { window.ChangeScale(Vector3.one * 1.1f, Vector3.zero, 0.2f, () => { window.Hide(); }); });
        }
    }
}
