/*
 * Pairs one help page object with the toggle that marks it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpScreenPage : MonoBehaviour
{
    public GameObject page;
    public Toggle toggle;
}
