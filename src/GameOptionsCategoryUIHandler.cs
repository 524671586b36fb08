/*
 * One category label in the editor: it toggles its own selected flag, reports the change to the
 * category screen handler by its key, and shows the state by text opacity.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameOptionsCategoryUIHandler
/// </summary>
public class GameOptionsCategoryUIHandler : MonoBehaviour {

    public bool isSelected;

    public string dbKey = string.Empty;

    public Text UI_Text;
    public GameOptionsCategoryScreenHandler CategoryScreenHandler;
    public GameOptionsScreenHandler OptionsScreenHandler;

    void OnEnable() {
        // Each time the label is shown, it starts selected only if the options screen's current
        // set already holds its category.
        isSelected = OptionsScreenHandler.actualCat.Categories.Contains(CategoryHandler.Instance.GetCategoryFromString(GuesstoGame.Instance.Settings.Mode.Equals(GuesstoGameSettings.GameMode.Draw), dbKey));
        UpdateState(isSelected);
    }

    public void SelectLabel() {
        if (isSelected) {
            isSelected = false;
            CategoryScreenHandler.RemoveCategory(dbKey);
            UpdateState(false);
        }
        else {
            isSelected = true;
            CategoryScreenHandler.AddCategory(dbKey);
            UpdateState(true);
        }
    }

    private void UpdateState(bool selected) {
        if (selected) {
            UI_Text.color = new Color32(255, 255, 255, 255);
        }
        else {
            // Alpha 80 of 255 dims an unselected label.
            UI_Text.color = new Color32(255, 255, 255, 80);
        }
    }

    private void Reset() {
        // Unity calls Reset when the component is added or reset in the editor, which fills
        // UI_Text from the same object.
        UI_Text = gameObject.GetComponent<Text>();
    }
}
