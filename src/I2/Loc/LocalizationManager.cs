/*
 * Declares the enums for translation flags, plural categories, language data flags and spreadsheet
 * update modes.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine;

namespace I2.Loc
{
	public enum TranslationFlag     : byte { Normal=0x01, AutoTranslated=0x02 }
	public enum ePluralType         : int { Zero, One, Two, Few, Many, Plural}
	/// <summary>
	/// Each value is its own bit, so these flags can be combined with bitwise OR and tested with
	/// AND.
	/// </summary>
	public enum eLanguageDataFlags  : int { DISABLED=0x01, KEEP_LOADED=0x02, NOT_LOADED=0x04 }
	public enum eSpreadsheetUpdateMode : int{ None, Replace, Merge, AddNewTerms }
}
