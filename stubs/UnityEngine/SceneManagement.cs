// Stand-in for UnityEngine.SceneManagement: scenes built by the host's registered builders,
// loaded at the start of the next frame.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// In the stubbed SceneManager, the mode is ignored and sceneLoaded always reports Single;
    /// Unity's Additive mode, which keeps the open scenes loaded, has no counterpart here.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene { name = UnityPlayer.activeScene, buildIndex = UnityPlayer.activeSceneIndex };

        public static void LoadScene(string name) => Queue(name);
        public static void LoadScene(int index) => Queue(UnityPlayer.SceneName(index));
        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            if (Queue(name)) UnityPlayer.pendingOperation = op;
            return op;
        }

        static bool Queue(string name)
        {
            if (name == null || UnityPlayer.SceneIndex(name) < 0)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return false;
            }
            UnityPlayer.pendingScene = name;
            return true;
        }

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        internal static void ClearListeners() => sceneLoaded = null;
    }
}
