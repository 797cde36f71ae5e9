using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Singleton-style holder for one loaded language. The table, column index and current language are
/// static, so every instance shares them and a load through any instance replaces them for all.
/// </summary>
public class LocalizationManager : ScriptableObject {
	public SystemLanguage defaultLanguage = SystemLanguage.English;
	// path on resources and filename without extension, fileformat must contain one row with all available languages, and in the first place the key, example: KEY,SPA,ENG
	public string PathOnResources = "Localization/";
	public string TextFileName = "texts";
	public string TextFileSplitter = ",";
	
	private static int currentLanguageIndex;
	private static Hashtable textTable;
	private static LocalizationManager m_instance;
	private static Dictionary<string, int> dt;
	
	private static string currentLanguage = null;
	
	/// <summary>
    /// Called when the Language is changed.
    /// </summary>
    public delegate void LanguageChangedHandler();
    public event LanguageChangedHandler onLanguageChanged;
	
	public static LocalizationManager getInstance() {
		if (m_instance == null) {
			m_instance = ScriptableObject.CreateInstance<LocalizationManager>();
		}
		return m_instance;
	}
	
	public bool LoadLanguage(SystemLanguage language) {
		bool res = false;
		string normalizeLanguage = Enum.GetName(typeof(SystemLanguage), language);
		// A repeat request for the language already loaded returns false without reloading. The
		// file is reread only when the language changes or the table is still empty.
		if (currentLanguage != normalizeLanguage || !hasLanguageLoaded()) {
			currentLanguage = normalizeLanguage;
			
			// load fileText
			string filePath = new StringBuilder(PathOnResources).Append(TextFileName).ToString();
			TextAsset textFile = (TextAsset) Resources.Load(filePath, typeof(TextAsset));
			if (textFile == null) {
				Logger.LogError(new StringBuilder("LocalizationManager.LoadLanguage(").Append(currentLanguage).Append("): ").Append(filePath).Append(" file not found").ToString());				
				return res;
			}
			// create / Clear hash
			if (textTable == null) {
				textTable = new Hashtable();
			}
			// The table is cleared before parsing, so a load that finds no matching column leaves
			// it empty and hasLanguageLoaded() turns false.
			textTable.Clear();
			
			// Fill hash
			StringReader stringReader = new StringReader(textFile.text);
			string line;
			bool firstLineRead = false;
			if ((line = stringReader.ReadLine()) != null) {
				// The first row is the header. The column whose name equals the upper-cased enum
				// name is used, so the header must hold names like "ENGLISH", not short codes.
				string[] firstLine = line.Split(TextFileSplitter.ToCharArray());
				currentLanguageIndex = 0;
				while (currentLanguageIndex < firstLine.Length) {
					if (firstLine[currentLanguageIndex] == currentLanguage.ToUpper()) {
						firstLineRead = true;
						break;
					}
					currentLanguageIndex++;
				}
			}
			
            // With no matching header column nothing is loaded, no event is raised and the result
            // stays false.
            if (firstLineRead) {
				// load rest lines
				while(true) {
					string key;
					string val;				
					string currentLine;
					if ((currentLine = stringReader.ReadLine()) != null) {
						// Values are split on every splitter character with no quoting, so a
						// translated text cannot contain the splitter.
						string[] splitedValues = currentLine.Split(TextFileSplitter.ToCharArray());
						key = splitedValues[0];
						if (!string.IsNullOrEmpty(key)) {
							// On a duplicate key the first occurrence wins and later rows are only
							// logged.
							if (textTable.ContainsKey(key)) {
								Logger.LogWarning(new StringBuilder("LocalizationManager.LoadLanguage(").Append(normalizeLanguage).Append("): Duplicated key '").Append(key).Append("' on language: ").Append(currentLanguage.ToUpper()).ToString());
							} else {
								// Rows too short to reach the language column are skipped. A
								// present but empty cell is stored, and GetText() turns it back
								// into the key.
								if (splitedValues.Length > currentLanguageIndex) {
									val = splitedValues[currentLanguageIndex];
									textTable.Add(key, val);
								} else {
									Logger.LogError(splitedValues[0] + " key in " + textFile.name + " has empty value in the selected language" + currentLanguage);
								}
							}
						}
					} else {
						res = true;
						break;
					}
				}
				
	            // Listeners are notified only after a full successful parse.
	            if (onLanguageChanged != null) {
	                onLanguageChanged();
	            }
			}
            stringReader.Close();
	        textFile = null;
			return res;
		}
		return res;
	}
	
	public bool LoadLanguage(String _language) {
		SystemLanguage newLanguage = this.ToSystemLanguage(_language);
		return LoadLanguage(newLanguage);
	}
	
