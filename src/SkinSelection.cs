/*
 * Component with no data or behaviour, usable only as a marker.
 */
using UnityEngine;


public class SkinSelection : MonoBehaviour
{
}
