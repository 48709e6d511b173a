/*
 * Marker attribute with no data; a drawer can only test whether a field carries it.
 */
using System;

namespace OneLine
{
	/// <summary>
	/// Label of the renderer will management through this attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class HideLabelAttribute : Attribute
	{
		public HideLabelAttribute()
		{
		}
	}
}
