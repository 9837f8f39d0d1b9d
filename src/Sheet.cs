/// <summary>
/// Text sheets; AllTexts is tagged with the SheetFile name "strings".
/// </summary>
public enum Sheet
{
	[SheetFile("strings")]
	AllTexts
}
