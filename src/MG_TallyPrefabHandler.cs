using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exposes the prefab's RectTransform for layout; Start and Update do nothing.
/// </summary>
public class MG_TallyPrefabHandler : MonoBehaviour
{
    public RectTransform Prefab_RT;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
