/*
 * Shows the watched-video count; Start is public so callers can refresh the label.
 */
using UnityEngine.UI;
using UnityEngine;

public class GameOptionsVideoCounter : MonoBehaviour {

    public Text Label_VideoCounter;


    // Use this for initialization
    public void Start() {
        Label_VideoCounter.text = UserSettingsHandler.Instance.VideosWatched.ToString();
    }
}
