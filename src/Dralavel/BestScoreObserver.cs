/*
 * Shows the saved best score on the Title panel as "Best : N". When no label is set in the
 * inspector, Awake loads the label prefab from Resources and adds it to the Title panel, so the
 * PanelSwitcher must have woken first.
 */
using UnityEngine;

namespace Dralavel
{
    public class BestScoreObserver : Observer
    {
        [SerializeField]
        private BaseTextParts bestScoreText;

        void Awake()
        {
            Prepare();
        }

        private void Prepare()
        {
            if (bestScoreText == null)
            {
                var prefab = Resources.Load("DralavelPrefabs/uGUI/BestScoreText");
                var text = (GameObject)Instantiate(prefab);
                bestScoreText = text.GetComponent<BaseTextParts>();

                SingletonMonoBehaviour<PanelSwitcher>.Instance.AddParts(PanelType.Title, bestScoreText);
                bestScoreText.ChangeScale(Vector3.one);
                // Sits 100 units below where ScoreObserver puts the current score.
                bestScoreText.MovePositionOnAnchor(Vector3.down * 375f);
            }
        }

        public override void Notify()
        {
            var bestScore = SingletonMonoBehaviour<ScoreManager>.Instance.CurrentBestScore;

            bestScoreText.UpdateText(LanguageTranslater.Loc("title.best") + bestScore);
        }
    }
}
