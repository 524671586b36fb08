/*
 * One team row on the points screen: index picks the team from statistics, and Start sets its
 * picture. UpdateUI shows the team's points as text and through the point scaler.
 */
using UnityEngine;
using UnityEngine.UI;

public class MG_TeamPrefabHandler : MonoBehaviour
{
    public RectTransform Prefab_RT;
    public Image Prefab_Picture;
    public MG_MainGamePointScaler PointScaler;
    public Text Prefab_Points;

    public int index;

    public void UpdateUI()
    {
        Prefab_Points.text = GuesstoGame.Instance.Statistics.Teams[index].Points.ToString();

        PointScaler.AddAllPoints(GuesstoGame.Instance.Statistics.Teams[index].Points);
    }

    // Start is called before the first frame update
    void Start()
    {
        Prefab_Picture.sprite = GuesstoGame.Instance.Statistics.Teams[index].Picture;
        Prefab_Picture.preserveAspect = true;
    }
}
