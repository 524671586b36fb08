/*
 * Lets the player pick draw or mime mode, stored in the shared GuesstoGame settings, then go on to
 * the options screen or back to the menu. Start creates the shared game object when none exists
 * and highlights whichever mode is already set. On a freshly created object, the options button
 * stays disabled until SetModeDraw or SetModeShow runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ModeSelectionScreenHandler
/// </summary>
public class ModeSelectionScreenHandler : MonoBehaviour {

    public Button Button_GotoOptions;
    public Toggle Toggle_Draw;
    public Text Text_Draw;
    public Toggle Toggle_Show;
    public Text Text_Show;
    public Text Text_GotoOptions;

    void Start() {
        if (GuesstoGame.Instance == null) {
            // Code below reads GuesstoGame.Instance right away, so it relies on AddComponent
            // leaving Instance set.
            var guesstomaster = new GameObject();
            guesstomaster.name = "GuesstoGameObject";
            guesstomaster.AddComponent<GuesstoGame>();

            //deactivate the buttons to go to settings (if user go back from there the game should not be started)
            Button_GotoOptions.interactable = false;
        }
        else {
            Button_GotoOptions.interactable = true;
        }

        // Grey (204/255) by default; it turns white below when a mode is already set.
        Text_GotoOptions.color = new Color(204f / 255f, 204f / 255f, 204f / 255f);

        if (GuesstoGame.Instance.Settings.Mode.Equals(GuesstoGameSettings.GameMode.Draw)) {
            Toggle_Draw.isOn = true;
            Text_Draw.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
            Text_Show.color = new Color(204f / 255f, 204f / 255f, 204f / 255f);
            Text_GotoOptions.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);

        }
        else if (GuesstoGame.Instance.Settings.Mode.Equals(GuesstoGameSettings.GameMode.Mime)) {
            Toggle_Show.isOn = true;
            Text_Show.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
            Text_Draw.color = new Color(204f / 255f, 204f / 255f, 204f / 255f);
            Text_GotoOptions.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
        }
    }

    public void GotoOptions() {
        SceneManager.LoadSceneAsync("03_GameOptions");
    }

    public void GoBack() {
        // Destroying the shared object discards its settings, and because a destroyed Unity object
        // compares equal to null, the next Start builds a new one.
        Destroy(GuesstoGame.Instance.gameObject);
        SceneManager.LoadSceneAsync("01_MainMenu");
    }

    public void SetModeDraw() {
        GuesstoGame.Instance.Settings.Mode = GuesstoGameSettings.GameMode.Draw;
        // Choosing a mode enables the options button and highlights the chosen label, greying the
        // other.
        Button_GotoOptions.interactable = true;
        Text_Draw.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
        Text_Show.color = new Color(204f / 255f, 204f / 255f, 204f / 255f);
        Text_GotoOptions.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
    }

    public void SetModeShow() {
        GuesstoGame.Instance.Settings.Mode = GuesstoGameSettings.GameMode.Mime;
        Button_GotoOptions.interactable = true;
        Text_Show.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
        Text_Draw.color = new Color(204f / 255f, 204f / 255f, 204f / 255f);
        Text_GotoOptions.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
    }

}
