/*
 * Keeps the working set of categories picked in the category editor. Per-label handlers call
 * AddCategory and RemoveCategory as they toggle, and these also switch the submit button on and
 * off. SubmitCategories compares the working set with the set the options screen shows, passes a
 * copy back only if they differ, and closes the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameOptionsCategoryScreenHandler
/// </summary>
public class GameOptionsCategoryScreenHandler : MonoBehaviour {

    /// <summary>
    /// Source of the currently shown set, which SubmitCategories compares against and replaces
    /// through SetEditedCategorySet.
    /// </summary>
    public GameOptionsScreenHandler OptionsScreenHandler;
    public Button Button_Submit;

    private List<Category> editedCategory = new List<Category>();
    public List<GameOptionsCategoryUIHandler> UI_Category_List = new List<GameOptionsCategoryUIHandler>();

    public List<Category> EditedCategory {
        get {
            return editedCategory;
        }

        set {
            editedCategory = value;
        }
    }

    private void Start() {
        // Starts the editor with an empty working set and every label dimmed.
        UnselectAllCategories();
    }

    public void AddCategory(string categoryDBKey) {
        Category myCat = CategoryHandler.Instance.GetCategoryFromString(GuesstoGame.Instance.Settings.Mode.Equals(GuesstoGameSettings.GameMode.Draw), categoryDBKey);
        // The check keeps each category in the set once, so the counts compared in
        // SubmitCategories are counts of distinct categories.
        if (!editedCategory.Contains(myCat)) {
            editedCategory.Add(myCat);
        }
        Button_Submit.interactable = true;
    }

    public void RemoveCategory(string categoryDBKey) {
        Category myCat = CategoryHandler.Instance.GetCategoryFromString(GuesstoGame.Instance.Settings.Mode.Equals(GuesstoGameSettings.GameMode.Draw), categoryDBKey);
        editedCategory.Remove(myCat);
        if (editedCategory.Count.Equals(0)) {
            Button_Submit.interactable = false;
        }
    }

    public void SelectAllCategories() {
        EditedCategory.Clear();

        // Each label is first set to the opposite state, so SelectLabel flips it to selected and
        // adds its category through AddCategory.
        for (int i = 0; i < UI_Category_List.Count; i++) {
            UI_Category_List[i].isSelected = false;
            UI_Category_List[i].SelectLabel();
        }
    }

    public void UnselectAllCategories() {
        EditedCategory.Clear();

        // Same trick in reverse: SelectLabel flips each label to unselected and calls
        // RemoveCategory, which disables submit once the set is empty.
        for (int i = 0; i < UI_Category_List.Count; i++) {
            UI_Category_List[i].isSelected = true;
            UI_Category_List[i].SelectLabel();
        }
    }

    public void SubmitCategories() {
        // find if category list has changed
        // A different count is a change too, so a selection that only drops categories is
        // submitted as well.
        bool hasChanged = EditedCategory.Count != OptionsScreenHandler.actualCat.Categories.Count;
        for (int i = 0; i < EditedCategory.Count && !hasChanged; i++) {
            if (!OptionsScreenHandler.actualCat.Categories.Contains(EditedCategory[i])) {
                hasChanged = true;
                break;
            }
        }

        if (hasChanged) {
            // A copy, so later edits change the set only when they are submitted.
            OptionsScreenHandler.SetEditedCategorySet(new List<Category>(EditedCategory));
        }

        // The editor panel is the parent object, and it closes whether or not anything changed.
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
