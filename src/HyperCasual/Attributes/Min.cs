/*
 * Inspector attribute carrying a float lower bound, zero when none given.
 */
using UnityEngine;

namespace HyperCasual.Attributes {
	public class Min : PropertyAttribute {
		public float min;

		public Min() {
			min = 0;
		}

		public Min(float min) {
			this.min = min;
		}
	}
}
