/*
 * Keeps the language buttons' highlight in step with the current language, both when the list
 * activates and after each button click.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class LanguageButtonList : uGUIParts {

	[SerializeField] private List<LanguageButton> buttonList;



	protected override void OnActivate(){
		base.OnActivate ();
		var lang = LanguageTranslater.CurrentLanguage;
		// Languages other than Chinese Simplified and Japanese highlight the English button.
		var type = SystemLanguage2LangType (lang);
		OnChange (type);
	}




	public void OnChange(LanguageButton.LangType type){
		for (int i = 0; i < buttonList.Count; i++) {
			// Every button whose langType matches is highlighted; the rest are dimmed.
			buttonList [i].UpdateState (buttonList [i].langType == type);
		}
	}




	private LanguageButton.LangType SystemLanguage2LangType(SystemLanguage lang){
		switch (lang) {
		case SystemLanguage.ChineseSimplified:
			return LanguageButton.LangType.ChineseSimplified;
		case SystemLanguage.Japanese:
			return LanguageButton.LangType.Japanese;
		default:
			return LanguageButton.LangType.English;
		}
	}
}
