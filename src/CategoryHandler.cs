/*
 * Builds the word categories for the two game modes, draw and show, and the groupings of them
 * offered as options. It then fills each category's reuse flags from PlayerPrefs and its Priority
 * from the number of matching words in the local SQLite word database. StartLoading does all of
 * this in one pass and ends by setting the splash screen's ready_CategoryHandler flag, so it must
 * run only after the database file is in place. Afterwards the SetOption methods toggle the reuse
 * flags and write each change back to PlayerPrefs, and other code looks categories up by name.
 */
using UnityEngine;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;

public class CategoryHandler : MonoBehaviour
{

    /// <summary>
    /// Set by the first object to reach Awake and null before that, so Instance returns null if
    /// read too early.
    /// </summary>
    private static CategoryHandler instance = null;
    public static CategoryHandler Instance { get { return instance; } }

    public SplashScreenHandler splashscreenHandler;

    /// <summary>
    /// Option groupings for draw mode, keyed from 0 upward; each GameOptionsCategory bundles
    /// categories from categories_draw with a localization key and a number.
    /// </summary>
    private Dictionary<int, GameOptionsCategory> ui_categories_draw = new Dictionary<int, GameOptionsCategory>();
    /// <summary>
    /// Every draw-mode category; the groupings hold these same objects, so a flag changed here is
    /// seen through the groupings too.
    /// </summary>
    private List<Category> categories_draw = new List<Category>();
    /// <summary>
    /// The show-mode counterparts of the two fields above, filled from the mime category objects.
    /// </summary>
    private Dictionary<int, GameOptionsCategory> ui_categories_show = new Dictionary<int, GameOptionsCategory>();
    private List<Category> categories_show = new List<Category>();

    private void Awake()
    {
        // A second copy, for example from reloading a scene that contains this object, destroys
        // its own GameObject and leaves the existing instance in charge.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        // Keeps the whole root hierarchy alive across scene loads, not just this object, so
        // siblings under the same root persist as well.
        DontDestroyOnLoad(transform.root.gameObject);
    }

