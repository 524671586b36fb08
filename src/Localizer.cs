using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton holding the texts of one language. Each LanguageFile is a CSV text of "key,text"
/// lines, split at the first comma.
/// </summary>
public class Localizer : MonoBehaviour
{
    private static Localizer instance = null;
    public static Localizer Instance { get { return instance; } }

    public SplashScreenHandler UI_SplashScreenHandler;
    public List<LanguageFile> languageFiles = new List<LanguageFile>();

    private Dictionary<string, string> texts = new Dictionary<string, string>();

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(transform.root.gameObject);
    }

    /// <summary>
    /// Loads the stored language, or the LanguageFile default before one is stored.
    /// </summary>
    private void Start()
    {
        string languageKey = PlayerPrefs.GetString("UserLocale");
        if (languageKey.Equals(string.Empty))
        {
            languageKey = new LanguageFile().languageKey;
        }
        LoadLocalizationFile(languageKey);
        UI_SplashScreenHandler.ready_localizer = true;
    }

    public void LoadLocalizationFile(string languageKey)
    {
        LanguageFile file = languageFiles.Find(x => x.languageKey.Equals(languageKey));
        texts.Clear();
        foreach (string line in file.translationFile.text.Split('\n'))
        {
            int comma = line.IndexOf(',');
            if (comma > 0)
            {
                texts[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r');
            }
        }
    }

    /// <summary>
    /// A key with no text returns the key itself.
    /// </summary>
    public string GetText(string key)
    {
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    public string GetText(string key, params object[] args)
    {
        return string.Format(GetText(key), args);
    }
}
