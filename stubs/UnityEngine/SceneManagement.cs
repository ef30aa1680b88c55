// Stand-in for the engine's scene management (UnityEngine.SceneManagement): LoadScene hands the scene name to the
// host at the end of the frame (see Engine.SceneLoadRequested); scenes themselves are views (see SceneLoader).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => !string.IsNullOrEmpty(name);
        public bool IsValid() => !string.IsNullOrEmpty(name);
    }

    public static class SceneManager
    {
        internal static string activeSceneName = "";
        /// <summary>Scene names by build index, for LoadScene(int); set by the host.</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>Requests a switch; at the end of this frame every object not kept with DontDestroyOnLoad is
        /// destroyed and the new scene is built.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) =>
            LoadScene(sceneBuildIndex >= 0 && sceneBuildIndex < BuildScenes.Count ? BuildScenes[sceneBuildIndex] : sceneBuildIndex.ToString());

        public static Scene GetActiveScene() => new Scene { name = activeSceneName, buildIndex = BuildScenes.IndexOf(activeSceneName) };
    }
}
