/*
 * Handles the points screen shown between rounds: a tap starts the next round or, once the game is
 * over, shows the winner screen. It refreshes team rows through TeamScaler. Each time it is
 * enabled, it sets the tap prompt's text key from gameOver.
 */
using UnityEngine;
using UnityEngine.UI;

public class MG_PointsScreenHandler : MonoBehaviour
{
    public MG_RoundScreenHandler RoundScreenHandler;
    public GameObject NewRoundInterface;

    public MG_MainGameTeamScaler TeamScaler;

    public MG_WinnerTeamScreenHandler WinnerTeamScreenHandler;

    public LocalizeText tapText;

    public bool gameOver;

    public void StartRound()
    {
        // Ignored while the round screen is already active, so repeated taps can't start a round
        // twice.
        if (!RoundScreenHandler.gameObject.activeInHierarchy)
        {
            if (!gameOver)
            {
                gameObject.SetActive(false);
                RoundScreenHandler.gameObject.SetActive(true);

                // Activated first: the lookup below skips inactive objects. The first LocalizeText
                // under NewRoundInterface then gets the current round number.
                NewRoundInterface.SetActive(true);
                NewRoundInterface.GetComponentsInChildren<LocalizeText>()[0].StartWithParams(GuesstoGame.Instance.Statistics.RoundsPlayed);
            }
            else
            {
                WinnerTeamScreenHandler.ShowScreen();
            }
        }
    }

    void Start()
    {
        RoundScreenHandler.UpdateRoundCount();
    }

    public void UpdateTeamPoints()
    {
        TeamScaler.UpdateTeamPrefabs();
    }

    private void OnEnable()
    {
        UpdateTapText();
    }

    public void UpdateTapText()
    {
        if (gameOver)
        {
            tapText.textKey = "UI_MAINGAME_PointsInterfaceWinner";
        }
        else
        {
            tapText.textKey = "UI_MAINGAME_PointsInterface";
        }

        // The key is set before localizing, so the prompt matches gameOver.
        tapText.StartLocalizingText();
    }
}
