/*
 * Attribute that stores a float weight for a field; WidthAttribute derives from it with the weight
 * forced to 0 and keeps its own Width, so every WidthAttribute reports Weight 0 next to its width.
 */
using System;

namespace OneLine
{
	/// <summary>
	/// Draw array element with weight
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class WeightAttribute : Attribute
	{
		private float weight;

		public WeightAttribute(float weight)
		{
			this.weight = weight;
		}

		public float Weight
		{
			get { return weight; }
		}
	}

	/// <summary>
	/// Draw array elent with width
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class WidthAttribute : WeightAttribute
	{
		private float width;

		public WidthAttribute(float width) : base(0f)
		{
			this.width = width;
		}

		public float Width
		{
			get { return width; }
		}
	}
}
