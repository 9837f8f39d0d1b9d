using System.Collections;
using System.Collections.Generic;
using System;
public static class ListHelper {

	/// <summary>
	/// Filter list by predicate.
	/// </summary>
	/// <returns>The filtered list.</returns>
	/// <param name="list">List.</param>
	/// <param name="predicate">Predicate.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static List<T> Filter<T>(IList<T> list, Predicate<T> predicate) {
		List<T> results = new List<T>();
		foreach (T item in list) {
			// Matches keep their original order in a new list; the input is not modified.
			if (predicate(item))
				results.Add(item);
		}
		return results;
	}

	/// <summary>
	/// Add copies of an element
	/// </summary>
	/// <param name="list">List to append</param>
	/// <param name="element">Element to copy</param>
	/// <param name="count">Copies count</param>
	/// <typeparam name="T">Type of elements</typeparam>
	public static void AddCopy<T>(ref List<T> list, T element, int count) 
	{
		// Capacity is raised once to the final size so the loop below adds without repeated
		// reallocation.
		int targetCount = list.Count + count;
		if (list.Capacity < targetCount) {
			list.Capacity = targetCount;
		}
		// The same element is added each time, so for reference types all entries point to one
		// object; zero or a negative count adds nothing.
		for (int i = 0; i < count; i++) {
			list.Add(element);
		}
	}

	/// <summary>
	/// Count elements matching the predicate
	/// </summary>
	/// <returns>The elements count.</returns>
	/// <param name="list">List.</param>
	/// <param name="predicate">Predicate.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static int CountElements<T>(IList<T> list, Predicate<T> predicate) {
		int count = 0;
		foreach (T item in list) {
			if (predicate(item))
				count++;
		}
		return count;
	}

	/// <summary>
	/// Returns list elements in brackets for debug output.
	/// </summary>
	/// <returns>The string debug.</returns>
	/// <param name="list">List.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static string ToStringDebug<T>(IList<T> list) {
		return ToStringDebug<T>(list, (input) => input.ToString());
	}
	/// <summary>
	/// Returns list elements in brackets for debug output. Uses specified method to convert elements in a string.
	/// </summary>
	/// <returns>The string debug.</returns>
	/// <param name="list">List.</param>
	/// <param name="convert">Method to convert list elements to strings.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static string ToStringDebug<T>(IList<T> list, ConvertDelegate<T, string> convert) {
		// Null is shown as NULL rather than throwing, while an empty list prints as [].
		if (list == null)
			return "NULL";
		string output = "[";
		// Every element but the last is followed by a separator, so none trails: [1; 2; 3].
		for (int i = 0; i < list.Count-1; i++) {
			output += convert(list[i]) + "; ";
		}
		// The guard stops an empty list from being indexed at -1.
		if (list.Count>0)
			output += convert(list[list.Count - 1]);
		output += "]";
		return output;
	}

	/// <summary>
	/// Erase list items if it's not null.
	/// </summary>
	/// <param name="list">List to erase.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static void ClearIfNotNull<T>(List<T> list) {
		if (list != null)
			list.Clear();
	}
}
