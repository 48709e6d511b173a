/*
 * A Panel subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Dralavel;


public class RealSkinPanel : Panel {

}
