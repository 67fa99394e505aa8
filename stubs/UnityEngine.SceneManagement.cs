// Stand-in for Unity's scene manager (namespace UnityEngine.SceneManagement): loading a scene ends the
// current scene's objects and makes the named scene the active one. Building the scene is the host's part.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string active;

        public static void LoadScene(string sceneName)
        {
            Engine.KillAll();
            active = sceneName;
            Time.timeSinceLevelLoad = 0;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }
    }
}
