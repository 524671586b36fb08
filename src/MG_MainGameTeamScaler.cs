/*
 * Builds one team row per team in the game statistics under this object and stacks the rows in
 * equal vertical bands. It passes point refreshes and resets on to every row. Each row's index is
 * its position in the list, and the row uses it to look up its team.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MG_MainGameTeamScaler : MonoBehaviour
{
    public GameObject Teamprefab;
    List<MG_TeamPrefabHandler> ui_TeamList = new List<MG_TeamPrefabHandler>();


    // Start is called before the first frame update
    public void Start()
    {
        for(int i = 0; i < GuesstoGame.Instance.Statistics.Teams.Count; i++)
        {
            AddTeam();
        }
    }

    public void AddTeam()
    {
        GameObject TeamPrefabHandle = Instantiate(Teamprefab);
        TeamPrefabHandle.transform.SetParent(gameObject.transform);
        MG_TeamPrefabHandler New = TeamPrefabHandle.GetComponent<MG_TeamPrefabHandler>();

        New.index = ui_TeamList.Count;

        ui_TeamList.Add(New);

        // Every row is laid out again on each add, because the band height depends on the row
        // count.
        for(int i = 0; i < ui_TeamList.Count; i++)
        {
            MG_TeamPrefabHandler Handler = ui_TeamList[i];

            // With n rows, row i's top anchor is 1 - i/n and its bottom is 1/n lower; for n = 3,
            // row 1 spans 0.667 down to 0.333.
            Handler.Prefab_RT.anchorMax = new Vector2(1, 1 - (i * (1.0f / ui_TeamList.Count)));
            Handler.Prefab_RT.anchorMin = new Vector2(0, Handler.GetComponent<RectTransform>().anchorMax.y - (1f / ui_TeamList.Count));

            // Zero offsets make the row fill its anchor band exactly.
            Handler.Prefab_RT.offsetMin = new Vector2(0, 0);
            Handler.Prefab_RT.offsetMax = new Vector2(0, 0);

            Handler.Prefab_RT.localScale = new Vector3(1, 1, 1);
            Handler.Prefab_RT.anchoredPosition3D = new Vector3(0, 0, 0);
        }
    }

    public void UpdateTeamPrefabs()
    {
        for(int i = 0; i < ui_TeamList.Count; i++)
        {
            ui_TeamList[i].UpdateUI();
        }
    }

    public void ResetTeamPoints()
    {
        for (int i = 0; i < ui_TeamList.Count; i++)
        {
            ui_TeamList[i].PointScaler.ResetPoints();
        }
    }
}
