/*
 * Title panel. When activated, it hides and deactivates its window image and turns off that
 * image's raycast target so it takes no clicks. Start records the current level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class TitlePanel : Panel
    {
        [SerializeField] private ImageParts window;
        private int currentLevel;

        protected override void Start()
        {
            base.Start();
            currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
        }

        public override void Activate()
        {
            base.Activate();

            window.Hide();
            window.Deactivate();
            window.UpdateRaycastTarget(false);
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }
    }
}
