/*
 * Separator attribute with a text and a thickness; the constructors chain, so every path starts
 * from empty text and thickness 2 and then overrides only the values passed.
 */
using System;
using UnityEngine;

namespace OneLine
{
	/// <summary>
	/// Draw line between elements
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class SeparatorAttribute : PropertyAttribute
	{
		public string Text { get; set; }

		public int Thickness { get; set; }

		public SeparatorAttribute()
		{
			Text = string.Empty;
			Thickness = 2;
		}

		public SeparatorAttribute(string text) : this()
		{
			Text = text;
		}

		public SeparatorAttribute(string text, int thickness) : this(text)
		{
			Thickness = thickness;
		}
	}
}
