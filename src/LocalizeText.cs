using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Galravan.Systems/Localiziation/Localize Text")]
public class LocalizeText : MonoBehaviour
{
    //Index in the csv file.
    public string textKey = "textKey";

    private void OnEnable()
    {
        if (GetComponentInChildren<Text>() != null &&
            Localizer.Instance != null)//localize on enable
        {
            GetComponentInChildren<Text>().text = Localizer.Instance.GetText(textKey);
        }
    }

    //Used by a message coming from the Localizer to update the text
    public void StartLocalizingText()
    {
        // Reruns the enable path, so it only updates when a Text child and the Localizer both
        // exist.
        OnEnable();
    }

    //Used when there is a need to insert some param(first param need to be inserted instead token {0})
    public void StartWithParams(params object[] args)
    {
        Text txt = this.GetComponentInChildren<Text>();
        if (txt != null)
        {
            txt.text = Localizer.Instance.GetText(textKey, args);
            // Disabling keeps a later OnEnable from replacing the parameterized text with the
            // plain one.
            this.enabled = false;
        }
    }
}
