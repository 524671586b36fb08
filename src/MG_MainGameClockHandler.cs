/*
 * Counts a round down from RoundTime minutes in one-second steps inside a coroutine and updates an
 * MM:SS label. It plays a tick under ten seconds, and at zero it plays a final sound, shows the
 * over screen and stops. While timerPaused is set, the loop still waits each second but does not
 * count.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MG_MainGameClockHandler
/// </summary>
public class MG_MainGameClockHandler : MonoBehaviour {

    private int remainingTime;
    public int RemainingTime {
        get {
            return remainingTime;
        }
        set {
            remainingTime = value;
        }
    }

    public bool timerPaused = false;
    public bool clockStopped = false;

    public Text clockText;
    public GameObject overScreen;

    public void Start() {
        ResetClock();
        UpdateClockText();
    }

    // method to coroutine.
    public void StartClock() {
        clockStopped = false;
        StartCoroutine(StartClockTick());
    }

    // coroutine
    private IEnumerator StartClockTick() {

        // Each StartClock restarts from the full round time.
        ResetClock();

        while (!clockStopped) { //Stops when clockStopped = true

            if (!timerPaused) {

                RemainingTime -= 1;

                UpdateClockText();

                // The tick plays with 9 down to 1 seconds left.
                if (RemainingTime < 10 && RemainingTime > 0) {
                    AudioController.Instance.PlayEffect(Resources.Load<AudioClip>("Audio/Effects/Timer tick"));
                }

                if (RemainingTime <= 0) {
                    AudioController.Instance.PlayEffect(Resources.Load<AudioClip>("Audio/Effects/Timer over"));

                    RemainingTime = 0;
                    UpdateClockText();
                    overScreen.SetActive(true);
                    clockStopped = true;
                    break;
                }
            }
            // When clockStopped is set elsewhere, the loop sees it after the current one-second
            // wait.
            yield return new WaitForSeconds(1);
        }
    }

    private void UpdateClockText() {
        var sb = new StringBuilder();
        // Integer division gives whole minutes: 125 seconds shows as 02:05.
        sb.Append(string.Format("{0:00}", Mathf.RoundToInt(RemainingTime / 60)));
        sb.Append(":");
        sb.Append(string.Format("{0:00}", RemainingTime % 60));
        clockText.text = sb.ToString();
    }
    
    public void ResetClock() {
        RemainingTime = GuesstoGame.Instance.Settings.RoundTime * 60;
    }
}
