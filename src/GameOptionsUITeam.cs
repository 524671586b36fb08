/*
 * Adds or removes one team in the shared statistics as its toggle changes, then has the options
 * screen re-check readiness.
 */
using UnityEngine;

/// <summary>
/// GameOptionsUITeam
/// </summary>
public class GameOptionsUITeam : MonoBehaviour {

    public Sprite TeamImage;
    public Sprite WinningImage;
    public GameOptionsScreenHandler OptionsScreenHandler;

    private GuesstoTeam thisTeam;

    public void ToggleTeam(bool isOn) {
        // Turning the toggle on removes the team and turning it off adds a fresh one, kept in
        // thisTeam so a later removal finds it.
        if (isOn) {
            GuesstoGame.Instance.Statistics.Teams.Remove(thisTeam);
        }
        else {
            thisTeam = new GuesstoTeam(TeamImage, WinningImage);
            GuesstoGame.Instance.Statistics.Teams.Add(thisTeam);
        }
        OptionsScreenHandler.CheckReadyState();
    }
}
