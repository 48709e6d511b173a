/*
 * Pairs elements of two sequences by position through a selector and stops at the end of the
 * shorter one. For example, [1,2,3] with ["a","b"] gives two results. It is evaluated lazily.
 */
using System;
using System.Collections.Generic;

namespace RectEx.Internal
{
	public static class IEnumerableExtension
	{
		public static IEnumerable<TResult> Merge<TFirst, TSecond, TResult> (this IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, TResult> selector)
		{
					using (IEnumerator<TFirst> firstEnumerator = first.GetEnumerator()) 
					using (IEnumerator<TSecond> secondEnumerator = second.GetEnumerator()) {
						while (firstEnumerator.MoveNext () && secondEnumerator.MoveNext ()) {
							yield return selector (firstEnumerator.Current, secondEnumerator.Current);
						}
					}
				}
	}
}
