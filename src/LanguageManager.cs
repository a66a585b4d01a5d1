using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that manages language settings and translate any string
/// </summary>
public class LanguageManager
{
	public enum Languages
	{
		English,
		Spanish,

		/// <summary>
		/// Size is the count of languages, not a language.
		/// </summary>
		Size
	};
	
	/// <summary>
	/// Define the delegate for language change
	/// </summary>
	public delegate void LanguageChangeHandler(Languages newLang);
	
	/// <summary>
	/// This event will be fired every time the current language has changed
	/// </summary>
	public event LanguageChangeHandler OnLanguageChanges;

	private static LanguageManager instance = null;

	private Languages currentLanguage;

	/// <summary>
	/// Dictionary to get language code from Enum
	/// </summary>
	private Dictionary<Languages, string> langToCode;
	
	/// <summary>
	/// Dictionary of ID to get its translation
	/// </summary>
	private Dictionary<string, string> idToText;
	
	public static LanguageManager Singleton
	{
		get 
		{
			if (instance == null)
			{
				instance = new LanguageManager();
				// First use needs GameManager and its settings to be ready.
				instance.Initialize(GameManager.Instance.Settings.language);
			}
			
			return instance;
		}
	}

	/// <summary>
	/// Method used to Initialize
	/// </summary>
	/// <param name='lang'>language</param>
	private void Initialize (Languages lang) 
	{
		langToCode = new Dictionary<Languages, string>();
		langToCode[Languages.English] = "en";
		langToCode[Languages.Spanish] = "es";

		currentLanguage = lang;

		idToText = new Dictionary<string, string>();

		// Load selected language file
		TextAsset langFile = Resources.Load<TextAsset>("Languages/" + lang.ToString());
		
		// Add each IDS in this file
		if (langFile != null)
		{
			// Lines are split on newline only, so with CRLF files each text keeps a trailing
			// carriage return.
			string[] contents = langFile.text.Split("\n".ToCharArray());
			foreach(string line in contents)
			{
				string[] lineContent = line.Split("\t".ToCharArray());
				// Lines without a tab are skipped; text after a second tab is dropped.
				if (lineContent.Length < 2)
					continue;
				// A literal \n in the file becomes a real line break.
				lineContent[1] = lineContent[1].Replace("\\n", "\n");
				// Add throws on a duplicate id, which stops loading the rest of the file.
				idToText.Add(lineContent[0], lineContent[1]);
			}
		}
	}

    /// <summary>
    /// Methos used to translation a string
    /// </summary>
    /// <param name="id">ID to get the translation</param>
    /// <returns>
    /// Translated id
    /// </returns>
    public string GetText(string id)
    {
		string result;
		if (idToText.TryGetValue(id, out result))
			return result;
        // A missing key returns the id itself, so the text shows the raw key.
        Debug.LogWarning("Key: " + id + " not found"); return id;
    }

	public Languages CurrentLanguage
	{
		get
		{
			return currentLanguage;
		}
		set
		{
			currentLanguage = value;
			// Every set reloads the file and fires the event, even when the value is the same.
			Initialize(currentLanguage);

			if (OnLanguageChanges != null)
            {
				this.OnLanguageChanges(this.currentLanguage);
            }
		}
	}

	public string CurrentLanguageCode
	{
		get
		{
			// Throws for a language that has no code entry, including Size.
			return this.langToCode[this.currentLanguage];
		}
	}
}
