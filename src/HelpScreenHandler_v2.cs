/*
 * Shows one help page at a time from an inspector-set list and keeps that page's toggle on.
 * Buttons and SwipeHandler step forward or back, and Start opens page 0.
 * helpScreen_displayed_number stays -1 until the first page is shown, so nothing is hidden the
 * first time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HelpScreenHandler_v2 : MonoBehaviour
{
    [SerializeField]
    private List<HelpScreenPage> helpScreenPages;
    private int helpScreen_displayed_number = -1;

    public void GoBack()
    {
        SceneManager.LoadSceneAsync("01_MainMenu");
    }

    public void Start()
    {
        DisplayHelpScreenAtIndex(0);
    }

    public void DisplayHelpScreenAtIndex(int index)
    {
        // Asking for the page already shown does nothing.
        if(helpScreen_displayed_number != index)
        {
            if(helpScreen_displayed_number != -1)
            {
                helpScreenPages[helpScreen_displayed_number].page.SetActive(false);
            }

            helpScreen_displayed_number = index;
            helpScreenPages[helpScreen_displayed_number].page.SetActive(true);
            helpScreenPages[helpScreen_displayed_number].toggle.isOn = true;
        }
    }

    public int GetActiveHelpScreenIndex()
    {
        return helpScreen_displayed_number;
    }

    public void DisplayNextPage()
    {
        // There is no wrap-around: at either end of the list a next or previous request does
        // nothing.
        if(helpScreen_displayed_number != helpScreenPages.Count - 1)
        {
            DisplayHelpScreenAtIndex(helpScreen_displayed_number + 1);
        }
    }

    public void DisplayPreviousPage()
    {
        if(helpScreen_displayed_number != 0)
        {
            DisplayHelpScreenAtIndex(helpScreen_displayed_number - 1);
        }
    }
}
