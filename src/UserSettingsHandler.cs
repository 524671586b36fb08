/*
 * Holds user settings for sound, word reuse, language and a watched-videos count, and persists
 * them in PlayerPrefs. A single instance survives scene loads. Each property setter writes its
 * value straight to PlayerPrefs. Start writes defaults through those setters on the first run or
 * reads stored values into the backing fields on later runs, then sets the splash screen's
 * ready_uss flag.
 */
using UnityEngine;

public class UserSettingsHandler : MonoBehaviour {

    private static UserSettingsHandler instance = null;
    public static UserSettingsHandler Instance { get { return instance; } }

    private float musicVolume;
    private float effectVolume;
    private bool reuseWords;
    private bool forcedReuseWords;
    private bool soundMuted;
    private string language;
    public const bool isProVersion = false;
    private int videosWatched;

    public SplashScreenHandler UI_SplashScreenHandler;

    private void Awake()
    {
        // A duplicate destroys its own GameObject, while the first instance stays and its root
        // persists across scene loads.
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

    #region Getter - Setter

    public float MusicVolume
    {
        get
        {
            // Muting makes both volume getters return 0 but keeps the stored volume, so unmuting
            // brings the previous level back.
            if (soundMuted)
            {
                return 0f;
            }
            return musicVolume;
        }

        set {
            musicVolume = value;
            PlayerPrefs.SetFloat("MusicVolume", musicVolume);
        }
    }

    public float EffectVolume
    {
        get {
            if (soundMuted)
            {
                return 0f;
            }
            return effectVolume;
        }

        set {
            effectVolume = value;
            PlayerPrefs.SetFloat("EffectVolume", effectVolume);
        }
    }

    public bool ReuseWords
    {
        get {
            return reuseWords;
        }

        set {
            reuseWords = value;
            PlayerPrefs.SetString("ReUseWords", reuseWords.ToString());
        }
    }

    public bool ForcedReuseWords
    {
        get {
            return forcedReuseWords;
        }
        set {
            forcedReuseWords = value;
            PlayerPrefs.SetString("ForceReUseWords", forcedReuseWords.ToString());
        }
    }

    public bool SoundMuted {
        get {
            return soundMuted;
        }

        set {
            soundMuted = value;
            PlayerPrefs.SetString("SoundMuted", soundMuted.ToString());
        }
    }

    public string Language
    {
        get {
            return language;
        }

        set {
            language = value;
            PlayerPrefs.SetString("UserLocale", language);
            // Setting a language also reloads localization and refreshes every LocalizeText in the
            // scene.
            ChangeLanguage(language);
        }
    }

    public int VideosWatched {
        get {
            return videosWatched;
        }

        set {
            videosWatched = value;
            // The count is stored as encrypted text through EncryptionHelper and is decrypted in
            // Start before int.Parse reads it.
            PlayerPrefs.SetString("VideosWatchedEnc", EncryptionHelper.Encrypt(videosWatched.ToString()));
        }
    }

    #endregion
    
    void Start () {
        // An empty SettingsSaved value marks a first run, because PlayerPrefs.GetString returns an
        // empty string for a missing key.
        if (PlayerPrefs.GetString("SettingsSaved").Equals(string.Empty))
        {
            PlayerPrefs.SetString("SettingsSaved", "True");
            // Defaults go through the setters so that each one is persisted; Language = de also
            // calls ChangeLanguage, so Localizer.Instance must already be set by then.
            MusicVolume = 0.5f;
            EffectVolume = 0.5f;
            ReuseWords = true;
            Language = "de";
            VideosWatched = 0;
            ForcedReuseWords = false;
            SoundMuted = false;
        }
        else
        {
            // Later runs assign the backing fields directly and skip the setters, so nothing is
            // rewritten and ChangeLanguage is not called here.
            effectVolume = PlayerPrefs.GetFloat("EffectVolume");
            musicVolume = PlayerPrefs.GetFloat("MusicVolume");
            if (PlayerPrefs.GetString("ReUseWords").Equals("True"))
            {
                reuseWords = true;
            }
            else
            {
                reuseWords = false;
            }
            language = PlayerPrefs.GetString("UserLocale");
            videosWatched = int.Parse(EncryptionHelper.Decrypt(PlayerPrefs.GetString("VideosWatchedEnc")));
            if (PlayerPrefs.GetString("ForceReUseWords").Equals("True"))
            {
                forcedReuseWords = true;
            }
            else
            {
                forcedReuseWords = false;
            }

            if (PlayerPrefs.GetString("SoundMuted").Equals("True"))
            {
                soundMuted = true;
            }
            else
            {
                soundMuted = false;
            }
        }
        UI_SplashScreenHandler.ready_uss = true;
    }

    private void ChangeLanguage(string languageKey = "en")
    {
        // Loads the language file first, then asks each LocalizeText found to apply its text
        // again.
        Localizer.Instance.LoadLocalizationFile(languageKey);
        LocalizeText[] allLocText = FindObjectsOfType<LocalizeText>();
        foreach (LocalizeText loctext in allLocText) {
            loctext.StartLocalizingText();
        }
    }    

}
