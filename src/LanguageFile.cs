using System;
using UnityEngine;

/// <summary>
/// Serializable so Unity can show and save it as a nested field in the inspector.
/// </summary>
[Serializable]
public class LanguageFile
{
    //CSV file containing translation
    public TextAsset translationFile;

    //Current language
    public string languageKey = "en";
}
