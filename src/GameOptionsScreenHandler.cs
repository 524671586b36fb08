/*
 * Drives the game options screen. Rounds and round time live in the shared game settings and are
 * mirrored in labels. The category sets for the current mode are browsed by an index that wraps at
 * both ends, and actualCat follows the set at that index. A set stays locked while the user's
 * watched-video count is below its threshold, and a finished rewarded video raises the count and
 * re-checks the lock. CheckReadyState gates the start button, and Submit writes the choices into
 * the settings and loads the main game scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// GameOptionsScreenHandler
/// </summary>
public class GameOptionsScreenHandler : MonoBehaviour {

    public Text UI_Rounds;
    public Text UI_Time;
    public LocalizeText UI_Category;
    public GameObject UI_LoadingScreen;

    public Button StartGame;
    public Text StartText;

    public Button CategoryEditor;
    public Text VideosToUnlock;
    public Text VideosWatchedInDialog;
    public Text VideosToUnlockInDialog;
    public GameObject LockDialog;

    public GameObject CategoryEditorDraw;
    public GameObject CategoryEditorMime;

    public GameObject VideoCouldNotLoadDialog;

    public GameOptionsVideoCounter VideosWatchedCounter;

    /// <summary>
    /// Key into ui_categories of the set on screen; the wrap-around assumes the keys run from 0 to
    /// Count - 1.
    /// </summary>
    private int actualIndex = 0;
    public GameOptionsCategory actualCat;

    /// <summary>
    /// Filled in Start with the sets for the current mode; SetEditedCategorySet replaces the entry
    /// at key Count - 1.
    /// </summary>
    private Dictionary<int, GameOptionsCategory> ui_categories = new Dictionary<int, GameOptionsCategory>();

    // Use this for initialization
    void Start() {
        UI_Rounds.text = GuesstoGame.Instance.Settings.Rounds.ToString();
        UI_Time.text = GuesstoGame.Instance.Settings.RoundTime.ToString() + " Min.";

        if (GuesstoGame.Instance.Settings.Mode.Equals(GuesstoGameSettings.GameMode.Draw)) {
            ui_categories = CategoryHandler.Instance.GetUIDrawCategories();
        }
        else {
            ui_categories = CategoryHandler.Instance.GetUIShowCategories();
        }

        // this is to reset old games results if any
        GuesstoGame.Instance.Statistics.Teams.Clear();

        actualIndex = 0;
        // UpdateCategoryText also runs CheckReadyState, which now finds no teams and disables the
        // start button.
        UpdateCategoryText();
    }

    public void SwitchCategoryRight() {
        // Stepping right from the last key wraps to 0; with four sets the order is 0, 1, 2, 3, 0.
        if (actualIndex.Equals(ui_categories.Count - 1)) {
            actualIndex = 0;
        }
        else {
            actualIndex += 1;
        }
        UpdateCategoryText();
    }

    public void SwitchCategoryLeft() {
        // Stepping left from 0 wraps to the last key, Count - 1.
        if (actualIndex.Equals(0)) {
            actualIndex = ui_categories.Count - 1;
        }
        else {
            actualIndex -= 1;
        }
        UpdateCategoryText();
    }

    // switch the category text and lock state on screen switch
    private void UpdateCategoryText() {
        // actualCat is re-read on every switch, so later reads see the set now on screen.
        ui_categories.TryGetValue(actualIndex, out actualCat);
        UI_Category.textKey = actualCat.Translation_Key;
        UI_Category.StartLocalizingText();

        // The set is locked while fewer videos are watched than it needs; CheckReadyState treats
        // the active badge (the parent of VideosToUnlock) as locked.
        if (UserSettingsHandler.Instance.VideosWatched < actualCat.VideosToUnlock) {
            VideosToUnlock.transform.parent.gameObject.SetActive(true);
            VideosToUnlock.text = actualCat.VideosToUnlock.ToString();
            VideosWatchedInDialog.text = UserSettingsHandler.Instance.VideosWatched.ToString();
            VideosToUnlockInDialog.text = actualCat.VideosToUnlock.ToString();
            UI_Category.gameObject.GetComponent<Text>().color = Color.grey;
        }
        else {
            VideosToUnlock.transform.parent.gameObject.SetActive(false);
            UI_Category.gameObject.GetComponent<Text>().color = Color.white;
            // Only the user-edited set, recognised by its translation key, offers the editor
            // button.
            if (actualCat.Translation_Key.Equals("UI_GAMEOPTIONS_Category_UserEdited")) {
                CategoryEditor.gameObject.SetActive(true);
                CategoryEditor.interactable = true;
            }
            else {
                CategoryEditor.gameObject.SetActive(false);
                CategoryEditor.interactable = false;
            }
        }
        CheckReadyState();
    }

    public void SwitchRoundCountValue(int value) {
        // Rounds wrap within 1..25: 25 + 1 lands on 26 and becomes 1, and 1 - 1 lands on 0 and
        // becomes 25. Only exact hits on 0 or 26 are caught, so steps of 1 are assumed.
        GuesstoGame.Instance.Settings.Rounds += value;
        if (GuesstoGame.Instance.Settings.Rounds.Equals(0)) {
            GuesstoGame.Instance.Settings.Rounds = 25;
        }
        if (GuesstoGame.Instance.Settings.Rounds.Equals(26)) {
            GuesstoGame.Instance.Settings.Rounds = 1;
        }
        UI_Rounds.text = GuesstoGame.Instance.Settings.Rounds.ToString();
    }

    public void SwitchRoundTimeValue(int value) {
        // Round time wraps the same way, within 1..15 minutes.
        GuesstoGame.Instance.Settings.RoundTime += value;
        if (GuesstoGame.Instance.Settings.RoundTime.Equals(0)) {
            GuesstoGame.Instance.Settings.RoundTime = 15;
        }
        if (GuesstoGame.Instance.Settings.RoundTime.Equals(16)) {
            GuesstoGame.Instance.Settings.RoundTime = 1;
        }
        UI_Time.text = GuesstoGame.Instance.Settings.RoundTime.ToString() + " Min.";
    }

    /* category editor screen */
    public void OpenCategoryEditor() {
        if (GuesstoGame.Instance.Settings.Mode.Equals(GuesstoGameSettings.GameMode.Draw))
            CategoryEditorDraw.SetActive(true);
        else
            CategoryEditorMime.SetActive(true);
    }

    public void SetEditedCategorySet(List<Category> editCategorySet) {
        // The user-edited set sits at the last key with no unlock threshold. It keeps the
        // translation key that UpdateCategoryText checks for the editor button.
        ui_categories[ui_categories.Count - 1] = new GameOptionsCategory(editCategorySet, "UI_GAMEOPTIONS_Category_UserEdited", 0);
        // Re-reading actualCat picks up the new list when the edited set is the one on screen.
        ui_categories.TryGetValue(actualIndex, out actualCat);
        CheckReadyState();
    }

    public void GoBack() {
        SceneManager.LoadScene("02_ModeSelection");
    }

    public void ShowLockDialog() {
        LockDialog.SetActive(true);
    }

    public void Submit() {
        // Rounds and time are read back from the labels, and the " Min." suffix is stripped before
        // parsing.
        GuesstoGame.Instance.Settings.Rounds = int.Parse(UI_Rounds.text);
        GuesstoGame.Instance.Settings.RoundTime = int.Parse(UI_Time.text.Replace(" Min.", string.Empty));
        GuesstoGame.Instance.Settings.Categories = actualCat.Categories;

        GuesstoGame.Instance.Statistics.ShuffleTeams();

        UI_LoadingScreen.SetActive(true);
        SceneManager.LoadSceneAsync("04_MainGame");
    }

    public void CheckReadyState() {
        // Starting needs at least one team, an unlocked set (lock badge inactive) and at least one
        // category in the shown set.
        StartGame.interactable = GuesstoGame.Instance.Statistics.Teams.Count >= 1 && !VideosToUnlock.IsActive() && actualCat.Categories.Count > 0;
        if (StartGame.interactable) {
            // White when ready, 204/255 grey otherwise.
            StartText.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
        }
        else {
            StartText.color = new Color(204f / 255f, 204f / 255f, 204f / 255f);
        }
    }

    public void WatchRewardedVideo() {
        var getPlacement = "rewardedVideo";

        if (string.IsNullOrEmpty(getPlacement)) {
            getPlacement = null;
        }
        // FuelRewardCallBack receives the outcome once the ad closes.
        ShowOptions options = new ShowOptions() { resultCallback = FuelRewardCallBack };

        // If no ad is ready for the placement, a dialog is shown instead.
        if (Advertisement.IsReady(getPlacement)) {
            Advertisement.Show(getPlacement, options);
        }
        else {
            VideoCouldNotLoadDialog.SetActive(true);
        }
    }

    void FuelRewardCallBack(ShowResult showResult) {
        switch (showResult) {
            case ShowResult.Finished:
                // Only a finished video counts; skipped and failed ones change nothing.
                UserSettingsHandler.Instance.VideosWatched++;
                // Start is called again by hand to refresh the counter label; the shown set's lock
                // badge and the start button follow the new count.
                VideosWatchedCounter.Start();
                UpdateCategoryText();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
