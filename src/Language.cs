/// <summary>
/// Supported languages, each tagged with a LanguageDirectory code; Brazilian maps to "pt".
/// </summary>
public enum Language
{
	[LanguageDirectory("en")]
	English,
	[LanguageDirectory("pl")]
	Polish,
	[LanguageDirectory("fr")]
	French,
	[LanguageDirectory("es")]
	Spanish,
	[LanguageDirectory("de")]
	German,
	[LanguageDirectory("it")]
	Italian,
	[LanguageDirectory("pt")]
	Brazilian,
	[LanguageDirectory("ru")]
	Russian,
	[LanguageDirectory("tr")]
	Turkish
}
