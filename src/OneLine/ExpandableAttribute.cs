/*
 * Marks a field as expandable; the optional constructor flag sets ReadOnly, which nothing but the
 * constructor can assign.
 */
using System;
using UnityEngine;

namespace OneLine
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class ExpandableAttribute : PropertyAttribute
	{
		public ExpandableAttribute(bool readOnly = false)
		{
			ReadOnly = readOnly;
		}

		public bool ReadOnly { get; private set; }
	}
}
