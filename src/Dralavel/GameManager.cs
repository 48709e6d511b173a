/*
 * Base of the game's flow: the game subclass decides what each step does. It keeps the panel
 * switcher, the number of continues used in the current level and the OnGoal callbacks, and
 * reloads the active scene for a retry.
 */
using System;
using UnityEngine.SceneManagement;

namespace Dralavel
{
    public abstract class GameManager : SingletonMonoBehaviour<GameManager>
    {
        public Action OnGoal;

        protected PanelSwitcher panelSwitcher;
        protected int continuedCount;

        public bool IsContinued
        {
            get { return 0 < continuedCount; }
        }

        protected override void Awake()
        {
            base.Awake();
            panelSwitcher = SingletonMonoBehaviour<PanelSwitcher>.Instance;
        }

        public abstract void PrepareGame();

        public abstract void StartGame();

        public abstract void GameOver();

        public abstract void Continue();

        public abstract void LevelClear();

        public abstract void Retry();

        protected void LoadScene()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
