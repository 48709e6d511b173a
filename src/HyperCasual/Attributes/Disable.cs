 /*
  * Empty marker attribute that inspector drawing code can look for on fields.
  */
 using UnityEngine;

namespace HyperCasual.Attributes {
	public class Disable : PropertyAttribute {
		public Disable() {}
	}
}
