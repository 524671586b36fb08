// Stand-in for the Unity engine (not the engine itself): scenes are names; their objects come from
// whoever builds them. A load activates at the end of a frame (EngineLoop), holding at progress
// 0.9 while allowSceneActivation is false.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "" };

        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return active; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            EngineLoop.loads.Add(op);
            return op;
        }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        internal static void Activate(string sceneName)
        {
            Scene old = active;
            active = new Scene { name = sceneName };
            activeSceneChanged?.Invoke(old, active);
        }

        internal static void Reset()
        {
            active = new Scene { name = "" };
            activeSceneChanged = null;
        }
    }
}
