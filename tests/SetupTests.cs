/*
 * Tests of the mode-selection and game-options screens. Each test boots the game and builds the
 * screen's components inside EngineLoop.Build. It then runs frames so the handlers start, and
 * calls their public methods the way the UI buttons would. Assertions then check interactable
 * flags, text colours, stored settings and the active scene. BuildOptions and AddTeamToggle are
 * shared fixtures, and a started game must exist before the options screen is built. As the
 * assertions show, ToggleTeam(false) adds a team and ToggleTeam(true) removes it again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class SetupTests : GameTest
{
    /// <summary>
    /// Expected colour of disabled or unselected text: 204/255 in each channel, about 0.8.
    /// </summary>
    static readonly Color Grey = new Color(204f / 255f, 204f / 255f, 204f / 255f);

    /// <summary>
    /// Boots, starts a new game in the given mode, then fills every field the options handler reads
    /// with fresh objects. Frames runs afterwards so the handler's start-up code sees a complete
    /// set of fields.
    /// </summary>
    GameOptionsScreenHandler BuildOptions(GuesstoGameSettings.GameMode mode)
    {
        Boot();
        NewGame(mode);
        GameOptionsScreenHandler options = null;
        EngineLoop.Build(() =>
        {
            options = Make<GameOptionsScreenHandler>("Options");
            options.UI_Rounds = Make<Text>("Rounds");
            options.UI_Time = Make<Text>("Time");
            options.UI_Category = Localized("UI_GAMEOPTIONS_Category_Standard");
            options.UI_LoadingScreen = Hidden("Loading");
            options.StartGame = Make<Button>("Start");
            options.StartText = Make<Text>("StartText");
            // The category editor button is created with a false flag, and the category tests
            // expect it inactive until an unlocked user set is chosen.
            options.CategoryEditor = Make<Button>("Editor", null, false);
            // The unlock count sits under a "Badge" object, and the tests read that parent's
            // activeSelf to tell whether the lock badge is shown.
            options.VideosToUnlock = Make<Text>("ToUnlock", new GameObject("Badge"));
            options.VideosWatchedInDialog = Make<Text>("Watched");
            options.VideosToUnlockInDialog = Make<Text>("Needed");
            options.LockDialog = Hidden("LockDialog");
            options.CategoryEditorDraw = Hidden("EditorDraw");
            options.CategoryEditorMime = Hidden("EditorMime");
            options.VideoCouldNotLoadDialog = Hidden("NoVideo");
            options.VideosWatchedCounter = Make<GameOptionsVideoCounter>("Counter");
            // The counter's label lives on the counter's own game object.
            options.VideosWatchedCounter.Label_VideoCounter = options.VideosWatchedCounter.gameObject.AddComponent<Text>();
        });
        Frames();
        return options;
    }

    /// <summary>
    /// The sprite name is the team's only identity here, and Submit's team list is later matched by
    /// Picture.name.
    /// </summary>
    static GameOptionsUITeam AddTeamToggle(GameOptionsScreenHandler options, int number)
    {
        GameOptionsUITeam team = Make<GameOptionsUITeam>("Team" + number);
        team.TeamImage = new Sprite { name = "Team" + number };
        team.OptionsScreenHandler = options;
        return team;
    }

    [Fact]
    public void ChoosingAModeCreatesTheGameEnablesOptionsAndBackDiscardsIt()
    {
        Boot();
        // Called again after the scene is reloaded, so the later assertions run against a freshly
        // built handler.
        ModeSelectionScreenHandler BuildModes()
        {
            ModeSelectionScreenHandler screen = null;
            EngineLoop.Build(() =>
            {
                screen = Make<ModeSelectionScreenHandler>("Modes");
                screen.Button_GotoOptions = Make<Button>("GotoOptions");
                screen.Toggle_Draw = Make<Toggle>("Draw");
                screen.Text_Draw = Make<Text>("DrawText");
                screen.Toggle_Show = Make<Toggle>("Show");
                screen.Text_Show = Make<Text>("ShowText");
                screen.Text_GotoOptions = Make<Text>("GotoOptionsText");
            });
            Frames();
            return screen;
        }

        ModeSelectionScreenHandler modes = BuildModes();
        // Booting and building this screen is enough to create the game, but with no mode chosen,
        // going on to the options is disabled and greyed.
        Assert.True(GuesstoGame.Instance != null);
        Assert.False(modes.Button_GotoOptions.interactable);
        Assert.Equal(Grey, modes.Text_GotoOptions.color);
        // The "Show" choice maps to the Mime game mode, and it highlights its own label while
        // greying the other.
        modes.SetModeShow();
        Assert.Equal(GuesstoGameSettings.GameMode.Mime, GuesstoGame.Instance.Settings.Mode);
        Assert.True(modes.Button_GotoOptions.interactable);
        Assert.Equal(Color.white, modes.Text_Show.color);
        Assert.Equal(Grey, modes.Text_Draw.color);
        // Kept so the test can check that coming back to mode selection reuses this same game and
        // restores its chosen mode.
        GuesstoGame game = GuesstoGame.Instance;
        modes.GotoOptions();
        Frames();
        Assert.Equal("03_GameOptions", ActiveScene);

        UnityEngine.SceneManagement.SceneManager.LoadScene("02_ModeSelection");
        Frames();
        modes = BuildModes();
        Assert.Same(game, GuesstoGame.Instance);
        Assert.True(modes.Toggle_Show.isOn && modes.Button_GotoOptions.interactable);
        // Going back discards the game entirely and returns to the main menu.
        modes.GoBack();
        Frames();
        Assert.True(GuesstoGame.Instance == null);
        Assert.Equal("01_MainMenu", ActiveScene);
    }

    [Fact]
    public void RoundsAndMinutesWrapWithinTheirRanges()
    {
        // Defaults are 8 rounds and 2 minutes. Rounds run from 1 to 25: 17 steps up reach 25, the
        // 18th wraps to 1, and one step down from 1 wraps back to 25.
        GameOptionsScreenHandler options = BuildOptions(GuesstoGameSettings.GameMode.Draw);
        Assert.Equal("8", options.UI_Rounds.text);
        Assert.Equal("2 Min.", options.UI_Time.text);
        for (int i = 0; i < 18; i++)
        {
            options.SwitchRoundCountValue(1);
        }
        Assert.Equal("1", options.UI_Rounds.text);
        options.SwitchRoundCountValue(-1);
        Assert.Equal("25", options.UI_Rounds.text);
        // Time runs from 1 to 15 minutes: 2 goes to 1, then wraps to 15, and one step up from 15
        // wraps to 1.
        options.SwitchRoundTimeValue(-1);
        options.SwitchRoundTimeValue(-1);
        Assert.Equal("15 Min.", options.UI_Time.text);
        options.SwitchRoundTimeValue(1);
        Assert.Equal("1 Min.", options.UI_Time.text);
    }

    [Fact]
    public void CategorySetsCycleAndLockedOnesShowTheBadgeAndBlockStart()
    {
        GameOptionsScreenHandler options = BuildOptions(GuesstoGameSettings.GameMode.Mime);
        // One team is selected so that whether start is enabled depends only on the category lock.
        AddTeamToggle(options, 1).ToggleTeam(false);
        Assert.Equal("Standard", Shown(options.UI_Category));
        Assert.True(options.StartGame.interactable);

        // The set right of Standard is locked in Mime mode. It needs 5 videos with 0 watched, so
        // the badge shows 5, the dialog shows 0 of 5, and the name and start button are greyed.
        options.SwitchCategoryRight();
        Assert.Equal("Aktivitäten", Shown(options.UI_Category));
        Assert.True(options.VideosToUnlock.transform.parent.gameObject.activeSelf);
        Assert.Equal(new[] { "5", "0", "5" }, new[] { options.VideosToUnlock, options.VideosWatchedInDialog, options.VideosToUnlockInDialog }.Select(t => t.text));
        Assert.Equal(Color.grey, options.UI_Category.GetComponent<Text>().color);
        Assert.False(options.StartGame.interactable);
        Assert.Equal(Grey, options.StartText.color);
        options.ShowLockDialog();
        Assert.True(options.LockDialog.activeSelf);

        // Two steps left from Aktivitäten wrap past Standard to the user set at the end of the
        // list. With no videos watched, its editor button stays hidden.
        options.SwitchCategoryLeft();
        options.SwitchCategoryLeft();
        Assert.Equal("Eigene Auswahl", Shown(options.UI_Category));
        Assert.False(options.CategoryEditor.gameObject.activeSelf);
        // Setting the count directly does not refresh the screen, so the test moves right and back
        // to make the handler re-check the lock. Unlocking the user set alone still does not
        // enable start.
        UserSettingsHandler.Instance.VideosWatched = 25;
        options.SwitchCategoryRight();
        options.SwitchCategoryLeft();
        Assert.True(options.CategoryEditor.gameObject.activeSelf && options.CategoryEditor.interactable);
        Assert.Equal(Color.white, options.UI_Category.GetComponent<Text>().color);
        Assert.False(options.StartGame.interactable);
    }

    [Fact]
    public void TeamsEnableStartAndSubmitStoresTheGameAndLoadsIt()
    {
        GameOptionsScreenHandler options = BuildOptions(GuesstoGameSettings.GameMode.Draw);
        // With no team selected, start is disabled whatever the category.
        Assert.False(options.StartGame.interactable);
        GameOptionsUITeam first = AddTeamToggle(options, 1);
        GameOptionsUITeam second = AddTeamToggle(options, 2);
        first.ToggleTeam(false);
        Assert.True(options.StartGame.interactable);
        Assert.Equal(Color.white, options.StartText.color);
        first.ToggleTeam(true);
        Assert.False(options.StartGame.interactable);
        first.ToggleTeam(false);
        second.ToggleTeam(false);

        // One step up on each value gives 8+1 = 9 rounds and 2+1 = 3 minutes, which Submit copies
        // into the game settings with the selected set's own category list instance.
        options.SwitchRoundCountValue(1);
        options.SwitchRoundTimeValue(1);
        options.Submit();
        GuesstoGame game = GuesstoGame.Instance;
        Assert.Equal(9, game.Settings.Rounds);
        Assert.Equal(3, game.Settings.RoundTime);
        Assert.Same(CategoryHandler.Instance.GetUIDrawCategories()[0].Categories, game.Settings.Categories);
        // Team names are sorted before comparing, so the check does not depend on the order in
        // which teams are stored.
        Assert.Equal(new[] { "Team1", "Team2" }, game.Statistics.Teams.Select(t => t.Picture.name).OrderBy(n => n));
        // The loading screen appears at once, but the scene switch only happens after frames run,
        // and the same game instance carries over into it.
        Assert.True(options.UI_LoadingScreen.activeSelf);
        Frames();
        Assert.Equal("04_MainGame", ActiveScene);
        Assert.True(GuesstoGame.Instance == game);
    }

    [Fact]
    public void TheEditorBuildsTheUserEditedSet()
    {
        // The editor and its three labels are parented under the draw editor panel, and each label
        // is keyed by its database category name.
        GameOptionsScreenHandler options = BuildOptions(GuesstoGameSettings.GameMode.Draw);
        AddTeamToggle(options, 1).ToggleTeam(false);
        GameOptionsCategoryScreenHandler editor = null;
        List<GameOptionsCategoryUIHandler> labels = new List<GameOptionsCategoryUIHandler>();
        EngineLoop.Build(() =>
        {
            editor = Make<GameOptionsCategoryScreenHandler>("Editor", options.CategoryEditorDraw);
            editor.OptionsScreenHandler = options;
            editor.Button_Submit = Make<Button>("Submit", options.CategoryEditorDraw);
            foreach (string key in new[] { "Food", "Animal", "Movies" })
            {
                GameOptionsCategoryUIHandler label = Make<GameOptionsCategoryUIHandler>(key, options.CategoryEditorDraw);
                label.dbKey = key;
                label.UI_Text = label.gameObject.AddComponent<Text>();
                label.CategoryScreenHandler = editor;
                label.OptionsScreenHandler = options;
                labels.Add(label);
            }
            editor.UI_Category_List = labels;
        });
        // Right after opening, the first label still reads as selected. Once a frame runs, every
        // label is unselected and faded below 0.32 alpha, and submit is disabled.
        options.OpenCategoryEditor();
        Assert.True(labels[0].isSelected && !labels[2].isSelected);
        Frames();
        Assert.True(labels.All(l => !l.isSelected && l.UI_Text.color.a < 0.32f));
        Assert.False(editor.Button_Submit.interactable);

        // Select-all fills the edited list with all 3 categories, and unselect-all empties it
        // again so submit is disabled.
        editor.SelectAllCategories();
        Assert.Equal(3, editor.EditedCategory.Count);
        editor.UnselectAllCategories();
        Assert.False(editor.Button_Submit.interactable);
        // Each SelectLabel call flips a label. Label 2 is pressed three times, an odd count, so it
        // ends selected and drawn in white.
        labels[0].SelectLabel();
        labels[2].SelectLabel();
        labels[2].SelectLabel();
        labels[2].SelectLabel();
        Assert.Equal(Color.white, labels[2].UI_Text.color);
        Assert.True(editor.Button_Submit.interactable);
        // Submitting hides the editor panel and stores the selection as draw set 8, the user set,
        // with no videos needed. One step left from Standard wraps to that set, and start is
        // enabled.
        editor.SubmitCategories();
        Assert.False(options.CategoryEditorDraw.activeSelf);

        GameOptionsCategory edited = CategoryHandler.Instance.GetUIDrawCategories()[8];
        Assert.Equal(new[] { "Food", "Movies" }, edited.Categories.Select(c => c.Cname));
        Assert.Equal(0, edited.VideosToUnlock);
        options.SwitchCategoryLeft();
        Assert.True(options.StartGame.interactable);

        // Deselecting a label in a reopened editor does not touch the current set until
        // SubmitCategories copies the edit into it.
        options.OpenCategoryEditor();
        labels[2].SelectLabel();
        Assert.Equal(new[] { "Food", "Movies" }, options.actualCat.Categories.Select(c => c.Cname));
        editor.SubmitCategories();
        Assert.Equal(new[] { "Food" }, options.actualCat.Categories.Select(c => c.Cname));
    }

    [Fact]
    public void AFinishedVideoCountsOneMoreWatchedAndOthersNothing()
    {
        // Moves to the locked set right of Standard. With no ad ready, asking for a video only
        // opens the could-not-load dialog.
        GameOptionsScreenHandler options = BuildOptions(GuesstoGameSettings.GameMode.Draw);
        AddTeamToggle(options, 1).ToggleTeam(false);
        options.SwitchCategoryRight();
        Assert.Equal("0", options.VideosWatchedCounter.Label_VideoCounter.text);
        options.WatchRewardedVideo();
        Assert.True(options.VideoCouldNotLoadDialog.activeSelf);

        // A finished video raises the count to 1, updates the counter label and saves the
        // encrypted count under "VideosWatchedEnc".
        Advertisement.MakeReady(ShowResult.Finished);
        options.WatchRewardedVideo();
        Assert.Equal(1, UserSettingsHandler.Instance.VideosWatched);
        Assert.Equal("1", options.VideosWatchedCounter.Label_VideoCounter.text);
        Assert.Equal(EncryptionHelper.Encrypt("1"), PlayerPrefs.GetString("VideosWatchedEnc"));

        // Skipped and failed videos leave the count at 1, and one video is not enough to unlock
        // this set.
        Advertisement.MakeReady(ShowResult.Skipped);
        options.WatchRewardedVideo();
        Advertisement.MakeReady(ShowResult.Failed);
        options.WatchRewardedVideo();
        Assert.Equal(1, UserSettingsHandler.Instance.VideosWatched);
        Assert.False(options.StartGame.interactable);

        // In Draw mode a second finished video is enough to unlock it, so the badge hides and
        // start is enabled.
        Advertisement.MakeReady(ShowResult.Finished);
        options.WatchRewardedVideo();
        Assert.False(options.VideosToUnlock.transform.parent.gameObject.activeSelf);
        Assert.True(options.StartGame.interactable);
    }
}
