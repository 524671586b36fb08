/*
 * Runs the credits scene: slowly scrolls the list down, returns to settings, and opens links
 * passed in by buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreditScreenHandler : MonoBehaviour
{
    public ScrollRect Scroll;

    void FixedUpdate()
    {
        // Stops near 0, the bottom of the scroll range, moving 0.0005 per physics step.
        if(Scroll.verticalNormalizedPosition > 0.025)
        {
            Scroll.verticalNormalizedPosition = Scroll.verticalNormalizedPosition - 0.0005f;
        }
    }

    public void GoBackToSettings()
    {
        SceneManager.LoadSceneAsync("10_Settings");
    }

    public void OpenUrl(string URL)
    {
        Application.OpenURL(URL);
    }
}
