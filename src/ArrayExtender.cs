using System;

public static class ArrayExtender
{
	/// <summary>
	/// A copy of the given length that keeps the old items; new slots hold default values.
	/// </summary>
	public static T[] Resize<T>(T[] array, int newLength)
	{
		T[] result = array;
		Array.Resize(ref result, newLength);
		return result;
	}

	/// <summary>
	/// A new array with the item inserted at the index.
	/// </summary>
	public static T[] Insert<T>(this T[] array, int index, T item)
	{
		var result = new T[array.Length + 1];
		Array.Copy(array, 0, result, 0, index);
		result[index] = item;
		Array.Copy(array, index, result, index + 1, array.Length - index);
		return result;
	}
}
