/*
 * Attribute that holds a background colour for a field; the default is translucent red with alpha
 * 0.6, and the second constructor takes RGB with alpha defaulting to the same 0.6.
 */
using System;
using UnityEngine;

namespace OneLine
{
	/// <summary>
	/// Draw background color
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class HighlightAttribute : Attribute
	{
		public Color color;

		public HighlightAttribute()
		{
			color = new Color(1f, 0f, 0f, 0.6f);
		}

		public HighlightAttribute(float red, float green, float blue, float alpha = 0.6f)
		{
			color = new Color(red, green, blue, alpha);
		}

		public Color Color
		{
			get { return color; }
		}
	}
}
