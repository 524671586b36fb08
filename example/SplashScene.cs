/*
 * Builds the first scene's components inside one EngineLoop.Build call, so every cross-reference
 * is set before any Awake runs: each handler's link to the splash handler, the splash handler's
 * link back to the category handler, the localizer's German and English files and the two audio
 * sources. It then drives frames until the active scene is 01_MainMenu. Build must come first,
 * because it sets Application.dataPath and persistentDataPath, which later file reads and
 * PlayerPrefs use. After Run, NotReady and Report only read state from the components built here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part for the first scene: builds the splash scene's objects with their fields
/// wired as the scene holds them, and runs frames until 01_MainMenu is active.
/// </summary>
public class SplashScene
{
    public SplashScreenHandler Splash;
    public DBUpdater Updater;
    public UserSettingsHandler Settings;
    public Localizer Texts;
    public CategoryHandler Categories;
    public AudioController Audio;

    /// <summary>The repository's Assets folder, found upward from this program.</summary>
    public static string FindAssets()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up one parent folder per pass; when no ancestor holds Assets/StreamingAssets,
        // Parent becomes null at the root and the next FullName access throws.
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "StreamingAssets")))
        {
            dir = dir.Parent;
        }
        return Path.Combine(dir.FullName, "Assets");
    }

    public static SplashScene Build(string dataFolder)
    {
        // Both paths are set before the build delegate runs, because the CSV reads below and
        // PlayerPrefs resolve their files from them.
        Application.dataPath = FindAssets();
        Application.persistentDataPath = dataFolder;
        SplashScene scene = new SplashScene();
        EngineLoop.Build(() =>
        {
            scene.Splash = new GameObject("SplashScreen").AddComponent<SplashScreenHandler>();
            scene.Updater = new GameObject("DBUpdater").AddComponent<DBUpdater>();
            scene.Updater.UI_SplashScreenHandler = scene.Splash;
            scene.Settings = new GameObject("UserSettings").AddComponent<UserSettingsHandler>();
            scene.Settings.UI_SplashScreenHandler = scene.Splash;
            scene.Texts = new GameObject("Localizer").AddComponent<Localizer>();
            scene.Texts.UI_SplashScreenHandler = scene.Splash;
            // Only these two keys are loaded, so the localizer can only switch to de or en.
            foreach (string key in new[] { "de", "en" })
            {
                string csv = File.ReadAllText(Path.Combine(Application.dataPath, "Localization", key + ".csv"));
                scene.Texts.languageFiles.Add(new LanguageFile { translationFile = new TextAsset(csv), languageKey = key });
            }
            scene.Categories = new GameObject("CategoryHandler").AddComponent<CategoryHandler>();
            scene.Categories.splashscreenHandler = scene.Splash;
            scene.Splash.catH = scene.Categories;
            GameObject audio = new GameObject("AudioController");
            scene.Audio = audio.AddComponent<AudioController>();
            // The first AudioSource serves as music and the second as effects; both sit on the
            // same object.
            scene.Audio.musicAudioSource = audio.AddComponent<AudioSource>();
            scene.Audio.effectAudioSource = audio.AddComponent<AudioSource>();
        });
        return scene;
    }

    public bool Run(int maxFrames)
    {
        // RunUntil checks the condition before each frame, so a main menu that is already active
        // returns true after zero frames.
        return EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "01_MainMenu", maxFrames);
    }

    /// <summary>The readiness flags that are still false.</summary>
    public string NotReady()
    {
        // Output keeps the array order, so with only texts and database unset the result is
        // "texts, database".
        return string.Join(", ", new[] { ("settings", Splash.ready_uss), ("texts", Splash.ready_localizer), ("database", Splash.ready_database), ("categories", Splash.ready_CategoryHandler) }
            .Where(f => !f.Item2).Select(f => f.Item1));
    }

    public string Report()
    {
        StringBuilder report = new StringBuilder();
        report.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
        report.AppendLine("Language: " + Settings.Language);
        AppendMode(report, "Draw", Categories.GetUIDrawCategories());
        AppendMode(report, "Mime", Categories.GetUIShowCategories());
        AudioSource music = Audio.musicAudioSource;
        // Prints "none" when the music source is stopped or has no clip, even if a clip name
        // exists.
        report.AppendLine("Music: " + (music.isPlaying && music.clip != null ? music.clip.name : "none"));
        return report.ToString();
    }

    static void AppendMode(StringBuilder report, string mode, Dictionary<int, GameOptionsCategory> sets)
    {
        report.AppendLine(mode + " categories (words):");
        foreach (GameOptionsCategory set in sets.Values)
        {
            // Each set's heading goes through Localizer.Instance, which returns the key itself
            // when no text exists; the words follow as "name priority" pairs joined by commas.
            report.AppendLine("  " + Localizer.Instance.GetText(set.Translation_Key) + ": " + string.Join(", ", set.Categories.Select(c => c.Cname + " " + c.Priority)));
        }
    }
}
