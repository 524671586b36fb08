/*
 * Plays the confirmation, correct and wrong feedback sounds by loading the clip from Resources on
 * every call, assigning it to the shared AudioController's effect source and playing it, which
 * replaces whatever that source was playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonAudioHandler : MonoBehaviour {
    

    public void PlayConfirmationSound()
    {
        AudioController.Instance.effectAudioSource.clip = Resources.Load<AudioClip>("Audio/Effects/Confirmation");
        AudioController.Instance.effectAudioSource.Play();
    }

    public void PlayRightSound()
    {
        AudioController.Instance.effectAudioSource.clip = Resources.Load<AudioClip>("Audio/Effects/Correct");
        AudioController.Instance.effectAudioSource.Play();
    }

    public void PlayWrongSound()
    {
        AudioController.Instance.effectAudioSource.clip = Resources.Load<AudioClip>("Audio/Effects/Wrong_2");
        AudioController.Instance.effectAudioSource.Play();
    }
}
