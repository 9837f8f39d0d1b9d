using System;

/// <summary>
/// Names the directory that a Language's texts are read from.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LanguageDirectoryAttribute : Attribute
{
	public readonly string Directory;

	public LanguageDirectoryAttribute(string directory)
	{
		Directory = directory;
	}
}
