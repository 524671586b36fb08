/*
 * Tests of the menu-side scripts: main menu, settings, credits, help screens, music, the Android
 * back button and small display helpers. Each test builds the objects of its screen inside
 * EngineLoop.Build, fills their fields as the scene would, advances time with Frames and checks
 * stored PlayerPrefs, the active scene name, shown texts and the audio sources. Most tests Boot
 * first so that the settings, category and audio singletons exist; the credits, help page and back
 * button tests run without them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// No frame runs after this build, so the handler's per-frame code has not run yet when the
    /// test starts calling it.
    /// </summary>
    MainMenuScreenHandler BuildMainMenu()
    {
        MainMenuScreenHandler menu = null;
        EngineLoop.Build(() =>
        {
            menu = Make<MainMenuScreenHandler>("MainMenu");
            menu._playmusicToggle = Make<Toggle>("PlayMusic");
            menu.ui_close_dialog = Hidden("CloseDialog");
        });
        return menu;
    }

    /// <summary>
    /// One frame runs after the build so the handler's start-up code has run before the test reads
    /// the sliders.
    /// </summary>
    SettingScreenHandler BuildSettings()
    {
        SettingScreenHandler settings = null;
        EngineLoop.Build(() =>
        {
            settings = Make<SettingScreenHandler>("Settings");
            settings.ui_music_volume = Make<Slider>("Music");
            settings.ui_effect_volume = Make<Slider>("Effects");
            // Both sliders start at 1, so the 0.5 the test reads later was set by the handler;
            // since the stub slider calls listeners only on a change, that also runs the update
            // methods wired below.
            settings.ui_music_volume.value = settings.ui_effect_volume.value = 1f;
            settings.ui_music_volume.onValueChanged.AddListener(settings.UpdateMusicVolume);
            settings.ui_effect_volume.onValueChanged.AddListener(settings.UpdateEffectVolume);
            settings.ui_ReuseWords = Make<Toggle>("Reuse");
            settings.ui_lang_text = Localized("UI_SETTINGS_Language");
            settings.ui_reset_dialog = Hidden("ResetDialog");
            settings.ui_attention_reusewords = Hidden("Attention");
        });
        Frames();
        return settings;
    }

    [Fact]
    public void MainMenuButtonsLoadTheirScenesAndTheCloseDialogShowsAndHides()
    {
        Boot();
        MainMenuScreenHandler menu = BuildMainMenu();
        menu.ShowCloseDialog();
        Assert.True(menu.ui_close_dialog.activeSelf);
        menu.HideCloseDialog();
        Assert.False(menu.ui_close_dialog.activeSelf);
        // Quit writes a line naming Application.Quit to the console, which Logged captures.
        Assert.Contains("Application.Quit", Logged(menu.Quit));

        // Each button queues a scene load that activates at the end of a frame, hence a frame
        // before every check of the active scene.
        menu.Settings();
        Frames();
        Assert.Equal("10_Settings", ActiveScene);
        menu.StartMainGame();
        Frames();
        Assert.Equal("02_ModeSelection", ActiveScene);
        menu.Help();
        Frames();
        Assert.Equal("12_Help", ActiveScene);
    }

    [Fact]
    public void TheMusicToggleStoresMutedAndTheSourcesFollow()
    {
        SplashScene start = Boot();
        MainMenuScreenHandler menu = BuildMainMenu();
        // On a fresh data folder the toggle shows music playing.
        Assert.True(menu._playmusicToggle.isOn);
        // SoundMuted is stored as the text "True", and both the music and the effect source of the
        // boot's audio controller are muted.
        menu.ToggleMusic(false);
        Assert.Equal("True", PlayerPrefs.GetString("SoundMuted"));
        Assert.True(start.Audio.musicAudioSource.mute && start.Audio.effectAudioSource.mute);

        // A second sound handler built later reads the stored setting, so its toggle starts off;
        // switching it on stores "False" and unmutes the same two sources, so both handlers share
        // one setting and one audio controller.
        MainGameSoundHandler inGame = null;
        EngineLoop.Build(() =>
        {
            inGame = Make<MainGameSoundHandler>("Sound");
            inGame._playmusicToggle = Make<Toggle>("PlayMusic");
        });
        Assert.False(inGame._playmusicToggle.isOn);
        inGame.ToggleMusic(true);
        Assert.Equal("False", PlayerPrefs.GetString("SoundMuted"));
        Assert.False(start.Audio.musicAudioSource.mute || start.Audio.effectAudioSource.mute);
    }

    [Fact]
    public void VolumeSlidersStoreAndApplyAndAMoveWhileMutedUnmutes()
    {
        SplashScene start = Boot();
        SettingScreenHandler settings = BuildSettings();
        // A fresh data folder gives both volumes 0.5.
        Assert.Equal(0.5f, settings.ui_music_volume.value);
        Assert.Equal(0.5f, settings.ui_effect_volume.value);

        // Setting the value calls UpdateMusicVolume through the wired event, which both stores the
        // volume and applies it to the music source.
        settings.ui_music_volume.value = 0.8f;
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.8f, start.Audio.musicAudioSource.volume);

        // While muted, a rebuilt settings screen shows the music slider at 0 although 0.8 stays
        // stored; moving the effect slider unmutes, and the music slider goes back to the stored
        // 0.8.
        start.Settings.SoundMuted = true;
        settings = BuildSettings();
        Assert.True(start.Settings.SoundMuted);
        Assert.Equal(0f, settings.ui_music_volume.value);
        settings.ui_effect_volume.value = 0.3f;
        Assert.False(start.Settings.SoundMuted);
        Assert.Equal(0.8f, settings.ui_music_volume.value);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.3f, start.Audio.effectAudioSource.volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("EffectVolume"));
    }

    [Fact]
    public void TheLanguageArrowsSwitchLanguageAndRelocalizeEveryText()
    {
        Boot();
        SettingScreenHandler settings = BuildSettings();
        LocalizeText food = null;
        EngineLoop.Build(() => food = Localized("UI_GAMEOPTIONS_Category_Food"));
        // A fresh data folder shows German: the language name and a text built outside the
        // settings screen.
        Assert.Equal("Deutsch", Shown(settings.ui_lang_text));
        Assert.Equal("Essen", Shown(food));

        // The right arrow from German selects English, stores "en" under UserLocale and
        // re-localizes texts that already exist, not only the settings screen's own.
        settings.ChangeLanguageRight();
        Assert.Equal("en", PlayerPrefs.GetString("UserLocale"));
        Assert.Equal("English", Shown(settings.ui_lang_text));
        Assert.Equal("Food", Shown(food));

        settings.ChangeLanguageLeft();
        Assert.Equal("de", UserSettingsHandler.Instance.Language);
        Assert.Equal("Deutsch", Shown(settings.ui_lang_text));
    }

    [Fact]
    public void TheReuseToggleSetsEveryCategoryAndANextStartReadsIt()
    {
        Boot();
        SettingScreenHandler settings = BuildSettings();
        // The stored reuse setting is the inverse of the toggle: isOn true gives ReuseWords false,
        // and isOn false stores "True" for every category in both modes, under DRAW_ and SHOW_
        // keys.
        Assert.False(settings.ui_ReuseWords.isOn);
        settings.ui_ReuseWords.isOn = true;
        settings.ChangeReUseWords();
        Assert.False(UserSettingsHandler.Instance.ReuseWords);
        settings.ui_ReuseWords.isOn = false;
        settings.ChangeReUseWords();
        Assert.Equal("True", PlayerPrefs.GetString("DRAW_ReuseWords_Mythical"));
        Assert.Equal("True", PlayerPrefs.GetString("SHOW_ReuseWords_Toys"));
        // The world is reset but the stored values survive, as the second Boot reads them back
        // into the categories and the user setting.
        EngineLoop.Reset();

        Boot();
        // The first argument true picks the drawing categories, as the draw tests use it; false
        // picks the other mode's.
        Assert.True(CategoryHandler.Instance.GetCategoryFromString(true, "Movies").ReuseWords);
        Assert.True(CategoryHandler.Instance.GetCategoryFromString(false, "Nature").ReuseWords);
        Assert.True(UserSettingsHandler.Instance.ReuseWords);
    }

    [Fact]
    public void ResettingUsedWordsClearsBothTablesAndForcedReuse()
    {
        Boot();
        // Every word in both tables is marked used and reuse is forced everywhere, so the settings
        // screen opens with its attention notice shown.
        Sql("UPDATE tbl_words_draw SET Used='True'");
        Sql("UPDATE tbl_words_show SET Used='True'");
        UserSettingsHandler.Instance.ForcedReuseWords = true;
        CategoryHandler.Instance.SetOptionForceReuse_OnAll(true);
        SettingScreenHandler settings = BuildSettings();
        Assert.True(settings.ui_attention_reusewords.activeSelf);

        settings.ShowResetDialog();
        Assert.True(settings.ui_reset_dialog.activeSelf);
        settings.ResetWords();
        // The two counts of words not marked 'False' are added, so "0" means both tables were
        // fully reset.
        Assert.Equal("0", Sql("SELECT (SELECT COUNT(*) FROM tbl_words_draw WHERE Used<>'False') + (SELECT COUNT(*) FROM tbl_words_show WHERE Used<>'False')"));
        Assert.False(UserSettingsHandler.Instance.ForcedReuseWords);
        Assert.False(CategoryHandler.Instance.GetCategoryFromString(false, "Games").ForceReuseWords);
        // The reset also stores "False" under each category's Force_ReuseWords key, and closes the
        // notice and the dialog.
        Assert.Equal("False", PlayerPrefs.GetString("DRAW_Force_ReuseWords_Art"));
        Assert.False(settings.ui_attention_reusewords.activeSelf);
        Assert.False(settings.ui_reset_dialog.activeSelf);
    }

    [Fact]
    public void CreditsScrollDownAndStopNearTheBottom()
    {
        CreditScreenHandler credits = null;
        EngineLoop.Build(() =>
        {
            credits = Make<CreditScreenHandler>("Credits");
            credits.Scroll = Make<ScrollRect>("List");
        });
        // The stub ScrollRect starts at 1, so the first frame moved the list down by 0.0005.
        Frames();
        Assert.Equal(0.9995f, credits.Scroll.verticalNormalizedPosition, 4);
        // At the first frame's step 3000 frames would pass 0, so this range checks that the
        // scrolling halts just above 0.024.
        Frames(3000);
        Assert.InRange(credits.Scroll.verticalNormalizedPosition, 0.024f, 0.025f);

        // The URL reaches the console, where Logged captures it.
        Assert.Contains("https://example.org/licence", Logged(() => credits.OpenUrl("https://example.org/licence")));
        credits.GoBackToSettings();
        Frames();
        Assert.Equal("10_Settings", ActiveScene);
    }

    [Fact]
    public void HelpPagesStepAndSwipeWithinTheirEnds()
    {
        HelpScreenHandler_v2 help = null;
        List<HelpScreenPage> pages = new List<HelpScreenPage>();
        EngineLoop.Build(() =>
        {
            help = Make<HelpScreenHandler_v2>("Help");
            for (int i = 0; i < 3; i++)
            {
                HelpScreenPage page = Make<HelpScreenPage>("Indicator" + i);
                page.page = Hidden("Page" + i);
                page.toggle = page.gameObject.AddComponent<Toggle>();
                pages.Add(page);
            }
            // The page list is private on the handler, as is the swipe handler's reference to it,
            // so both are set by reflection inside the build.
            Wire(help, "helpScreenPages", pages);
            Wire(Make<SwipeHandler>("Swipe"), "helpScreenHandler", help);
        });
        Frames();
        // After the first frame page 0 is shown and its indicator is on.
        Assert.Equal(0, help.GetActiveHelpScreenIndex());
        Assert.True(pages[0].page.activeSelf && pages[0].toggle.isOn);

        // The index stays within its ends: previous from 0 stays at 0 and three steps forward from
        // 0 stop at 2, the last page.
        help.DisplayPreviousPage();
        Assert.Equal(0, help.GetActiveHelpScreenIndex());
        help.DisplayNextPage();
        help.DisplayNextPage();
        help.DisplayNextPage();
        Assert.Equal(2, help.GetActiveHelpScreenIndex());
        Assert.Equal(new[] { false, false, true }, pages.Select(p => p.page.activeSelf));

        // A rightward drag of 200 goes back one page and turns that page's indicator on.
        Swipe(100, 300);
        Assert.Equal(1, help.GetActiveHelpScreenIndex());
        Assert.True(pages[1].toggle.isOn);
        // A 15-pixel move changes nothing; a leftward drag of 200 goes forward.
        Swipe(300, 285);
        Assert.Equal(1, help.GetActiveHelpScreenIndex());
        Swipe(300, 100);
        Assert.Equal(2, help.GetActiveHelpScreenIndex());

        help.GoBack();
        Frames();
        Assert.Equal("01_MainMenu", ActiveScene);
    }

    /// <summary>
    /// A touch begins in one frame and ends in the next; the y positions differ by only 5, so the
    /// move is almost purely horizontal.
    /// </summary>
    static void Swipe(float fromX, float toX)
    {
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(fromX, 500) } };
        Frames();
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(toX, 505) } };
        Frames();
    }

    [Fact]
    public void HelpTextsShowInTurnThenHideAndStartOver()
    {
        Boot();
        HelpScreenHandler help = null;
        EngineLoop.Build(() =>
        {
            // The text object lives under the handler's object, and the handler is given two keys
            // to show in turn.
            help = Make<HelpScreenHandler>("HelpTexts");
            help.LocalText = Localized("UI_MAINGAME_PointsInterface", help.gameObject);
            help.LocalTextStrings = new List<string> { "UI_GAMEOPTIONS_Category_Food", "UI_GAMEOPTIONS_Category_Animal" };
        });
        help.DisplayNextText();
        Assert.Equal("Essen", Shown(help.LocalText));
        help.DisplayNextText();
        Assert.Equal("Tiere", Shown(help.LocalText));
        // After the last key the next call hides the handler's own object; once it is shown again,
        // the sequence starts over at the first key.
        help.DisplayNextText();
        Assert.False(help.gameObject.activeSelf);
        help.gameObject.SetActive(true);
        help.DisplayNextText();
        Assert.Equal("Essen", Shown(help.LocalText));
    }

    [Fact]
    public void MusicFadesToEachScenesThemeAndBackAndSoundsPlay()
    {
        // Each load fades the music out and back in: after 100 frames the volume is still partway
        // through the fade, and after 800 more the scene's theme plays at about 0.5.
        AudioSource music = Boot().Audio.musicAudioSource;
        foreach (string scene in new[] { "04_MainGame", "01_MainMenu", "11_Credits", "10_Settings" })
        {
            SceneManager.LoadScene(scene);
            Frames(100);
            Assert.InRange(music.volume, 0.05f, 0.4f);
            Frames(800);
            // The main game has its own theme, the credits theirs, and the menu scenes share the
            // intro track.
            Assert.Equal(scene.EndsWith("Game") ? "Maingame Theme" : scene.EndsWith("Credits") ? "Credits Theme_v2" : "Intro_compressed_lv", music.clip.name);
            Assert.InRange(music.volume, 0.5f, 0.51f);
        }

        // Made outside a build on an active object, so the handler is activated at once; each
        // sound replaces the effect source's clip and is still playing.
        ButtonAudioHandler buttons = Make<ButtonAudioHandler>("Buttons");
        AudioSource effects = AudioController.Instance.effectAudioSource;
        buttons.PlayConfirmationSound();
        Assert.Equal("Confirmation", effects.clip.name);
        buttons.PlayRightSound();
        Assert.Equal("Correct", effects.clip.name);
        buttons.PlayWrongSound();
        Assert.Equal("Wrong_2", effects.clip.name);
        Assert.True(effects.isPlaying);
    }

    [Fact]
    public void EscapeOnAndroidInvokesTheBackHandler()
    {
        int calls = 0;
        UnityEvent back = new UnityEvent();
        back.AddListener(() => calls++);
        Wire(Make<Android_BackButtonHandler>("Back"), "invokeHandle", back);
        // On the Linux platform set by the constructor Escape does nothing.
        Input.PressKey(KeyCode.Escape);
        Frames();
        Assert.Equal(0, calls);
        // A frame with no new press invokes nothing, so the earlier press was not kept for later
        // frames.
        Application.platform = RuntimePlatform.Android;
        Frames();
        Assert.Equal(0, calls);
        Input.PressKey(KeyCode.Escape);
        Frames();
        Assert.Equal(1, calls);
    }

    [Fact]
    public void ScreenStaysAwakeTextsPulseCloudsStartAnywhereAndTextsLocalize()
    {
        Boot();
        // These objects are made outside a build and are activated at once; only the localized
        // counter needs a build so that its key is set first.
        DisplayHandler display = Make<DisplayHandler>("Display");
        Text pulse = Make<Text>("Tap");
        pulse.gameObject.AddComponent<TextFadingHandler>();
        Animator cloud = Make<Animator>("Cloud");
        cloud.gameObject.AddComponent<Cloud_Scroll>();
        LocalizeText counter = null;
        EngineLoop.Build(() => counter = Localized("UI_MAINGAME_RoundCounter"));
        Assert.Equal("Runde {0} von {1}", Shown(counter));

        Frames();
        // DisplayHandler keeps the screen awake, and the cloud's animator plays scrollCloud from a
        // point within its first cycle.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.True(cloud.GetCurrentAnimatorStateInfo(0).IsName("scrollCloud"));
        Assert.InRange(cloud.GetCurrentAnimatorStateInfo(0).normalizedTime, 0f, 1f);
        List<float> alphas = new List<float>();
        for (int i = 0; i < 150; i++)
        {
            Frames();
            alphas.Add(pulse.color.a);
        }
        // Over 150 frames the alpha swings between 0.3 and 0.7 and is at 0.3 on the 50th frame.
        Assert.Equal(0.3f, alphas.Min(), 3);
        Assert.Equal(0.7f, alphas.Max(), 3);
        Assert.Equal(0.3f, alphas[49], 3);

        // StartWithParams fills the localized format with the round numbers and then disables the
        // component.
        counter.StartWithParams(2, 8);
        Assert.Equal("Runde 2 von 8", Shown(counter));
        Assert.False(counter.enabled);
        // Destroy is deferred to the end of a frame, so the sleep setting is restored only after
        // one runs.
        Object.Destroy(display.gameObject);
        Frames();
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
    }
}
