// Stand-in for the engine's scene management (UnityEngine.SceneManagement): LoadScene switches the scene at the end
// of the frame (see Engine.Step); scenes themselves are views (see SceneLoader).

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeSceneName = "";

        /// <summary>Requests a switch; at the end of this frame every object not kept with DontDestroyOnLoad is
        /// destroyed and the new scene is built.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = activeSceneName };
    }
}