	/// <summary>
    /// Returns a system language UnityEngine.SystemLanguage from string. Default UnityEngine.SystemLanguage.English
    /// </summary>
    /// <param name="_language">language to convert</param>
    /// <returns> UnityEngine.SystemLanguage </returns>
    public SystemLanguage ToSystemLanguage(String _language) {
        // Matching ignores case. Any unlisted code or name, for example "pt", falls back to
        // English, not to defaultLanguage.
        _language = _language.ToLower();
        SystemLanguage language;
		switch (_language) {
		    case "es":
		    case "spanish":
		        language = SystemLanguage.Spanish;
		        break;
		    case "en":
		    case "english":
		        language = SystemLanguage.English;
		        break;
		    case "fr":
		    case "french":
		        language = SystemLanguage.French;
		        break;
		    case "de":
		    case "german":
		        language = SystemLanguage.German;
		        break;
		    case "it":
		    case "italian":
		        language = SystemLanguage.Italian;
		        break;
		    default:
		        language = SystemLanguage.English;
		        break;
		}
        return language;
    }
	
	/// <summary>
	/// Raises onLanguageChanged without reloading, so listeners can refresh against the table
	/// already loaded.
	/// </summary>
	public void forcedLoadLanguageEvent() {
	    if (onLanguageChanged != null) {
	        onLanguageChanged();
	    }
	}
	
	/// <summary>
	/// Returns UnityEngine.SystemLanguage string value from string
	/// </summary>
	/// <param name='_language'>
	/// language to convert
	/// </param>
	public string NormalizeLanguage(string _language) {
	    return ToSystemLanguage(_language).ToString();
	}
	
	/// <summary>
	/// Determines whether this instance is ready.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is ready; otherwise, <c>false</c>.
	/// </returns>
	public bool hasLanguageLoaded() {
		if (textTable != null && textTable.Count > 0) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Gets the language loaded.
	/// </summary>
	/// <returns>
	/// The language loaded.
	/// </returns>
	public String getLanguageLoaded() {
		 return currentLanguage;
	}

	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <returns>
	/// Returns the text string with the selected language. Returns 'KEY' if not find.
	/// Returns string.Empty if there are no languages loaded
	/// </returns>
	/// <param name='key'>
	/// Key.
	/// </param>
	public String GetText(String key) {
		// Both a missing key and an empty value return the key itself. String.Empty is returned
		// only when no language is loaded.
		if (hasLanguageLoaded()) {
			if (textTable.ContainsKey(key)) {
				String val = (String)textTable[key];
				if (val == string.Empty) {
					return key;
				} else {
					return val;
				}
			} else {
				return key;
			}
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Gets the text, and replace Tags with new string
	/// </summary>
	/// <returns>
	/// The text.
	/// </returns>
	/// <param name='key'>
	/// Locale key
	/// </param>
	/// <param name='tagToReplace'>
	/// Tag to replace. Use UpperCase and separate with '_'. For example. "USER_NAME"
	/// </param>
	/// <param name='newText'>
	/// Text to put in tag.
	/// </param>
	public String GetText(String key, String tagToReplace, String newText) {
		string text = GetText(key);
		// Tags are replaced only when there is text, so nothing is logged before a language is
		// loaded.
		if (!string.IsNullOrEmpty(text)) {
			text = replaceTextTag(text, tagToReplace, newText);
		}
		return text;
	}
	
	public String GetText(String key, String[] tagsToReplace, String[] newTexts) {
		string text = GetText(key);
		if (!string.IsNullOrEmpty(text)) {
			// Pairs are matched by index, so newTexts needs at least as many entries as
			// tagsToReplace. Replacements run in order, so a later tag can match text inserted by
			// an earlier one.
			for (int i = 0; i < tagsToReplace.Length; ++i) {
				text = replaceTextTag(text, tagsToReplace[i], newTexts[i]);
			}
		}
		return text;
	}

	/// <summary>
	/// Counts '|'-separated parts of the raw stored value. "A|B" gives 2, a missing key gives 0,
	/// and an empty value gives 1.
	/// </summary>
	public int GetTextLines(String key) {
		if (textTable != null) {
			if (textTable.ContainsKey(key)) {
				string values = (string)textTable[key];
				string[] values_array = values.Split(new char[]{'|'});
				return values_array.Length;
			}
		}
		return 0;
	}

	private string replaceTextTag(string _text, String _tag, String _newText) {
		// A missing tag leaves the text unchanged and only logs a warning.
		if (_text.Contains(_tag)) {
			_text = _text.Replace(_tag, _newText);
		} else {
			Logger.LogWarning("LocalizationManager.replaceTextTag(" + _text + ", " + _tag + ", " + _newText + "): Text not contain tag '" + _tag + "'");
		}
		return _text;
	}
}