    /// <summary>
    /// Must run only once: a second call would throw on Dictionary.Add for key 0 and would append
    /// duplicate categories to both lists.
    /// </summary>
    public void StartLoading()
    {
        #region Word lists

        // Each name is also the value matched in the database category columns and part of the
        // PlayerPrefs keys, so renaming one changes which words it counts and which saved flags it
        // reads.
        Category nature = new Category("Nature");
        Category food = new Category("Food");
        Category misc = new Category("Misc");
        Category clothes = new Category("Clothes");
        Category anatomy = new Category("Anatomy");
        Category everyday = new Category("Everyday life");
        Category movies = new Category("Movies");
        Category location = new Category("Location");
        Category plants = new Category("Plants");
        Category technology = new Category("Technology");
        Category sports = new Category("Sports");
        Category animal = new Category("Animal");
        Category building = new Category("Building");
        Category peoples = new Category("Peoples");
        Category weapon = new Category("Weapon");
        Category art = new Category("Art");
        Category jobs = new Category("Jobs");
        Category transportation = new Category("Transportation");
        Category mythical = new Category("Mythical");

        categories_draw.Add(nature);
        categories_draw.Add(food);
        categories_draw.Add(misc);
        categories_draw.Add(clothes);
        categories_draw.Add(anatomy);
        categories_draw.Add(everyday);
        categories_draw.Add(movies);
        categories_draw.Add(location);
        categories_draw.Add(plants);
        categories_draw.Add(technology);
        categories_draw.Add(sports);
        categories_draw.Add(animal);
        categories_draw.Add(building);
        categories_draw.Add(peoples);
        categories_draw.Add(weapon);
        categories_draw.Add(art);
        categories_draw.Add(jobs);
        categories_draw.Add(transportation);
        categories_draw.Add(mythical);
		
		// One Category object can sit in several groups: peoples, for example, appears in groups
		// 0, 4 and 6.
		ui_categories_draw.Add(0, new GameOptionsCategory(new List<Category>() { nature, food, misc, clothes, anatomy, everyday, location, plants, technology, sports, animal, building, peoples, weapon, art, jobs, transportation, mythical }, "UI_GAMEOPTIONS_Category_Standard", 0));
		ui_categories_draw.Add(1, new GameOptionsCategory(new List<Category>() { food }, "UI_GAMEOPTIONS_Category_Food", 2));
		ui_categories_draw.Add(2, new GameOptionsCategory(new List<Category>() { animal }, "UI_GAMEOPTIONS_Category_Animal", 5));
		ui_categories_draw.Add(3, new GameOptionsCategory(new List<Category>() { technology }, "UI_GAMEOPTIONS_Category_Technology", 5));
		ui_categories_draw.Add(4, new GameOptionsCategory(new List<Category>() { everyday, peoples }, "UI_GAMEOPTIONS_Category_Everyday", 8));
		ui_categories_draw.Add(5, new GameOptionsCategory(new List<Category>() { nature }, "UI_GAMEOPTIONS_Category_Nature", 10));
		ui_categories_draw.Add(6, new GameOptionsCategory(new List<Category>() { peoples, jobs, anatomy }, "UI_GAMEOPTIONS_Category_AroundTheHuman", 15));
		ui_categories_draw.Add(7, new GameOptionsCategory(new List<Category>() { movies }, "UI_GAMEOPTIONS_Category_Movies", 18));
        // This grouping starts with an empty category list.
        ui_categories_draw.Add(8, new GameOptionsCategory(new List<Category>(), "UI_GAMEOPTIONS_Category_UserEdited", 25));
        
        #endregion

        #region Imimicking words lists

        // Show-mode categories are separate objects even where a name matches a draw one, such as
        // Food, so their flags and counts are kept apart.
        Category mime_activities = new Category("Activities");
        Category mime_jobs = new Category("Jobs");
        Category mime_movies = new Category("Movies");
        Category mime_anatomy = new Category("Anatomy");
        Category mime_animals = new Category("Animals");
        Category mime_clothes = new Category("Clothes");
        Category mime_everday_life = new Category("Everyday life");
        Category mime_feelings = new Category("Feelings");
        Category mime_food = new Category("Food");
        Category mime_location = new Category("Location");
        Category mime_misc = new Category("Misc");
        Category mime_peoples = new Category("Peoples");
        Category mime_sports = new Category("Sports");
        Category mime_technology = new Category("Technology");
        Category mime_toys = new Category("Toys");
        Category mime_weapons = new Category("Weapons");
        Category mime_transportation = new Category("Transportation");
        Category mime_game = new Category("Games");
        Category mime_art = new Category("Art");
        Category mime_nature = new Category("Nature");

        categories_show.Add(mime_activities);
        categories_show.Add(mime_jobs);
        categories_show.Add(mime_movies);
        categories_show.Add(mime_anatomy);
        categories_show.Add(mime_animals);
        categories_show.Add(mime_clothes);
        categories_show.Add(mime_everday_life);
        categories_show.Add(mime_feelings);
        categories_show.Add(mime_food);
        categories_show.Add(mime_location);
        categories_show.Add(mime_misc);
        categories_show.Add(mime_peoples);
        categories_show.Add(mime_sports);
        categories_show.Add(mime_technology);
        categories_show.Add(mime_toys);
        categories_show.Add(mime_weapons);
        categories_show.Add(mime_transportation);
        categories_show.Add(mime_game);
        categories_show.Add(mime_art);
        categories_show.Add(mime_nature);

        ui_categories_show.Add(0, new GameOptionsCategory(new List<Category>() { mime_activities, mime_jobs, mime_movies, mime_anatomy, mime_animals, mime_clothes, mime_everday_life, mime_feelings, mime_food, mime_location, mime_misc, mime_peoples, mime_sports, mime_technology, mime_toys, mime_weapons, mime_transportation, mime_game, mime_art }, "UI_GAMEOPTIONS_Category_Standard", 0));
        ui_categories_show.Add(1, new GameOptionsCategory(new List<Category>() { mime_activities }, "UI_GAMEOPTIONS_Category_Activities", 5));
        ui_categories_show.Add(2, new GameOptionsCategory(new List<Category>() { mime_sports }, "UI_GAMEOPTIONS_Category_Sports", 5));
        ui_categories_show.Add(3, new GameOptionsCategory(new List<Category>() { mime_peoples, mime_feelings, mime_anatomy }, "UI_GAMEOPTIONS_Category_AroundTheHuman", 15));
        ui_categories_show.Add(4, new GameOptionsCategory(new List<Category>(), "UI_GAMEOPTIONS_Category_UserEdited", 25));
        
        #endregion

        // Draw is loaded before show; both open the database file, so it must already exist at
        // this point.
        LoadAllCategorySettings("DRAW", categories_draw);
        LoadAllCategorySettings("SHOW", categories_show);

        // SplashScreenHandler waits on this flag before it activates the main menu scene.
        splashscreenHandler.ready_CategoryHandler = true;
    }

