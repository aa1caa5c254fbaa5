/*
 * A ScriptableObject list of language entries, each pairing an ELanguage value with a string key
 * and flag sprite, looked up by either.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

public class LanguageMap : ScriptableObject
{
	public List<LanguageSettings> Languages = new List<LanguageSettings>();

	public LanguageSettings GetLanguageSettings(ELanguage aLanguage)
	{
		// List.Find returns the first match, or null when none matches.
		return Languages.Find( l => l.Language == aLanguage );
	}

	public LanguageSettings GetLanguageSettingsByKey(string aLanguageKey)
	{
		return Languages.Find( l => l.LanguageKey == aLanguageKey );
	}
}

[Serializable]
public class LanguageSettings
{
	public ELanguage Language;
	public string LanguageKey;    
    public Sprite FlagIcon;
}
