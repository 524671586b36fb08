/*
 * Keeps the screen awake while this component exists, restoring the system timeout when it is
 * destroyed.
 */
using UnityEngine;

public class DisplayHandler : MonoBehaviour {
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
}
