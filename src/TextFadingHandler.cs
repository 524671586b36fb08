/*
 * Pulses a Text component's alpha between StartValue and EndValue, fading down first and then back
 * up, over and over.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFadingHandler : MonoBehaviour {

    private Text TargetText;
    public Outline outline;
    public Shadow shadow;
    public float StartValue = 0.7f;
    public float EndValue = 0.3f;
    private bool fadein;

	void Start () {
        // Needs a Text component on the same GameObject.
        TargetText = gameObject.GetComponent<Text>();
        TargetText.color = new Color(TargetText.color.r, TargetText.color.g, TargetText.color.b, StartValue);
        fadein = false;
    }
	
	/// <summary>
	/// Each fixed step moves alpha by (StartValue - EndValue) / 50, so one fade takes about 50
	/// steps; with the defaults that is 0.4 / 50 = 0.008 per step. On reaching a bound, alpha snaps
	/// to it and the direction reverses.
	/// </summary>
	void FixedUpdate () {
        if (fadein)
        {
            if (TargetText.color.a < StartValue)
            {
                TargetText.color = new Color(TargetText.color.r, TargetText.color.g, TargetText.color.b, TargetText.color.a + (StartValue - EndValue) / 50);
            }
            else
            {
                fadein = false;
                TargetText.color = new Color(TargetText.color.r, TargetText.color.g, TargetText.color.b, StartValue);
            }
        }
        else
        {
            if (TargetText.color.a > EndValue)
            {
                TargetText.color = new Color(TargetText.color.r, TargetText.color.g, TargetText.color.b, TargetText.color.a - (StartValue - EndValue) / 50);
            }
            else
            {
                fadein = true;
                TargetText.color = new Color(TargetText.color.r, TargetText.color.g, TargetText.color.b, EndValue);
            }
        }
	}
}
