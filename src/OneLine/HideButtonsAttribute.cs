/*
 * Marker attribute with no data; what counts is whether a field carries it.
 */
using System;

namespace OneLine
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class HideButtonsAttribute : Attribute
	{
		public HideButtonsAttribute()
		{
		}
	}
}
