/*
 * Tests of game start-up and core helpers. Boot runs the splash scene, which puts the word
 * database into the data folder, writes default preferences, loads texts and categories and starts
 * the intro music. EngineLoop.Reset then simulates a restart, so a second Boot reads what the
 * first one stored. Further tests cover replacing an outdated database, start-up on Android, team
 * points and shuffling, and localized text with parameters.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Location where start-up is expected to place the word database.
    /// </summary>
    string Database { get { return Path.Combine(Data, "guessto_words.db"); } }

    [Fact]
    public void FirstStartCopiesTheDatabaseWritesDefaultsAndASecondStartReadsThem()
    {
        SplashScene first = Boot();
        Assert.True(File.Exists(Database));
        Assert.Equal("01_MainMenu", ActiveScene);
        Assert.Equal("de", PlayerPrefs.GetString("UserLocale"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("EffectVolume"));
        Assert.Equal("True", PlayerPrefs.GetString("ReUseWords"));
        Assert.Equal(0, first.Settings.VideosWatched);
        Assert.Equal("Runde {0}", Localizer.Instance.GetText("UI_MAINGAME_RoundStartMenu"));
        Assert.Equal(5, CategoryHandler.Instance.GetCategoryFromString(true, "Food").Priority);
        Assert.Equal(4, CategoryHandler.Instance.GetCategoryFromString(false, "Sports").Priority);
        Assert.True(first.Audio.musicAudioSource.isPlaying);
        Assert.Equal("Intro_compressed_lv", first.Audio.musicAudioSource.clip.name);

        // Changes settings and marks a word as used, then restarts. The second boot keeps the
        // existing database with its used flag, and reads back English and 3 videos.
        first.Settings.Language = "en";
        first.Settings.VideosWatched = 3;
        Sql("UPDATE tbl_words_draw SET Used='True' WHERE Word_DE='Apfel'");
        EngineLoop.Reset();

        SplashScene second = Boot();
        Assert.Equal("True", Sql("SELECT Used FROM tbl_words_draw WHERE Word_DE='Apfel'"));
        Assert.Equal("en", second.Settings.Language);
        Assert.Equal(3, second.Settings.VideosWatched);
        Assert.Equal("Round {0}", Localizer.Instance.GetText("UI_MAINGAME_RoundStartMenu"));
    }

    [Fact]
    public void AnOlderDatabaseIsReplacedAndItsUsedWordsStayMarked()
    {
        Boot();
        Sql("UPDATE tbl_words_draw SET Used='True' WHERE Word_DE IN ('Apfel', 'Drache')");
        Sql("UPDATE tbl_words_show SET Used='True' WHERE Word_DE='Schach'");
        Sql("INSERT INTO tbl_words_draw VALUES ('Alt', 'Old', 'Misc', NULL, NULL, 'True')");
        // An older stored version makes the next boot replace the database. The extra row "Alt"
        // disappears, but the used flags carry over (2 draw words, 1 show word), and the stored
        // version is updated.
        PlayerPrefs.SetString("Word Database Version", "1.0");
        EngineLoop.Reset();

        Boot();
        Assert.Equal("0", Sql("SELECT COUNT(*) FROM tbl_words_draw WHERE Word_DE='Alt'"));
        Assert.Equal("2", Sql("SELECT COUNT(*) FROM tbl_words_draw WHERE Used='True'"));
        Assert.Equal("True", Sql("SELECT Used FROM tbl_words_draw WHERE Word_DE='Drache'"));
        Assert.Equal("True", Sql("SELECT Used FROM tbl_words_show WHERE Word_DE='Schach'"));
        Assert.Equal("1.4d", PlayerPrefs.GetString("Word Database Version"));
    }

    [Fact]
    public void OnAndroidTheDatabaseIsReadThroughWww()
    {
        // With the platform set to Android, start-up still yields the complete draw table of 63
        // words.
        Application.platform = RuntimePlatform.Android;
        Boot();
        Assert.Equal("63", Sql("SELECT COUNT(*) FROM tbl_words_draw"));
    }

    [Fact]
    public void PointsGoToTheCurrentTeamAndNeverBelowZero()
    {
        // Two teams with index 1 current: 3 points, then -5 clamps to 0, then +2 gives 2, and team
        // 0 stays at 0.
        GuesstoGame game = NewGame(GuesstoGameSettings.GameMode.Draw, 2);
        game.CurrentTeamIndex = 1;
        game.Statistics.AddPoints(3);
        game.Statistics.AddPoints(-5);
        Assert.Equal(0, game.Statistics.Teams[1].Points);
        game.Statistics.AddPoints(2);
        Assert.Equal(new[] { 0, 2 }, game.Statistics.Teams.Select(t => t.Points));

        // Index 2 is past the last team, so adding points is expected to log and change no score.
        game.CurrentTeamIndex = 2;
        Logged(() => game.Statistics.AddPoints(4));
        Assert.Equal(new[] { 0, 2 }, game.Statistics.Teams.Select(t => t.Points));
    }

    [Fact]
    public void ShufflingKeepsTheSameTeams()
    {
        // Six teams are shuffled up to 20 times. Every shuffle must keep the same teams, and the
        // test passes once any shuffle changes their order.
        GuesstoGame game = NewGame(GuesstoGameSettings.GameMode.Draw, 6);
        GuesstoTeam[] before = game.Statistics.Teams.ToArray();
        bool reordered = false;
        for (int i = 0; i < 20 && !reordered; i++)
        {
            game.Statistics.ShuffleTeams();
            Assert.Equal(before.OrderBy(t => t.Picture.name), game.Statistics.Teams.OrderBy(t => t.Picture.name));
            reordered = !before.SequenceEqual(game.Statistics.Teams);
        }
        Assert.True(reordered);
    }

    [Fact]
    public void TheLocalizerGivesTheLoadedLanguagesTextsWithParameters()
    {
        // German is loaded by default, and the parameters fill the placeholders in the text. After
        // loading English the same key gives English text, and an unknown key comes back
        // unchanged.
        Boot();
        Assert.Equal("Runde 2 von 8", Localizer.Instance.GetText("UI_MAINGAME_RoundCounter", 2, 8));
        Localizer.Instance.LoadLocalizationFile("en");
        Assert.Equal("Round 2 of 8", Localizer.Instance.GetText("UI_MAINGAME_RoundCounter", 2, 8));
        Assert.Equal("Around the human", Localizer.Instance.GetText("UI_GAMEOPTIONS_Category_AroundTheHuman"));
        Assert.Equal("UI_UNKNOWN", Localizer.Instance.GetText("UI_UNKNOWN"));
    }
}
