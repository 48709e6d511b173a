/*
 * One button per language: a click sets the language through LanguageTranslater, then asks its
 * LanguageButtonList to recolor every button, which calls UpdateState back on each one.
 */
using UnityEngine;
using Dralavel;

public class LanguageButton : ButtonParts {

	public enum LangType{
		English, Japanese, ChineseSimplified
	}
	[SerializeField] public LangType langType;
	[SerializeField] private Color activeColor;
	[SerializeField] private Color deactiveColor;
	[SerializeField] private LanguageButtonList myList;
	[SerializeField] private ImageParts shadowImage;



	protected override void Awake(){
		base.Awake ();
	}

	protected override void OnActivate(){
		base.OnActivate ();
	}

	protected override void OnClick(){
		ChangeMode ();
	}


	private void ChangeMode(){
		LanguageTranslater.SetLangByUser (LangType2SystemLanguage (langType));
		myList.OnChange (langType);
	}


	public void UpdateState(bool isActive){
		if (isActive) {
			ChangeColor (activeColor);
			// The shadow uses the same color 0.2 darker on each RGB channel with alpha kept, so
			// (1, 0.8, 0.4, 1) becomes (0.8, 0.6, 0.2, 1).
			shadowImage.ChangeColor (activeColor -new Color(0.2f, 0.2f, 0.2f, 0f));
		} else {
			ChangeColor (deactiveColor);
			shadowImage.ChangeColor (deactiveColor -new Color(0.2f, 0.2f, 0.2f, 0f));
		}
	}


	private SystemLanguage LangType2SystemLanguage(LangType type){
		switch(type){
		case LangType.ChineseSimplified:
			return SystemLanguage.ChineseSimplified;
		case LangType.Japanese:
			return SystemLanguage.Japanese;
		// Any other value falls back to English.
		default:
			return SystemLanguage.English;
		}
	}
}