    /// <summary>
    /// Opens one connection for the whole list, hands it to GetWordCountForCategory for each
    /// category and closes it only after the loop. mode is upper case in PlayerPrefs keys and
    /// lowered for the table suffix: DRAW reads DRAW_ReuseWords_Food and counts rows of
    /// tbl_words_draw.
    /// </summary>
    private void LoadAllCategorySettings(string mode, List<Category> categoryList)
    {
        string connectionString = "URI=file:" + Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "guessto_words.db";
        IDbConnection dbcon = new SqliteConnection(connectionString);
        dbcon.Open();

        // Needs a scene object named exactly DBUpdater that carries that component; if Find
        // returns null, the GetComponent call throws.
        DBUpdater DBUP = GameObject.Find("DBUpdater").GetComponent<DBUpdater>();
        for (int i = 0; i < categoryList.Count; i++)
        {
            LoadCategorySettings(mode, categoryList[i]);
            // Priority becomes the number of words whose Category_1, Category_2 or Category_3
            // equals the name; a name with no matches gives 0.
            categoryList[i].Priority = DBUP.GetWordCountForCategory(dbcon, mode.ToLower(), categoryList[i].Cname);
        }
        
        dbcon.Close();
        dbcon.Dispose();
        dbcon = null;
    }

    private void LoadCategorySettings(string mode, Category category)
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so an unsaved flag
        // reads as false; saved values come from bool.ToString and are therefore True or False.
        if (PlayerPrefs.GetString(mode + "_Force_ReuseWords_" + category.Cname).Equals("True")) { category.ForceReuseWords = true; } else { category.ForceReuseWords = false; }
        if (PlayerPrefs.GetString(mode + "_ReuseWords_" + category.Cname).Equals("True")) { category.ReuseWords = true; } else { category.ReuseWords = false; }
    }

    /// <summary>
    /// Any mode other than Draw is saved under SHOW, which is the prefix LoadAllCategorySettings
    /// uses for categories_show.
    /// </summary>
    public void SaveCategorySettings(GuesstoGameSettings.GameMode mode, Category category) {
        string mode_string = string.Empty;
        if (mode.Equals(GuesstoGameSettings.GameMode.Draw))
        {
            mode_string = "DRAW";
        }
        else
        {
            mode_string = "SHOW";
        }

        // Keys take the form mode_Force_ReuseWords_name and mode_ReuseWords_name, the same format
        // LoadCategorySettings reads.
        PlayerPrefs.SetString(mode_string + "_Force_ReuseWords_" + category.Cname, category.ForceReuseWords.ToString());
        PlayerPrefs.SetString(mode_string + "_ReuseWords_" + category.Cname, category.ReuseWords.ToString());
    }

    /// <summary>
    /// Applies one reuse value to every category of both modes and saves each at once; Mime is
    /// passed for the show list, which SaveCategorySettings maps to the SHOW prefix.
    /// </summary>
    public void SetOptionReuse_OnAll(bool reuseWords)
    {
        for (int i = 0; i < categories_draw.Count; i++)
        {
            categories_draw[i].ReuseWords = reuseWords;
            SaveCategorySettings(GuesstoGameSettings.GameMode.Draw, categories_draw[i]);
        }

        for (int i = 0; i < categories_show.Count; i++)
        {
            categories_show[i].ReuseWords = reuseWords;
            SaveCategorySettings(GuesstoGameSettings.GameMode.Mime, categories_show[i]);
        }
    }

    /// <summary>
    /// Follows the same pattern as SetOptionReuse_OnAll, but for the forced-reuse flag.
    /// </summary>
    public void SetOptionForceReuse_OnAll(bool forceReuseWords)
    {
        for (int i = 0; i < categories_draw.Count; i++)
        {
            categories_draw[i].ForceReuseWords = forceReuseWords;
            SaveCategorySettings(GuesstoGameSettings.GameMode.Draw, categories_draw[i]);
        }

        for (int i = 0; i < categories_show.Count; i++)
        {
            categories_show[i].ForceReuseWords = forceReuseWords;
            SaveCategorySettings(GuesstoGameSettings.GameMode.Mime, categories_show[i]);
        }
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so any change a caller makes alters this
    /// handler's state.
    /// </summary>
    public Dictionary<int, GameOptionsCategory> GetUIDrawCategories()
    {
        return ui_categories_draw;
    }

    public Dictionary<int, GameOptionsCategory> GetUIShowCategories()
    {
        return ui_categories_show;
    }

    /// <summary>
    /// Compares Cname with string.Equals, so the match is exact and case-sensitive; returns null
    /// when no category of that mode has the name.
    /// </summary>
    public Category GetCategoryFromString(bool draw, string categoryname)
    {
        if (draw)
        {
            return categories_draw.FirstOrDefault(x => x.Cname.Equals(categoryname));
        }
        else
        {
            return categories_show.FirstOrDefault(x => x.Cname.Equals(categoryname));
        }
    }
}
