using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The timings, in seconds, of one profiler section under its full name.
/// </summary>
public class ProfileTimerData
{
	public readonly string FullName;
	public readonly List<float> Values = new List<float>();

	public float Sum
	{
		get;
		private set;
	}

	public ProfileTimerData(string fullName)
	{
		FullName = fullName;
	}

	public void AddValue(float seconds)
	{
		Values.Add(seconds);
		Sum += seconds;
	}

	/// <summary>
	/// The timings separated by spaces.
	/// </summary>
	public string GetValuesString()
	{
		return string.Join(" ", Values.ConvertAll(delegate(float v) { return v.ToString(CultureInfo.InvariantCulture); }).ToArray());
	}
}
