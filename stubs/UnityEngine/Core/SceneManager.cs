// Stand-in for Unity's SceneManager: the active scene's build index, and reloads through the host's scene builders.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }

        /// <summary>Loads at the end of the current frame: scene objects go (unless kept) and the scene is built again.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingLoad = sceneBuildIndex;
        }
    }
}
