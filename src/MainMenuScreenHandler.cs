/*
 * Main menu: each button loads its scene by name, the close dialog is shown or hidden, and Quit
 * ends the application. The sound toggle mirrors the stored mute flag inverted, as on the main
 * game screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// MainMenuScreenHandler
/// </summary>
public class MainMenuScreenHandler : MonoBehaviour {

    public Toggle _playmusicToggle;
    public GameObject ui_close_dialog;

    // other menu buttons
    public void StartMainGame() {
        SceneManager.LoadSceneAsync("02_ModeSelection");
    }

    public void Settings() {
        SceneManager.LoadSceneAsync("10_Settings");
    }

    public void Help() {
        SceneManager.LoadSceneAsync("12_Help");
    }

    public void Quit() {
        Application.Quit();
    }

    public void ShowCloseDialog() {
        ui_close_dialog.SetActive(true);
    }

    public void HideCloseDialog() {
        ui_close_dialog.SetActive(false);
    }

    private void Awake() {
        _playmusicToggle.isOn = !UserSettingsHandler.Instance.SoundMuted;
    }

    public void ToggleMusic(bool playMusic) {
        // Stores the inverse, and AudioController applies it at once.
        UserSettingsHandler.Instance.SoundMuted = !playMusic;
        AudioController.Instance.UpdateAudioSettings();
    }


}
