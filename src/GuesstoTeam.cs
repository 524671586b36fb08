/*
 * Holds one team's score, its normal and winning pictures, and counters for correct and wrong
 * words plus an average word time.
 */
using UnityEngine;

public class GuesstoTeam
{
    private int points;
    private Sprite picture;
    private Sprite winningPicture;

    private float averageWordTime;
    private int wrongWordCount;
    private int correctWordCount;

    //Constructor
    public GuesstoTeam(Sprite _Picture, Sprite _WinningPicture)
    {
        // The score and every counter start at zero; only the two pictures come from the caller.
        CorrectWordCount = 0;
        WrongWordCount = 0;
        AverageWordTime = 0;
        Points = 0;
        Picture = _Picture;
        WinningPicture = _WinningPicture;
    }

    //Properties
    public int Points
    {
        get
        {
            return points;
        }
        // Any value is accepted here; the floor of zero is applied by GuesstoGameStats.AddPoints.
        set
        {
            points = value;
        }
    }

    public Sprite Picture
    {
        get
        {
            return picture;
        }
        set
        {
            picture = value;
        }
    }

    public Sprite WinningPicture
    {
        get
        {
            return winningPicture;
        }
        set
        {
            winningPicture = value;
        }
    }

    public float AverageWordTime
    {
        get
        {
            return averageWordTime;
        }
        set
        {
            // Stored as given; this class does not derive it from the word counters.
            averageWordTime = value;
        }
    }

    public int WrongWordCount
    {
        get
        {
            return wrongWordCount;
        }
        set
        {
            wrongWordCount = value;
        }
    }

    public int CorrectWordCount
    {
        get
        {
            return correctWordCount;
        }
        set
        {
            correctWordCount = value;
        }
    }
}
