/*
 * Keeps one persistent music player across scene loads and cross-fades between three preloaded
 * clips, chosen by the name of the newly active scene. Start loads the clips and subscribes
 * SetAudioSettings to scene changes. That handler only picks nextClip and raises decreaseVolume.
 * FixedUpdate then fades the music out, swaps in nextClip and fades back up to the user's music
 * volume. Effects play on a separate source, muted and leveled from UserSettingsHandler too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioController : MonoBehaviour {
    //Instance
    private static AudioController instance = null;
    public static AudioController Instance
    {
        get
        {
            return instance;
        }
    }

    public AudioSource musicAudioSource;
    public AudioSource effectAudioSource;

    private AudioClip nextClip;
    private bool decreaseVolume;
    private bool increaseVolume;
    private bool reloadMainMusic;

    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

    private bool initPlay = true;

    public int SmoothVolumeSpeed = 100;

    /// <summary>
    /// A second copy destroys its own GameObject and returns before it can register, so the first
    /// instance stays the one used.
    /// </summary>
    private void Awake()
    {
        //Make sure that there is no other object of this type (singleton)
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        // Marks the whole root hierarchy persistent, not just this object, so it outlives scene
        // loads.
        DontDestroyOnLoad(this.transform.root.gameObject);
    }
    
    private void Start()
    {
        audioClips.Add("Intro", Resources.Load<AudioClip>("Audio/Intro_compressed_lv"));
        audioClips.Add("Ingame", Resources.Load<AudioClip>("Audio/Maingame Theme"));
        audioClips.Add("Outro", Resources.Load<AudioClip>("Audio/Credits Theme_v2"));

        SceneManager.activeSceneChanged += SetAudioSettings;
        musicAudioSource.loop = true;
    }

    private void SetAudioSettings(Scene _oldScene, Scene _newScene)
    {
        // Returning to the menu or settings fades only when reloadMainMusic was set by leaving for
        // the game or credits; moving between menu and settings keeps the intro running, and the
        // very first such scene starts it directly.
        if (_newScene.name.Equals("01_MainMenu") || _newScene.name.Equals("10_Settings"))
        {
            audioClips.TryGetValue("Intro", out nextClip);
            if (initPlay)
            {
                UpdateAudioSettings();
                musicAudioSource.clip = nextClip;
                musicAudioSource.Play();
                initPlay = false;
            }
            else if (reloadMainMusic)
            {
                decreaseVolume = true;
                reloadMainMusic = false;
            }
        }
        else if (_newScene.name.Equals("04_MainGame"))
        {
            audioClips.TryGetValue("Ingame", out nextClip);
            decreaseVolume = true;
            reloadMainMusic = true;
        }
        else if (_newScene.name.Equals("11_Credits"))
        {
            audioClips.TryGetValue("Outro", out nextClip);
            decreaseVolume = true;
            reloadMainMusic = true;
        }
    }

    private void FixedUpdate()
    {
        if (decreaseVolume)
        {
            // Each fixed step removes volume/SmoothVolumeSpeed, an exponential decay: at speed
            // 100, going from 1.0 to below 0.05 takes about 298 steps (0.99^n < 0.05).
            if (musicAudioSource.volume > 0.05)
            {
                musicAudioSource.volume -= musicAudioSource.volume / SmoothVolumeSpeed;
            }
            else
            {
                musicAudioSource.clip = nextClip;
                musicAudioSource.Play();
                decreaseVolume = false;
                increaseVolume = true;
            }
        }
        else if (increaseVolume)
        {
            // The rise is a share of the current volume with a doubled divisor; at speed 100
            // starting from 0.05, the first step adds 0.00025.
            if (musicAudioSource.volume < UserSettingsHandler.Instance.MusicVolume)
            {
                musicAudioSource.volume += musicAudioSource.volume / (SmoothVolumeSpeed*2);
            }
            else
            {
                // Once the volume reaches the stored music volume, the fade ends and nextClip is
                // cleared.
                increaseVolume = false;
                nextClip = null;
            }
        }
    }

    /// <summary>
    /// Also runs before the first intro starts, setting the music volume to the user's level, the
    /// value the fade-in later aims for.
    /// </summary>
    public void UpdateAudioSettings()
    {
        musicAudioSource.mute = UserSettingsHandler.Instance.SoundMuted;
        effectAudioSource.mute = UserSettingsHandler.Instance.SoundMuted;

        musicAudioSource.volume = UserSettingsHandler.Instance.MusicVolume;
        effectAudioSource.volume = UserSettingsHandler.Instance.EffectVolume;
    }

    public void StopPlayingMusic()
    {
        musicAudioSource.Stop();
    }

    public void StartPlayingMusic()
    {
        musicAudioSource.Play();
    }

    /// <summary>
    /// PlayOneShot lets effects overlap on the effect source instead of replacing its clip.
    /// </summary>
    public void PlayEffect(AudioClip _effect)
    {
        effectAudioSource.PlayOneShot(_effect);
    }
}
