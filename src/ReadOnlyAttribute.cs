/*
 * An empty PropertyAttribute carrying no data, usable as a field marker.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
