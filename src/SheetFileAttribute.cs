using System;

/// <summary>
/// Names the text sheet file that a Sheet value is read from.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SheetFileAttribute : Attribute
{
	public readonly string FileName;

	public SheetFileAttribute(string fileName)
	{
		FileName = fileName;
	}
}
