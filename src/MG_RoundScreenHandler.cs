/*
 * Runs one team's turn: StartMove starts the clock and shows a word, and CheckingWord handles the
 * answer's sound, animation and statistics. WordCorrect and WordWrong adjust the turn's points and
 * draw the next word. EndMove banks the points and either hands over to the next team or, after
 * the last team, shows an ad. DisplayFirstTeam then closes the round.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MG_RoundScreenHandler : MonoBehaviour
{
    public MG_TeamReadyScreenHandler TeamReadyScreen;
    public MG_PointsScreenHandler Menu_Points;
    public Text NewWordText;
    public Text roundCountText;
    public LocalizeText nextRoundText;
    public Image ActualTeamImage;

    public GameObject OverScreen;
    public GameObject LoadingPanel;

    public ButtonAudioHandler btnAudioHandler;

    public MG_MainGameClockHandler clockHandler;

    /// <summary>
    /// Points scored in the current turn; never below zero, because WordWrong subtracts only when
    /// this is positive.
    /// </summary>
    int teamRoundPoints;

    public MG_MainGamePointScaler PointScaler;

    List<string> UsedWordsThisRound = new List<string>();

    // Start is called before the first frame update
    void Start()
    {
        UpdateRoundCount();
        TeamReadyScreen.NewTeamImage.sprite = GuesstoGame.Instance.Statistics.Teams[0].Picture;
        ActualTeamImage.sprite = GuesstoGame.Instance.Statistics.Teams[0].Picture;
    }

    private void GenerateWordUI()
    {
        string word = GuesstoGame.Instance.WordGenerator.GenerateWord_v2();
        UsedWordsThisRound.Add(word);
        NewWordText.text = word;
    }

    public void CheckingWord(bool correct)
    {
        // Answers are ignored unless the sign animation is idle, so taps during a spin or
        // deduction animation don't count twice.
        if(!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("sign_idle"))
        {
            return;
        }

        if (correct)
        {
            btnAudioHandler.PlayRightSound();

            GetComponent<Animator>().SetTrigger("spin_correct");

            GuesstoGame.Instance.Statistics.Teams[GuesstoGame.Instance.CurrentTeamIndex].CorrectWordCount++;

            // The average is total game time used divided by correct words: earlier full rounds
            // plus the time used this round. E.g. RoundTime 1, round 2, 20 remaining, 4 correct:
            // (60 - 20 + 60) / 4 = 25.
            GuesstoGame.Instance.Statistics.Teams[GuesstoGame.Instance.CurrentTeamIndex].AverageWordTime = 
                (GuesstoGame.Instance.Settings.RoundTime * 60 - clockHandler.RemainingTime + ((GuesstoGame.Instance.Statistics.RoundsPlayed - 1) * GuesstoGame.Instance.Settings.RoundTime * 60)) 
                / GuesstoGame.Instance.Statistics.Teams[GuesstoGame.Instance.CurrentTeamIndex].CorrectWordCount; 
        }
        else
        {
            // A wrong answer with no turn points left costs 10 from the clock instead, since there
            // is no point to take away.
            if(teamRoundPoints.Equals(0))
            {
                GetComponent<Animator>().SetTrigger("time_deduction");
                clockHandler.RemainingTime -= 10;
            }

            btnAudioHandler.PlayWrongSound();

            GetComponent<Animator>().SetTrigger("spin_wrong");

            GuesstoGame.Instance.Statistics.Teams[GuesstoGame.Instance.CurrentTeamIndex].WrongWordCount++;
        }
    }

    public void WordCorrect()
    {
        // Incremented before AddPoint, so the scaler gets the new total, e.g. 3 for the third
        // point.
        teamRoundPoints++;

        PointScaler.AddPoint(teamRoundPoints);

        // The word is read from the label, so it must be marked before GenerateWordUI replaces it.
        GuesstoGame.Instance.WordGenerator.MarkWordAsUsed(NewWordText.text);

        GenerateWordUI();
    }

    public void WordWrong()
    {
        if(teamRoundPoints > 0)
        {
            // SubtractPoint gets the count before the decrement, which is the point being removed.
            PointScaler.SubtractPoint(teamRoundPoints);
            teamRoundPoints--;
        }

        GenerateWordUI();
    }

    public void StartMove()
    {
        clockHandler.StartClock();

        GenerateWordUI();
    }

    public void ShowVideoAd()
    {
        var options = new ShowOptions { resultCallback = FuelRewardCallBack };

        if (Advertisement.IsReady())
        {
            Advertisement.Show(options);
        }
        else
        {
            Menu_Points.gameObject.SetActive(true);
            DisplayFirstTeam();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finished, Skipped and Failed all end the round the same way, and only Finished counts a
    /// watched video. Any other result does nothing and leaves the loading panel up.
    /// </summary>
    private void FuelRewardCallBack(ShowResult showResult)
    {
        switch (showResult)
        {
            case ShowResult.Finished:
                UserSettingsHandler.Instance.VideosWatched++;
                Menu_Points.gameObject.SetActive(true);
                DisplayFirstTeam();
                gameObject.SetActive(false);
                break;
            case ShowResult.Skipped:
            case ShowResult.Failed:
                Menu_Points.gameObject.SetActive(true);
                DisplayFirstTeam();
                gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void EndMove()
    {
        GuesstoGame.Instance.Statistics.AddPoints(teamRoundPoints);

        clockHandler.clockStopped = true;

        // After the last team of the round, the loading panel stays up while the ad runs;
        // otherwise the next team's picture and ready screen appear.
        if(GuesstoGame.Instance.CurrentTeamIndex >= GuesstoGame.Instance.Statistics.Teams.Count - 1)
        {
            LoadingPanel.SetActive(true);
            ShowVideoAd();
        }
        else
        {
            OverScreen.SetActive(false);
            GuesstoGame.Instance.CurrentTeamIndex++;
            ActualTeamImage.sprite = GuesstoGame.Instance.Statistics.Teams[GuesstoGame.Instance.CurrentTeamIndex].Picture;
            TeamReadyScreen.NewTeamImage.sprite = GuesstoGame.Instance.Statistics.Teams[GuesstoGame.Instance.CurrentTeamIndex].Picture;
            TeamReadyScreen.gameObject.SetActive(true);
        }

        // Runs in both branches, so the next turn starts with a fresh clock, an empty word and
        // zero points.
        ResetRoundUI();
    }

    public void DisplayFirstTeam()
    {
        OverScreen.SetActive(false);
        LoadingPanel.SetActive(false);

        // On the final round the counter stops rising and the game is flagged over; otherwise the
        // next round begins. E.g. with Rounds 3 it rises after rounds 1 and 2, and gameOver is set
        // after round 3.
        if (GuesstoGame.Instance.Statistics.RoundsPlayed.Equals(GuesstoGame.Instance.Settings.Rounds))
        {
            Menu_Points.gameOver = true;
            // The points screen was shown before the game ended, so its tap text follows here.
            Menu_Points.UpdateTapText();
        }
        else
        {
            GuesstoGame.Instance.Statistics.RoundsPlayed++;
        }

        // Update Team Points
        Menu_Points.UpdateTeamPoints();

        GuesstoGame.Instance.CurrentTeamIndex = 0;
        TeamReadyScreen.NewTeamImage.sprite = GuesstoGame.Instance.Statistics.Teams[0].Picture;
        ActualTeamImage.sprite = GuesstoGame.Instance.Statistics.Teams[0].Picture;

        // Update Round Count
        UpdateRoundCount();
    }

    public void UpdateRoundCount()
    {
        roundCountText.GetComponent<LocalizeText>().textKey = "UI_MAINGAME_RoundCounter";
        roundCountText.GetComponent<LocalizeText>().StartWithParams(GuesstoGame.Instance.Statistics.RoundsPlayed, GuesstoGame.Instance.Settings.Rounds);

        nextRoundText.textKey = "UI_MAINGAME_RoundStartMenu";
        nextRoundText.StartWithParams(GuesstoGame.Instance.Statistics.RoundsPlayed);
    }

    public void ResetRoundUI()
    {
        clockHandler.ResetClock();
        clockHandler.Start();

        NewWordText.text = string.Empty;

        teamRoundPoints = 0;
        PointScaler.ResetPoints();

        UpdateRoundCount();
    }

    public void ResetUsedWordsThisRound()
    {
        UsedWordsThisRound.Clear();
    }
}
