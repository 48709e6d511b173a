// Stand-in for the Unity engine's UnityEngine.SceneManagement (stubs/): one scene, reloaded by name at
// the end of the frame (Engine destroys what is not DontDestroyOnLoad and runs Engine.SceneBuilder).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        internal static Scene s_ActiveScene = new Scene("Main", 0);

        public static Scene GetActiveScene() { return s_ActiveScene; }

        public static void LoadScene(string sceneName)
        {
            Engine.s_PendingScene = sceneName;
        }
    }
}
