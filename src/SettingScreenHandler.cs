/*
 * Backs the settings scene: volume sliders, a reuse-words toggle, a language switch and a reset of
 * used words in the local SQLite word database. Start reads the values from UserSettingsHandler,
 * and the handlers write them back as the controls change. Moving either slider while sound is
 * muted unmutes it and restores the other slider. The toggle shows the inverse of the stored
 * ReuseWords flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Data;
using Mono.Data.Sqlite;
using System.Text;

public class SettingScreenHandler : MonoBehaviour
{
    public Slider ui_music_volume;
    public Slider ui_effect_volume;
    public Toggle ui_ReuseWords;
    public LocalizeText ui_lang_text;

    public GameObject ui_reset_dialog;
    public GameObject ui_attention_reusewords;
    /// <summary>
    /// Stays false while Start fills the sliders, so the volume handlers do not write back those
    /// values, muted or not.
    /// </summary>
    bool UserValuesInitiated;

    // Start is called before the first frame update
    void Start()
    {
        ui_music_volume.value = UserSettingsHandler.Instance.MusicVolume;
        ui_effect_volume.value = UserSettingsHandler.Instance.EffectVolume;

        UserValuesInitiated = true;

        // Toggle on means reuse off; ChangeReUseWords inverts it back.
        ui_ReuseWords.isOn = !UserSettingsHandler.Instance.ReuseWords;

        ui_attention_reusewords.gameObject.SetActive(UserSettingsHandler.Instance.ForcedReuseWords);
    }

    public void UpdateMusicVolume()
    {
        if (UserValuesInitiated)
        {
            // Sound war aus
            if (UserSettingsHandler.Instance.SoundMuted)
            {
                UserSettingsHandler.Instance.SoundMuted = false;
                AudioController.Instance.UpdateAudioSettings();

                ui_effect_volume.value = UserSettingsHandler.Instance.EffectVolume;
            }

            UserSettingsHandler.Instance.MusicVolume = ui_music_volume.value;
            AudioController.Instance.UpdateAudioSettings();
        }
    }

    public void UpdateEffectVolume()
    {
        if (UserValuesInitiated)
        {
            // Sound war aus
            if (UserSettingsHandler.Instance.SoundMuted)
            {
                UserSettingsHandler.Instance.SoundMuted = false;
                AudioController.Instance.UpdateAudioSettings();

                ui_music_volume.value = UserSettingsHandler.Instance.MusicVolume;
            }

            UserSettingsHandler.Instance.EffectVolume = ui_effect_volume.value;
            AudioController.Instance.UpdateAudioSettings();
        }
    }

    public void ChangeLanguageRight()
    {
        // There are only two languages: if the label currently reads Deutsch, switch to English,
        // otherwise to German.
        if (ui_lang_text.GetComponent<Text>().text.Equals("Deutsch"))
        {
            UserSettingsHandler.Instance.Language = "en";
        }
        else
        {
            UserSettingsHandler.Instance.Language = "de";
        }
    }

    public void ChangeLanguageLeft()
    {
        // With two languages, left and right are the same toggle.
        ChangeLanguageRight();
    }

    public void ChangeReUseWords()
    {
        // The stored flag and every category both get the inverse of the toggle.
        UserSettingsHandler.Instance.ReuseWords = !ui_ReuseWords.isOn;
        
        CategoryHandler.Instance.SetOptionReuse_OnAll(!ui_ReuseWords.isOn);
    }

    public void GoToCredits()
    {
        SceneManager.LoadSceneAsync("11_Credits");
    }

    public void ShowResetDialog()
    {
        ui_reset_dialog.SetActive(true);
    }

    public void HideResetDialog()
    {
        ui_reset_dialog.SetActive(false);
    }

    public void ResetWords()
    {
        // Clearing used words also lifts the forced-reuse flag and hides its notice.
        UserSettingsHandler.Instance.ForcedReuseWords = false;
        ui_attention_reusewords.gameObject.SetActive(false);

        // The database sits in the app's persistent data folder, opened with the Mono SQLite
        // URI=file: connection string form.
        string dbPath = "URI=file:" + Application.persistentDataPath + Path.DirectorySeparatorChar + "guessto_words.db";

        IDbConnection dbConnection = new SqliteConnection(dbPath);
        dbConnection.Open();

        StringBuilder cmd_show = new StringBuilder();
        // Marks every word in both the show and draw tables as unused; each update runs as its own
        // command on one open connection.
        cmd_show.Append("UPDATE tbl_words_show SET Used='False';");

        IDbCommand dbCommand_category_usedWord_delete = dbConnection.CreateCommand();
        dbCommand_category_usedWord_delete.CommandText = cmd_show.ToString();
        dbCommand_category_usedWord_delete.ExecuteNonQuery();
        dbCommand_category_usedWord_delete.Dispose();

        dbCommand_category_usedWord_delete = null;

        StringBuilder cmd_draw = new StringBuilder();
        cmd_draw.Append("UPDATE tbl_words_draw SET Used='False';");

        IDbCommand dbCommand_category_usedWord_delete2 = dbConnection.CreateCommand();
        dbCommand_category_usedWord_delete2.CommandText = cmd_draw.ToString();
        dbCommand_category_usedWord_delete2.ExecuteNonQuery();
        dbCommand_category_usedWord_delete2.Dispose();

        dbCommand_category_usedWord_delete2 = null;

        dbConnection.Close();
        dbConnection = null;

        // Categories drop forced reuse to match the cleared tables.
        CategoryHandler.Instance.SetOptionForceReuse_OnAll(false);

        HideResetDialog();
    }

    public void GoBack()
    {
        SceneManager.LoadSceneAsync("01_MainMenu");
    }


}
