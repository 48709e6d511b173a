/*
 * Attribute that carries a fixed length for an array field; the constructor stores its argument
 * and Length exposes it read-only.
 */
using System;

namespace OneLine
{
	/// <summary>
	/// Draw array property with width
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class ArrayLengthAttribute : Attribute
	{
		private int length;

		public ArrayLengthAttribute(int lenth)
		{
			this.length = lenth;
		}

		public int Length
		{
			get { return length; }
		}
	}
}
