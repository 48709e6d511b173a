/*
 * A level progress bar that shows the current and next level numbers on two blocks, with a middle
 * block whose horizontal scale is the progress. On each activation it resets that scale to zero
 * and recolors all three blocks from the current environment's gauge colors.
 */
using UnityEngine;
using Dralavel;

public class LevelGauge : ImageParts {
	[SerializeField] GaugeBlock gaugeBlock;
	[SerializeField] GaugeBlock currentLevelBlock;
	[SerializeField] GaugeBlock nextLevelBlock;
	private Coroutine cor;

	protected override void OnActivate() {
		base.OnActivate();
		Init();
	}
	void Init() {
		// Levels are shown one higher than LevelManager's values, so a CurrentLevel of 0 shows as
		// 1.
		int currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel + 1;
		int nextLevel = SingletonMonoBehaviour<LevelManager>.Instance.NextLevel + 1;
		currentLevelBlock.UpdateText(currentLevel.ToString());
		nextLevelBlock.UpdateText(nextLevel.ToString());

		gaugeBlock.ChangeScale(new Vector3(0f, 1f, 1f));
		UpdateColor();
	}

	void UpdateColor() {
		Color newColor = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.LevelGaugeColor;
		ChangeGaugeColor(newColor);
		// The shadow is the gauge color darkened by 0.3 on each RGB channel, with alpha kept. For
		// example, (0.9, 0.6, 0.4) becomes (0.6, 0.3, 0.1).
		ChangeShadowColor(newColor - new Color(0.3f, 0.3f, 0.3f, 0));
		newColor = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.LevelGaugeTextColor;
		currentLevelBlock.ChangeTextColor(newColor);
		nextLevelBlock.ChangeTextColor(newColor);
	}
	public void UpdateProgressBar(float idealRate, float duration = 0.25f) {
		idealRate = Mathf.Clamp01(idealRate);
		// If the bar is already at the clamped rate, the call returns without starting an
		// animation.
		if(gaugeBlock.LocalScale.x == idealRate) {
			return;
		}
		gaugeBlock.ChangeScale(new Vector3(idealRate, 1f, 1f), duration);
	}

	public void UpdateGaugeColor(Color idealColor) {
		gaugeBlock.ChangeColor(idealColor);
	}
	void ChangeGaugeColor(Color newColor) {
		currentLevelBlock.ChangeColor(newColor);
		nextLevelBlock.ChangeColor(newColor);
		gaugeBlock.ChangeColor(newColor);
	}
	void ChangeShadowColor(Color newColor) {
		currentLevelBlock.ChangeShadowColor(newColor);
		nextLevelBlock.ChangeShadowColor(newColor);
		gaugeBlock.ChangeShadowColor(newColor);
	}
}
