/*
 * Stores the chosen game mode, round count, round time and selected categories for one game; a new
 * instance starts with mode Unset, 8 rounds, round time 2 and an empty category list.
 */
using System.Collections.Generic;

public class GuesstoGameSettings
{
    //Game modes
    public enum GameMode
    {
        Draw,
        Mime,
        Unset
    };

    private GameMode mode;
    private int rounds;
    private int roundTime;
    /// <summary>
    /// Categories hands out this list itself, so callers add to it directly; the word generator
    /// reads the game's list once per generated word.
    /// </summary>
    private List<Category> category = new List<Category>();

    public GuesstoGameSettings()
    {
        Mode = GameMode.Unset;
        Rounds = 8;
        RoundTime = 2;
    }

    public GameMode Mode
    {
        get
        {
            return mode;
        }
        set
        {
            mode = value;
        }
    }

    public int Rounds
    {
        get
        {
            return rounds;
        }
        set
        {
            rounds = value;
        }
    }

    public int RoundTime
    {
        get
        {
            return roundTime;
        }
        set
        {
            roundTime = value;
        }
    }

    public List<Category> Categories
    {
        get
        {
            return category;
        }
        set
        {
            category = value;
        }
    }
}
