/*
 * Controls the in-game pause overlay: showing it freezes the round clock, and resuming unfreezes
 * the clock and hides the overlay. Restart rewinds the game state and returns the screens to the
 * points view with cleared scores. Going to the main menu destroys GuesstoGame.Instance's object
 * before loading the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MG_PauseScreenHandler : MonoBehaviour
{
    public MG_RoundScreenHandler RoundScreenHandler;
    public MG_PointsScreenHandler PointsScreenHandler;

    public void EnablePauseMenu()
    {
        RoundScreenHandler.clockHandler.timerPaused = true;

        gameObject.SetActive(true);
    }

    public void ResumeGame()
    {
        RoundScreenHandler.clockHandler.timerPaused = false;

        gameObject.SetActive(false);
    }

    public void RestartGame()
    {
        GuesstoGame.Instance.Restart();
        // Restart sets the first team's turn, so both pictures show it, as DisplayFirstTeam sets them.
        RoundScreenHandler.TeamReadyScreen.NewTeamImage.sprite = GuesstoGame.Instance.Statistics.Teams[0].Picture;
        RoundScreenHandler.ActualTeamImage.sprite = GuesstoGame.Instance.Statistics.Teams[0].Picture;

        // The round screen is hidden and the points screen shown, so play resumes at the start of
        // a round.
        RoundScreenHandler.gameObject.SetActive(false);

        RoundScreenHandler.ResetRoundUI();
        RoundScreenHandler.clockHandler.ResetClock();
        RoundScreenHandler.ResetUsedWordsThisRound();

        PointsScreenHandler.gameObject.SetActive(true);

        PointsScreenHandler.gameOver = false;
        PointsScreenHandler.UpdateTeamPoints();
        PointsScreenHandler.UpdateTapText();

        PointsScreenHandler.TeamScaler.ResetTeamPoints();

        // Resume comes last, so the clock runs again and the overlay hides.
        ResumeGame();
    }

    public void GoToMainMenu()
    {
        Destroy(GuesstoGame.Instance.gameObject);

        SceneManager.LoadSceneAsync("01_MainMenu");
    }
}
