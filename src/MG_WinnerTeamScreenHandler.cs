/*
 * Picks and shows the winning team after the last round, stops the music and plays win effects.
 * From here the player either restarts or leaves for the main menu. Restart turns the music back
 * on, then reuses the pause handler's reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MG_WinnerTeamScreenHandler : MonoBehaviour
{
    public Image WinnerTeamImage;
    public Image CelebTeamImage;

    public MG_PauseScreenHandler PauseScreenHandler;

    public void ShowScreen()
    {
        // Teams are ranked by more points, then fewer wrong words, then lower average word time;
        // on a full tie the later team in the list wins.
        GuesstoTeam bestTeam = GuesstoGame.Instance.Statistics.Teams[0];

        for(int i = 1; i < GuesstoGame.Instance.Statistics.Teams.Count; ++i)
        {
            if(bestTeam.Points < GuesstoGame.Instance.Statistics.Teams[i].Points)
            {
                bestTeam = GuesstoGame.Instance.Statistics.Teams[i];
            }
            else if(bestTeam.Points == GuesstoGame.Instance.Statistics.Teams[i].Points)
            {
                if(bestTeam.WrongWordCount > GuesstoGame.Instance.Statistics.Teams[i].WrongWordCount)
                {
                    bestTeam = GuesstoGame.Instance.Statistics.Teams[i];
                }
                else if(bestTeam.WrongWordCount == GuesstoGame.Instance.Statistics.Teams[i].WrongWordCount)
                {
                    // E.g. both teams on 5 points with 1 wrong word each, averages 12 and 9: the
                    // team with 9 wins.
                    if(bestTeam.AverageWordTime > GuesstoGame.Instance.Statistics.Teams[i].AverageWordTime)
                    {
                        bestTeam = GuesstoGame.Instance.Statistics.Teams[i];
                    }
                    else if(bestTeam.AverageWordTime.Equals(GuesstoGame.Instance.Statistics.Teams[i].AverageWordTime))
                    {
                        bestTeam = GuesstoGame.Instance.Statistics.Teams[i];
                    }
                }
            }
        }

        WinnerTeamImage.sprite = bestTeam.Picture;
        CelebTeamImage.sprite = bestTeam.WinningPicture;

        gameObject.SetActive(true);
        
        AudioController.Instance.StopPlayingMusic();
        // Both clips play on the same effect source and overlap.
        AudioController.Instance.effectAudioSource.PlayOneShot(Resources.Load<AudioClip>("Audio/Effects/Win"));
        AudioController.Instance.effectAudioSource.PlayOneShot(Resources.Load<AudioClip>("Audio/Effects/Applause"));
    }

    public void GoToMainMenu()
    {        
        Destroy(GuesstoGame.Instance.gameObject);

        SceneManager.LoadSceneAsync("01_MainMenu");
    }

    public void RestartGame()
    {
        AudioController.Instance.StartPlayingMusic();

        PauseScreenHandler.RestartGame();

        gameObject.SetActive(false);
    }
}
