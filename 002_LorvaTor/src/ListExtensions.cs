/*
 * IList helpers: an in-place random shuffle and an add that skips items already present.
 */
using System.Collections.Generic;

public static class ListExtensions
{
	/// <summary>
	/// Fisher-Yates shuffle in place, drawing from UnityEngine.Random.
	/// </summary>
	public static void Shuffle<T>(this IList<T> aList)
	{
		for (int i = aList.Count - 1; i > 0; i--)
		{
			// Range's int upper bound is exclusive, so j spans 0..i inclusive.
			int j = UnityEngine.Random.Range(0, i + 1);
			T lItem = aList[i];
			aList[i] = aList[j];
			aList[j] = lItem;
		}
	}

	public static void AddUnique<T>(this IList<T> aList, T aItem)
	{
		if (!aList.Contains(aItem))
		{
			aList.Add(aItem);
		}
	}
}
