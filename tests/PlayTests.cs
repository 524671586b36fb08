/*
 * Tests of the game itself: choosing words from the SQLite tables, the turn flow of the main game
 * scene, tallies, the clock, round and game end, ranking the winner, the pause menu and the hiding
 * card. StartGame boots and creates a draw-mode game with the given teams and rounds over the
 * first group of drawing categories. BuildMainGame loads the main game scene and then builds its
 * screens in one build, wiring every handler's fields as the scene does and keeping the screens in
 * fields for the tests. StartTurn then taps the points screen and starts a move, and the tests
 * drive play through the handlers' button methods and Frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Filled by StartGame and BuildMainGame; xunit makes a new instance for each test, so tests
    /// never share them.
    /// </summary>
    MG_RoundScreenHandler round;
    MG_PointsScreenHandler points;
    MG_WinnerTeamScreenHandler winner;
    MG_PauseScreenHandler pause;
    Animator sign;
    GuesstoGame game;

    /// <summary>
    /// Teams are in the order NewGame added them, so index 0 plays first.
    /// </summary>
    GuesstoTeam Team(int index) { return game.Statistics.Teams[index]; }

    GuesstoGame StartGame(int teams, int rounds = 8)
    {
        Boot();
        game = NewGame(GuesstoGameSettings.GameMode.Draw, teams);
        game.Settings.Rounds = rounds;
        // The first group of drawing categories that the game options offer.
        game.Settings.Categories = CategoryHandler.Instance.GetUIDrawCategories()[0].Categories;
        return game;
    }

    /// <summary>The main game scene's objects, with the points screen shown first.</summary>
    void BuildMainGame()
    {
        // The load lands at the end of this frame, so the objects built next exist while the main
        // game scene is already active.
        SceneManager.LoadScene("04_MainGame");
        Frames();
        EngineLoop.Build(() =>
        {
            // A prefab root is not live, so neither the tally nor its six stroke images are
            // activated or found in the scene; copies made from it are live.
            GameObject tally = EngineLoop.MakePrefab(new GameObject("Tally"));
            for (int i = 0; i < 6; i++)
            {
                Make<Image>("Stroke" + i, tally);
            }
            MG_TeamPrefabHandler row = EngineLoop.MakePrefab(new GameObject("TeamRow")).AddComponent<MG_TeamPrefabHandler>();
            // The cast holds because every stub object's transform is a RectTransform.
            row.Prefab_RT = (RectTransform)row.transform;
            row.Prefab_Picture = Make<Image>("Picture", row.gameObject);
            row.Prefab_Points = Make<Text>("Points", row.gameObject);
            row.PointScaler = Make<MG_MainGamePointScaler>("Tallies", row.gameObject);
            row.PointScaler.tallyPrefab = tally;

            // The round, team-ready, winner and pause screens start inactive; the points screen is
            // active and shows first.
            round = Make<MG_RoundScreenHandler>("RoundScreen", null, false);
            sign = round.gameObject.AddComponent<Animator>();
            round.TeamReadyScreen = Make<MG_TeamReadyScreenHandler>("TeamReady", null, false);
            round.TeamReadyScreen.NewTeamImage = Make<Image>("NewTeam", round.TeamReadyScreen.gameObject);
            round.NewWordText = Make<Text>("Word", round.gameObject);
            round.roundCountText = Localized("UI_MAINGAME_RoundCounter", round.gameObject).GetComponent<Text>();
            round.ActualTeamImage = Make<Image>("ActualTeam", round.gameObject);
            round.OverScreen = Hidden("OverScreen", round.gameObject);
            round.LoadingPanel = Hidden("Loading");
            round.btnAudioHandler = Make<ButtonAudioHandler>("Buttons", round.gameObject);
            round.clockHandler = Make<MG_MainGameClockHandler>("Clock", round.gameObject);
            round.clockHandler.clockText = round.clockHandler.gameObject.AddComponent<Text>();
            round.clockHandler.overScreen = round.OverScreen;
            round.PointScaler = Make<MG_MainGamePointScaler>("RoundTallies", round.gameObject);
            round.PointScaler.tallyPrefab = tally;

            points = Make<MG_PointsScreenHandler>("PointsScreen");
            points.RoundScreenHandler = round;
            round.Menu_Points = points;
            points.NewRoundInterface = Hidden("NewRound");
            // The round start text sits under the new-round panel, which starts hidden.
            round.nextRoundText = Localized("UI_MAINGAME_RoundStartMenu", points.NewRoundInterface);
            points.TeamScaler = Make<MG_MainGameTeamScaler>("Teams", points.gameObject);
            points.TeamScaler.Teamprefab = row.gameObject;
            points.tapText = Localized("UI_MAINGAME_PointsInterface", points.gameObject);

            winner = Make<MG_WinnerTeamScreenHandler>("Winner", null, false);
            winner.WinnerTeamImage = Make<Image>("WinnerTeam", winner.gameObject);
            winner.CelebTeamImage = Make<Image>("Celebration", winner.gameObject);
            points.WinnerTeamScreenHandler = winner;
            pause = Make<MG_PauseScreenHandler>("Pause", null, false);
            pause.RoundScreenHandler = round;
            pause.PointsScreenHandler = points;
            winner.PauseScreenHandler = pause;
        });
        // The sign animator starts in its idle state; correct answers count only while it is idle,
        // as the turn test shows by playing spin_correct.
        sign.Play("sign_idle", 0, 0f);
        Frames(2);
    }

    /// <summary>Taps the points screen and starts the move.</summary>
    void StartTurn()
    {
        // One frame runs between the tap and the move, so the round screen's start-up code has run
        // before StartMove.
        points.StartRound();
        Frames();
        round.StartMove();
    }

    string PlayedOneShots()
    {
        // The names of the clips played as one-shots, in order.
        return string.Join(",", AudioController.Instance.effectAudioSource.playedOneShots.Select(c => c.name));
    }

    [Fact]
    public void WordsComeFromTheChosenCategoriesLanguageAndModeAndGuessedOnesAreMarked()
    {
        StartGame(1);
        game.Settings.Categories = new[] { "Mythical", "Weapon" }.Select(n => CategoryHandler.Instance.GetCategoryFromString(true, n)).ToList();
        string word = game.WordGenerator.GenerateWord_v2();
        // With German as the language the word is matched against Word_DE, and its first category
        // must be one of the chosen two.
        Assert.Contains(Sql("SELECT Category_1 FROM tbl_words_draw WHERE Word_DE='" + word + "'"), new[] { "Mythical", "Weapon" });
        game.WordGenerator.MarkWordAsUsed(word);
        Assert.Equal("True", Sql("SELECT Used FROM tbl_words_draw WHERE Word_DE='" + word + "'"));

        // In English and mime mode the word comes from the other table's Feelings category, in
        // English.
        UserSettingsHandler.Instance.Language = "en";
        game.Settings.Mode = GuesstoGameSettings.GameMode.Mime;
        game.Settings.Categories = new[] { CategoryHandler.Instance.GetCategoryFromString(false, "Feelings") }.ToList();
        Assert.Contains(game.WordGenerator.GenerateWord_v2(), new[] { "Anger", "Joy", "Fear" });
    }

    [Fact]
    public void WordsAvoidTheSessionsAndUsedWordsAndForceReuseWhenNoneAreLeft()
    {
        StartGame(1);
        Category clothes = CategoryHandler.Instance.GetCategoryFromString(true, "Clothes");
        clothes.ReuseWords = false;
        game.Settings.Categories = new[] { clothes }.ToList();
        // Clothes holds Hut, Schal and Stiefel here; with reuse off and two of them marked used,
        // only Stiefel is left.
        Sql("UPDATE tbl_words_draw SET Used='True' WHERE Word_DE IN ('Hut', 'Schal')");
        Assert.Equal("Stiefel", game.WordGenerator.GenerateWord_v2());
        Assert.False(clothes.ForceReuseWords);

        game.WordGenerator.MarkWordAsUsed("Stiefel");
        // With all three used, the generator logs that Clothes is used up, forces reuse for the
        // category and the user setting, stores that under DRAW_Force_ReuseWords_Clothes, and
        // returns Hut or Schal rather than Stiefel, which this session already gave.
        Assert.Contains("all words used on Clothes", Logged(() => Assert.Contains(game.WordGenerator.GenerateWord_v2(), new[] { "Hut", "Schal" })));
        Assert.True(clothes.ForceReuseWords && UserSettingsHandler.Instance.ForcedReuseWords);
        Assert.Equal("True", PlayerPrefs.GetString("DRAW_Force_ReuseWords_Clothes"));

        Category weapon = CategoryHandler.Instance.GetCategoryFromString(true, "Weapon");
        // With priority 0, Weapon gives no word in these five draws; all of them come from
        // Clothes.
        weapon.Priority = 0;
        game.Settings.Categories = new[] { clothes, weapon }.ToList();
        for (int i = 0; i < 5; i++)
        {
            Assert.Contains(game.WordGenerator.GenerateWord_v2(), new[] { "Hut", "Schal", "Stiefel" });
        }
    }

    [Fact]
    public void ATurnCountsAnswersOnlyWhenIdleAndDrawsTallies()
    {
        StartGame(2);
        BuildMainGame();
        StartTurn();
        Assert.Equal("01:59", round.clockHandler.clockText.text);
        string first = round.NewWordText.text;
        Assert.NotEqual("", first);

        // After a correct answer the next word differs from the first one, which is now marked
        // used, and the team's average time reads 10 seconds.
        Frames(50 * 9);
        round.CheckingWord(true);
        round.WordCorrect();
        Assert.Equal("Correct", AudioController.Instance.effectAudioSource.clip.name);
        Assert.Equal(1, Team(0).CorrectWordCount);
        Assert.Equal(10f, Team(0).AverageWordTime);
        Assert.Equal("True", Sql("SELECT Used FROM tbl_words_draw WHERE Word_DE='" + first + "'"));
        Assert.NotEqual(first, round.NewWordText.text);
        Transform tallies = round.PointScaler.transform;
        Assert.Equal(1, tallies.childCount);
        // One point gives one tally whose second child image is enabled.
        Assert.True(tallies.GetChild(0).GetChild(1).GetComponent<Image>().enabled);

        // A wrong check plays Wrong_2; WordWrong removes the tally, which goes only after a frame
        // because Destroy is deferred.
        round.CheckingWord(false);
        Assert.Equal(110, round.clockHandler.RemainingTime);
        Assert.Equal("Wrong_2", AudioController.Instance.effectAudioSource.clip.name);
        round.WordWrong();
        Frames();
        Assert.Equal(0, tallies.childCount);
        round.CheckingWord(false);
        // Between the two wrong checks only one frame passes and RemainingTime drops from 110 to
        // 100, so each wrong check takes 10 off it.
        Assert.Equal(100, round.clockHandler.RemainingTime);
        Assert.Equal(2, Team(0).WrongWordCount);

        // With the sign mid-spin a correct check is ignored, and the count stays at 1.
        sign.Play("spin_correct", 0, 0f);
        round.CheckingWord(true);
        Assert.Equal(1, Team(0).CorrectWordCount);
    }

    [Fact]
    public void TalliesHoldFivePointsEachAndRescaleIntoRows()
    {
        StartGame(1);
        BuildMainGame();
        StartTurn();
        MG_MainGamePointScaler scaler = round.PointScaler;
        for (int i = 1; i <= 5; i++)
        {
            scaler.AddPoint(i);
        }
        // Five points fill one tally, with every stroke in it enabled.
        Assert.Equal(1, scaler.transform.childCount);
        Assert.True(scaler.transform.GetChild(0).GetComponentsInChildren<Image>().All(s => s.enabled));
        for (int i = 6; i <= 45; i++)
        {
            scaler.AddPoint(i);
        }
        // 45 points make 9 tallies, which need two rows with lower edges 0.5 and 0, at scale 2.
        Assert.Equal(2f, scaler.scaleValue);
        Assert.Equal(new[] { 0.5f, 0f }, Bands(scaler));

        // Taking off 45 down to 41 leaves 40 points, 8 tallies, which fit in one row once the
        // removed tally is destroyed at the end of the frame.
        for (int i = 45; i > 40; i--)
        {
            scaler.SubtractPoint(i);
        }
        Frames();
        Assert.Equal(new[] { 0f }, Bands(scaler));
    }

    /// <summary>The lower edge of each row of tallies, checking that every tally fits across.</summary>
    static float[] Bands(MG_MainGamePointScaler scaler)
    {
        RectTransform[] rects = Enumerable.Range(0, scaler.transform.childCount).Select(i => (RectTransform)scaler.transform.GetChild(i)).ToArray();
        // An anchorMax.x within 0 to 1 means the tally lies inside the container's width; each
        // distinct anchorMin.y is a row.
        Assert.All(rects, r => Assert.InRange(r.anchorMax.x, 0f, 1f));
        return rects.Select(r => r.anchorMin.y).Distinct().ToArray();
    }

    [Fact]
    public void TheClockCountsDownTicksAtTheEndAndHoldsWhilePaused()
    {
        StartGame(1);
        // RoundTime is in minutes: 1 shows 01:00.
        game.Settings.RoundTime = 1;
        BuildMainGame();
        points.StartRound();
        Frames();
        Assert.Equal("01:00", round.clockHandler.clockText.text);
        round.StartMove();
        Frames(50);
        Assert.Equal("00:58", round.clockHandler.clockText.text);

        // While paused, 200 frames leave the clock unchanged; ResumeGame hides the pause screen.
        pause.EnablePauseMenu();
        Frames(200);
        Assert.Equal("00:58", round.clockHandler.clockText.text);
        pause.ResumeGame();
        Assert.False(pause.gameObject.activeSelf);
        // These 2450 frames take the clock from 00:58 to 00:09, 49 seconds, so 50 frames make one
        // clock second here.
        Frames(50 * 49);
        Assert.Equal("00:09", round.clockHandler.clockText.text);
        Assert.False(round.OverScreen.activeSelf);
        Frames(50 * 9);
        Assert.Equal("00:00", round.clockHandler.clockText.text);
        Assert.True(round.OverScreen.activeSelf);
        // Nine ticks during the last seconds and then the over sound, with the over screen shown
        // at 00:00.
        Assert.Equal(string.Join(",", Enumerable.Repeat("Timer tick", 9)) + ",Timer over", PlayedOneShots());
    }

    [Fact]
    public void EndingMovesHandsOverAndCountsRoundsUntilTheGameIsOver()
    {
        // Two teams and two rounds: a round ends after both teams have moved.
        StartGame(2, 2);
        BuildMainGame();
        Assert.Equal("Runde 1 von 2", round.roundCountText.text);
        StartTurn();
        round.WordCorrect();
        round.WordCorrect();
        round.EndMove();
        // Two correct answers give team 0 two points, and the ready screen and round screen hand
        // over to team 1.
        Assert.Equal(2, Team(0).Points);
        Assert.True(round.TeamReadyScreen.gameObject.activeSelf);
        Assert.Same(Team(1).Picture, round.TeamReadyScreen.NewTeamImage.sprite);
        Assert.Same(Team(1).Picture, round.ActualTeamImage.sprite);

        round.StartMove();
        // Team 1's end closes the round: the points screen returns, the counter shows round 2 and
        // team 0 is up again.
        round.EndMove();
        Assert.True(points.gameObject.activeSelf);
        Assert.False(round.gameObject.activeSelf);
        Assert.Equal(2, game.Statistics.RoundsPlayed);
        Assert.Equal("Runde 2 von 2", round.roundCountText.text);
        Assert.Equal(0, game.CurrentTeamIndex);
        Assert.False(points.gameOver);

        // The next ad reports Finished, so the ad shown at game end counts as one watched video.
        Advertisement.MakeReady(ShowResult.Finished);
        StartTurn();
        round.EndMove();
        round.StartMove();
        round.EndMove();
        Assert.Equal(1, UserSettingsHandler.Instance.VideosWatched);
        Assert.True(points.gameOver);
        // After the last round the game is over, and RoundsPlayed stays at the number of rounds
        // rather than going past it.
        Assert.Equal(2, game.Statistics.RoundsPlayed);
    }

    [Fact]
    public void ThePointsScreenShowsARowPerTeamAndATapStartsTheRoundOrShowsTheWinner()
    {
        StartGame(2, 2);
        BuildMainGame();
        Transform rows = points.TeamScaler.transform;
        // One row per team, in team order.
        Assert.Equal(2, rows.childCount);
        Assert.Same(Team(1).Picture, rows.GetChild(1).GetComponent<MG_TeamPrefabHandler>().Prefab_Picture.sprite);
        // With two rows the second one's top edge sits at half the height, in the lower half.
        Assert.Equal(0.5f, ((RectTransform)rows.GetChild(1)).anchorMax.y);
        Assert.Equal("Tippen für die nächste Runde", Shown(points.tapText));

        StartTurn();
        // The round start text shows the round number, and the new-round panel is visible.
        Assert.Equal("Runde 1", Shown(round.nextRoundText));
        Assert.True(points.NewRoundInterface.activeSelf);
        for (int i = 0; i < 7; i++)
        {
            round.WordCorrect();
        }
        round.EndMove();
        round.StartMove();
        round.EndMove();
        Frames();
        MG_TeamPrefabHandler firstRow = rows.GetChild(0).GetComponent<MG_TeamPrefabHandler>();
        // Seven points show as "7" and as two tallies, one of five and one of two, once a frame
        // has refreshed the row.
        Assert.Equal("7", firstRow.Prefab_Points.text);
        Assert.Equal(2, firstRow.PointScaler.transform.childCount);
        points.StartRound();
        Assert.Equal("Runde 2", Shown(round.nextRoundText));

        // Two end-moves finish round 2 for both teams, so the game is over and the tap text asks
        // to reveal the winner.
        round.EndMove();
        round.EndMove();
        Assert.True(points.gameOver);
        Assert.Equal("Tippen für den Sieger", Shown(points.tapText));
        points.StartRound();
        Assert.True(winner.gameObject.activeSelf);
    }

    [Fact]
    public void TheWinnerHasMostPointsThenFewestWrongWordsThenLowestTime()
    {
        StartGame(4);
        BuildMainGame();
        // Each entry holds points, wrong words and average time. Team 0 has fewest points; of the
        // 7-point teams, team 1 has most wrong words; teams 2 and 3 tie on wrong words, and team 3
        // wins with 22 against 25.
        int[][] stats = { new[] { 5, 1, 30 }, new[] { 7, 3, 20 }, new[] { 7, 2, 25 }, new[] { 7, 2, 22 } };
        for (int i = 0; i < 4; i++)
        {
            Team(i).Points = stats[i][0];
            Team(i).WrongWordCount = stats[i][1];
            Team(i).AverageWordTime = stats[i][2];
        }
        winner.ShowScreen();
        Assert.Same(Team(3).Picture, winner.WinnerTeamImage.sprite);
        Assert.Same(Team(3).WinningPicture, winner.CelebTeamImage.sprite);
        // The winner screen stops the music and plays Win then Applause.
        Assert.False(AudioController.Instance.musicAudioSource.isPlaying);
        Assert.Equal("Win,Applause", PlayedOneShots());

        // With team 2's time also at 22, team 3 still wins; once team 3 has 3 wrong words, team 2
        // wins.
        Team(2).AverageWordTime = 22;
        winner.ShowScreen();
        Assert.Same(Team(3).Picture, winner.WinnerTeamImage.sprite);
        Team(3).WrongWordCount = 3;
        winner.ShowScreen();
        Assert.Same(Team(2).Picture, winner.WinnerTeamImage.sprite);

        // A restart sets every team's points to 0 and RoundsPlayed back to 1 from 8, starts the
        // music again and returns to the points screen.
        game.Statistics.RoundsPlayed = 8;
        winner.RestartGame();
        Assert.True(AudioController.Instance.musicAudioSource.isPlaying);
        Assert.Equal(new[] { 0, 0, 0, 0 }, game.Statistics.Teams.Select(t => t.Points));
        Assert.Equal(1, game.Statistics.RoundsPlayed);
        Assert.Equal("Runde 1 von 8", round.roundCountText.text);
        Assert.True(points.gameObject.activeSelf);
        Assert.False(winner.gameObject.activeSelf);

        winner.GoToMainMenu();
        Frames();
        // The overloaded == counts a destroyed instance as null, which Assert.Null would not.
        Assert.True(GuesstoGame.Instance == null);
        Assert.Equal("01_MainMenu", ActiveScene);
    }

    [Fact]
    public void ThePauseMenuRestartsTheGameOrGoesToTheMainMenu()
    {
        StartGame(2);
        BuildMainGame();
        StartTurn();
        round.EndMove();
        round.StartMove();
        round.WordCorrect();
        // Team 1 is playing when the pause menu stops the clock.
        Frames(120);
        pause.EnablePauseMenu();
        Assert.True(round.clockHandler.timerPaused);
        game.Statistics.Teams[1].Points = 4;
        // Restarting sets points to 0, the clock back to 120 seconds and 02:00, hides the round
        // and pause screens, resumes the clock and hands the turn back to team 0.
        pause.RestartGame();
        Assert.Equal(new[] { 0, 0 }, game.Statistics.Teams.Select(t => t.Points));
        Assert.Equal(120, round.clockHandler.RemainingTime);
        Assert.Equal("02:00", round.clockHandler.clockText.text);
        Assert.False(round.gameObject.activeSelf || pause.gameObject.activeSelf);
        Assert.True(points.gameObject.activeSelf);
        Assert.False(round.clockHandler.timerPaused);
        Assert.Same(Team(0).Picture, round.TeamReadyScreen.NewTeamImage.sprite);
        Assert.Same(Team(0).Picture, round.ActualTeamImage.sprite);

        pause.GoToMainMenu();
        Frames();
        Assert.True(GuesstoGame.Instance == null);
        Assert.Equal("01_MainMenu", ActiveScene);
    }

    [Fact]
    public void TheHidingCardTiltsWithThePointerAndSnapsBack()
    {
        // Made outside a build on active objects, so the card is activated at once; it has five
        // cover sprites.
        MG_HidingImageHandler card = Make<MG_HidingImageHandler>("Card");
        card.UI_HidingImage = Make<Image>("Cover");
        card.hidingSprites = Enumerable.Range(0, 5).Select(i => new Sprite { name = "Cover" + i }).ToArray();
        Frames();
        card.OnUserDrag();
        // The pointer at (100, -20) picks the third sprite and tilts the card to 348.69 degrees,
        // which is -11.31, the angle of atan(20 / 100).
        Input.mousePosition = new Vector3(100, -20, 0);
        Frames();
        Assert.Same(card.hidingSprites[2], card.UI_HidingImage.sprite);
        Assert.Equal(348.69f, card.transform.eulerAngles.z, 1);
        // A pointer further down leaves the tilt where it was.
        Input.mousePosition = new Vector3(100, -100, 0);
        Frames();
        Assert.Equal(348.69f, card.transform.eulerAngles.z, 1);

        // After the drop the card steps back down through the sprites, the second one after 3
        // frames, and 10 frames later shows the first sprite and stands upright.
        card.OnUserDrop();
        Frames(3);
        Assert.Same(card.hidingSprites[1], card.UI_HidingImage.sprite);
        Frames(10);
        Assert.Same(card.hidingSprites[0], card.UI_HidingImage.sprite);
        Assert.Equal(0f, card.transform.eulerAngles.z, 3);

        // A flick from a covered tilt straight to a positive one, then a drop.
        card.OnUserDrag();
        // At (100, -30) the card shows the fourth sprite; a jump to (100, 30) and a drop still end
        // on the first sprite and upright within 15 frames.
        Input.mousePosition = new Vector3(100, -30, 0);
        Frames();
        Assert.Same(card.hidingSprites[3], card.UI_HidingImage.sprite);
        Input.mousePosition = new Vector3(100, 30, 0);
        Frames();
        card.OnUserDrop();
        Frames(15);
        Assert.Same(card.hidingSprites[0], card.UI_HidingImage.sprite);
        Assert.Equal(0f, card.transform.eulerAngles.z, 3);
    }
}
