/*
 * On Android only, invokes the serialized UnityEvent on each frame the Escape key, the system back
 * button, goes down.
 */
using UnityEngine;
using UnityEngine.Events;

public class Android_BackButtonHandler : MonoBehaviour
{
    [SerializeField]
    private UnityEvent invokeHandle;

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                invokeHandle.Invoke();
            }
        }
    }
}
