/*
 * Inspector attribute carrying a float upper bound, zero when none given.
 */
using UnityEngine;

namespace HyperCasual.Attributes {
	public class Max : PropertyAttribute {
		public float max;

		public Max() {
			max = 0;
		}

		public Max(float max) {
			this.max = max;
		}
	}
}
