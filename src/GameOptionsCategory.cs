/*
 * Bundles a list of categories with the translation key naming it and the watched-video count
 * needed to unlock it.
 */
using System.Collections.Generic;

public class GameOptionsCategory {

    public List<Category> Categories;
    public string Translation_Key;
    public int VideosToUnlock;

    public GameOptionsCategory(List<Category> _categories, string _translationKey, int _videosToUnlock) {
        Categories = _categories;
        Translation_Key = _translationKey;
        VideosToUnlock = _videosToUnlock;
    }
}
