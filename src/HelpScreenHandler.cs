/*
 * Steps a localized text through a list of keys and hides the panel after the last one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HelpScreenHandler
/// </summary>
public class HelpScreenHandler : MonoBehaviour {

    public LocalizeText LocalText;
    public List<string> LocalTextStrings = new List<string>();

    private int textindex = 0;

    /// <summary>
    /// Displays the next text
    /// </summary>
    public void DisplayNextText() {
        // With three keys, calls one to three show keys 0 to 2, and the fourth call hides the
        // panel and rewinds to 0.
        if (textindex >= LocalTextStrings.Count) {
            textindex = 0;
            gameObject.SetActive(false);
        }
        else {
            LocalText.textKey = LocalTextStrings[textindex];
            LocalText.StartLocalizingText();
            textindex += 1;
        }
    }
}
