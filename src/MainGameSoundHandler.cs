/*
 * Keeps a sound toggle in step with the stored mute setting: on means sound plays, and changes go
 * straight to the audio controller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MainGameSoundHandler
/// </summary>
public class MainGameSoundHandler : MonoBehaviour {

    public Toggle _playmusicToggle;

    void Awake() {     
        _playmusicToggle.isOn = !UserSettingsHandler.Instance.SoundMuted;  
    }
    
    public void ToggleMusic(bool playMusic) {
        UserSettingsHandler.Instance.SoundMuted = !playMusic;
        AudioController.Instance.UpdateAudioSettings();
    }

}
