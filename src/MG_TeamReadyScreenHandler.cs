/*
 * Holds the image of the team whose turn comes next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MG_TeamReadyScreenHandler : MonoBehaviour
{
    public Image NewTeamImage;
}
