/*
 * Shows the localized clear message, with the level shown as CurrentLevel plus one, so index 3
 * shows as 4.
 */
using UnityEngine;

namespace Dralavel {
	public class LevelClearPhrase : TextParts {
		protected override void OnActivate() {
			base.OnActivate();
			int level = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel + 1;
    		UpdateText(string.Format(LanguageTranslater.Loc("clear.pass"), level));
		}
	}
}
