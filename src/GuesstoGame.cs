/*
 * Holds the single persistent game session: statistics, settings, a word generator built on those
 * same settings, and the index of the team whose turn it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuesstoGame : MonoBehaviour
{
    //Instance
    private static GuesstoGame instance = null;
    public static GuesstoGame Instance
    {
        get
        {
            return instance;
        }
    }

    public GuesstoGameStats Statistics;
    public GuesstoGameSettings Settings;
    public GuesstoWordGenerator WordGenerator;
    public int CurrentTeamIndex;

    public GuesstoGame()
    {
        Statistics = new GuesstoGameStats();
        Settings = new GuesstoGameSettings();
        // The generator receives this same Settings object, so later changes to Mode reach its
        // queries.
        WordGenerator = new GuesstoWordGenerator(Settings);
    }

    //Awake
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(this.transform.root.gameObject);
    }

    //Restart Game
    public void Restart()
    {
        // Resets only the turn and the scores; teams, settings and the generator's used words stay
        // as they are.
        CurrentTeamIndex = 0;
        Statistics.Restart();
    }
}
