using System.Collections.Generic;

public static class ListExtensions
{
	/// <summary>Shuffles the list in place (UnityEngine.Random, so a seed repeats it) and returns it.</summary>
	public static List<T> Shuffle<T>(this List<T> list)
	{
		for (int n = list.Count - 1; n > 0; n--)
		{
			int k = UnityEngine.Random.Range(0, n + 1);
			T tmp = list[n];
			list[n] = list[k];
			list[k] = tmp;
		}
		return list;
	}

	/// <summary>Removes the item at index from the list and returns it.</summary>
	public static T GetAndRemove<T>(this List<T> list, int index)
	{
		T item = list[index];
		list.RemoveAt(index);
		return item;
	}
}
