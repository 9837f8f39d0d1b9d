using System;
using System.Collections.Generic;

public static class ReflectionHelper
{
	/// <summary>
	/// The values of the enum T in declaration order.
	/// </summary>
	public static List<T> GetAllEnumValues<T>()
	{
		var values = new List<T>();
		foreach(T value in Enum.GetValues(typeof(T)))
		{
			values.Add(value);
		}
		return values;
	}
}
