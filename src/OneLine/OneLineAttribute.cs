/*
 * Attributes that ask for a field to be drawn on a single inspector line; the header variant
 * differs only by setting Header to LineHeader.Short in its constructor, so both share the one
 * Header property.
 */
using System;
using UnityEngine;

namespace OneLine
{
	/// <summary>
	/// Draw property into one line with drawer
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class OneLineAttribute : PropertyAttribute
	{
		public OneLineAttribute()
		{
		}

		public LineHeader Header { get; set; }
	}

	/// <summary>
	/// Draw property into one line and Header with drawer
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class OneLineWithHeaderAttribute : OneLineAttribute
	{
		public OneLineWithHeaderAttribute()
		{
			Header = LineHeader.Short;
		}
	}
}
