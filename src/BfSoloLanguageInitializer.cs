/*
 * Picks the first-run language from the device's system language. Polish, German, Spanish, French,
 * Italian and Russian map to themselves, and every other language falls back to English.
 */
using UnityEngine;

public class BfSoloLanguageInitializer : LanguageInitializer {

	public override Language GetInitialLanguage() {
		if(Application.systemLanguage == SystemLanguage.Polish) {
			return Language.Polish;
		}
		if(Application.systemLanguage == SystemLanguage.German) {
			return Language.German;
		}
		if(Application.systemLanguage == SystemLanguage.Spanish) {
			return Language.Spanish;
		}
		if(Application.systemLanguage == SystemLanguage.French) {
			return Language.French;
		}
		if(Application.systemLanguage == SystemLanguage.Italian) {
			return Language.Italian;
		}
		if(Application.systemLanguage == SystemLanguage.Russian) {
			return Language.Russian;
		}
		return Language.English;
	}
	
}
