// Stand-in of the Unity engine for this project (not the engine): scenes. Loading happens at the
// end of the frame and runs the host's builder for the scene; the build list comes from the host.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.ActiveScene;
        public static int sceneCountInBuildSettings => Engine.BuildScenes.Count;
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < Engine.BuildScenes.Count ? Engine.BuildScenes[buildIndex] : "";
    }
}
