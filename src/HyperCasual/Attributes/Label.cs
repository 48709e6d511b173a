/*
 * Inspector attribute carrying a display label string for the field.
 */
using UnityEngine;

namespace HyperCasual.Attributes {
	public class Label : PropertyAttribute {
		public string label;

		public Label(string label) {
			this.label = label;
		}
	}
}
