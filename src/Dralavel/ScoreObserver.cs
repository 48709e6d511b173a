/*
 * Keeps an on-screen score label in step with ScoreManager and pops up short-lived "+N" labels
 * near the world point where points were earned. Awake fills in any inspector reference left empty
 * by loading prefabs from Resources and placing them on the Game panel. The Notify overloads are
 * the entry points. Each one writes CurrentScore into the main label. The positioned overloads
 * also read AdditionalScore and, when it is non-zero, spawn a pooled popup that holds its scale,
 * then shrinks and deactivates.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class ScoreObserver : Observer
    {
        [SerializeField]
        private BaseTextParts scoreText;

        [SerializeField]
        private Spawner addScoreTextSpawner;

        void Awake()
        {
            Preapre();
        }

        /// <summary>
        /// Runs from Awake, so the PanelSwitcher singleton and the Resources prefabs must exist
        /// before this object wakes; references set in the inspector are left as they are.
        /// </summary>
        private void Preapre()
        {
            if (scoreText == null)
            {
                var prefab = Resources.Load("DralavelPrefabs/uGUI/CurrentScoreText");
                var text = (GameObject)Instantiate(prefab);
                scoreText = text.GetComponent<BaseTextParts>();

                SingletonMonoBehaviour<PanelSwitcher>.Instance.AddParts(PanelType.Game, scoreText);
                scoreText.ChangeScale(Vector3.one);
                // Places the label 275 units below its anchor point.
                scoreText.MovePositionOnAnchor(Vector3.down * 275f);
            }

            if (addScoreTextSpawner == null)
            {
                var prefab = Resources.Load("DralavelPrefabs/uGUI/uGUISpawner");
                var spawnerInstance = (GameObject)Instantiate(prefab);
                // Spawned popups become children of this spawner, which itself sits under the Game
                // panel.
                spawnerInstance.transform.SetParent(SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel(PanelType.Game).transform);
                spawnerInstance.transform.localScale = Vector3.one;
                addScoreTextSpawner = spawnerInstance.GetComponent<Spawner>();

                addScoreTextSpawner.Init(SpawnerType.Null, (GameObject)Resources.Load("DralavelPrefabs/uGUI/AddScoreText"));
            }

        }

        public override void Notify()
        {
            UpdateCurrentScore();
        }

        private void UpdateCurrentScore()
        {
            scoreText.UpdateText(SingletonMonoBehaviour<ScoreManager>.Instance.CurrentScore.ToString());
        }

        /// <summary>
        /// Popup for a plain score gain: full scale, text such as "+30", held for 0.75 s and then
        /// shrunk over 0.2 s.
        /// </summary>
        private void ShowAddValue(int value, Vector3 worldPos)
        {

            // The main camera turns the world point into a screen position before the pooled label
            // is placed there.
            var screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);
            var addScoreText = addScoreTextSpawner.Spawn().GetComponent<BaseTextParts>();
            addScoreText.MovePosition(screenPos);
            addScoreText.ChangeScale(Vector3.one);

            ShowAddValue(addScoreText, "+" + value, 0.75f, 0.2f);
        }

        /// <summary>
        /// Popup for a gain with a caption: scale 0.7, tilted by a random angle between -10 and 10
        /// degrees (Random.value 0.25 gives -5), held for 1 s and shrunk over 0.1 s.
        /// </summary>
        private void ShowAddValue(string message, Vector3 worldPos)
        {

            var screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);
            var addScoreText = addScoreTextSpawner.Spawn().GetComponent<BaseTextParts>();
            addScoreText.MovePosition(screenPos);
            addScoreText.ChangeScale(Vector3.one * 0.7f);
            addScoreText.Rotate(Vector3.forward * Mathf.Lerp(-10, 10, UnityEngine.Random.value));

            ShowAddValue(addScoreText, message, 1f, 0.1f);
        }

        private void ShowAddValue(BaseTextParts text, string message, float duration, float fadeTime)
        {
            text.UpdateText(message);
            text.Activate();

            // Passing the current scale as both start and end makes the first tween a pure wait of
            // duration seconds. Its callback then scales toward Vector3.forward, collapsing x and
            // y to zero, and finally calls Deactivate.
            text.ChangeScale(text.LocalScale, text.LocalScale, duration, () => { text.ChangeScale(Vector3.forward, fadeTime, text.Deactivate); });
        }

        public override void Notify<T>(T param)
        {
            // T must be Vector3: the value is boxed and then unboxed, so any other type throws
            // InvalidCastException.
            var worldPos = (Vector3)(object)param;
            UpdateCurrentScore();

            var value = SingletonMonoBehaviour<ScoreManager>.Instance.AdditionalScore;

            // A zero AdditionalScore updates only the total and shows no popup.
            if (value != 0)
            {
                ShowAddValue(value, worldPos);
            }
        }

        public override void Notify<T1, T2>(T1 worldPos, T2 message)
        {
            var position = (Vector3)(object)worldPos;
            UpdateCurrentScore();

            var value = SingletonMonoBehaviour<ScoreManager>.Instance.AdditionalScore;

            if (value != 0)
            {
                // T2 must be string, for the same boxing reason as the position.
                var caption = (string)(object)message;

                // A caption "Combo" with a gain of 30 shows as "Combo" above "+30".
                ShowAddValue(caption + "\n+" + value, position);
            }
        }
    }
}
