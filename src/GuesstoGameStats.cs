/*
 * Tracks team scores and the round counter for the current game. Points always go to the team at
 * GuesstoGame's CurrentTeamIndex, so that index must point into Teams.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuesstoGameStats
{
    public List<GuesstoTeam> Teams;
    private int roundsPlayed;

    System.Random RandomGenerator = new System.Random();

    /// <summary>
    /// The given list reference is kept, so later changes to it show up here.
    /// </summary>
    public GuesstoGameStats(List<GuesstoTeam> _Teams)
    {
        Teams = _Teams;
        roundsPlayed = 1;
    }

    public GuesstoGameStats()
    {
        Teams = new List<GuesstoTeam>();
        roundsPlayed = 1;
    }

    public int RoundsPlayed
    {
        get
        {
            return roundsPlayed;
        }
        set
        {
            roundsPlayed = value;
        }
    }

    //Add Points
    public void AddPoints(int Points)
    {
        // Negative points subtract, but the score is clamped at 0: a team with 2 points given -5
        // ends at 0. An index outside Teams throws, and the exception is only logged.
        try
        {
            Teams[GuesstoGame.Instance.CurrentTeamIndex].Points += Points;
            if (Teams[GuesstoGame.Instance.CurrentTeamIndex].Points < 0)
            {
                Teams[GuesstoGame.Instance.CurrentTeamIndex].Points = 0;
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error/Gamestats:" + e.Message);
        }
    }

    public void ShuffleTeams()
    {
        // Fisher-Yates shuffle: each pass swaps position n with a random k in 0..n, so every order
        // is equally likely; lists of 0 or 1 team stay unchanged.
        int n = Teams.Count;
        while (n > 1)
        {
            n--;
            int k = RandomGenerator.Next(n + 1);
            GuesstoTeam value = Teams[k];
            Teams[k] = Teams[n];
            Teams[n] = value;
        }
    }

    public void Restart()
    {
        // Rounds count from 1, matching both constructors.
        RoundsPlayed = 1;
        for (int i = 0; i < Teams.Count; i++)
        {
            Teams[i].Points = 0;
        }
    }
}
