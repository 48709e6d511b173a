/*
 * Shorthand for ExpandableAttribute with readOnly fixed to true through the base constructor.
 */
using System;

namespace OneLine
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class ReadOnlyExpandableAttribute : ExpandableAttribute
	{
		public ReadOnlyExpandableAttribute() : base(true)
		{
		}
	}
}
