/*
 * Comparer over CompareTo that never returns zero; equal values report 1, as if x were greater.
 */
using System;
using System.Collections.Generic;

namespace Toolkit {

	public class NonEqualComparer<T> : IComparer<T> where T : IComparable
	{
		public int Compare(T x, T y)
		{
			int result = x.CompareTo(y);
			if (result == 0)
			{
				return 1;
			}
			return result;
		}
	}

}
