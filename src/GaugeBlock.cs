/*
 * One block of a gauge, made of a colored image, a shadow image and a child text. ChangeColor
 * tints only the block image, and the text and shadow have their own color methods.
 */
using UnityEngine;
using Dralavel;

public class GaugeBlock : uGUIParts {
	[SerializeField] private ImageParts blockImage;
	[SerializeField] private ImageParts shadowImage;
	private TextParts blockText;

	protected override void Awake() {
		base.Awake();

		blockText = GetComponentInChildren<TextParts>();
	}
	public void UpdateText(string str) {
		blockText.UpdateText(str);
	}
	#region override
	public override void ChangeColor(Color color) {
		blockImage.ChangeColor(color);
	}
	#endregion

	public void ChangeTextColor(Color color) {
		blockText.ChangeTextColor(color);
	}
	public void ChangeShadowColor(Color color) {
		shadowImage.ChangeColor(color);
	}
}
