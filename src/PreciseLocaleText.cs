/*
 * Once at start, writes the device's language ID, language, region, currency code and currency
 * symbol from PreciseLocale into the Text component on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreciseLocaleText : MonoBehaviour {

	// Use this for initialization
	void Start () {

		Text text = this.GetComponent<Text>();


		text.text = string.Format("LANGUAGE ID: {0} \nLANGUAGE: {1} \n REGION: {2} \n CURRENCY CODE: {3} \n CURRENCY SYMBOL: {4}", PreciseLocale.GetLanguageID(), PreciseLocale.GetLanguage(), PreciseLocale.GetRegion(), PreciseLocale.GetCurrencyCode(), PreciseLocale.GetCurrencySymbol()); 
	}
}
