/*
 * Keeps the splash screen up until startup work is done. The main menu scene loads in the
 * background with activation held back. Once the flags are set, category loading starts, and the
 * scene activates only when that reports ready.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashScreenHandler : MonoBehaviour {

    public bool ready_uss = false;
    public bool ready_localizer = false;
    public bool ready_database = false;
    public bool ready_CategoryHandler = false;
    AsyncOperation LoadMainMenu;
    public CategoryHandler catH;

    void Start() {
        StartCoroutine(InitMainMenuLoading());
    }

    IEnumerator InitMainMenuLoading()
    {
        LoadMainMenu = SceneManager.LoadSceneAsync("01_MainMenu");
        LoadMainMenu.allowSceneActivation = false;

        // While activation is held back, Unity stops progress at 0.9, which marks the scene as
        // loaded but not yet shown.
        while(!ready_uss || !ready_localizer || !ready_database || !LoadMainMenu.progress.Equals(0.9f)) {
            yield return null;
        }

        catH.StartLoading();

        while (!ready_CategoryHandler)
        {
            yield return null;
        }

        LoadMainMenu.allowSceneActivation = true;
    }
}
