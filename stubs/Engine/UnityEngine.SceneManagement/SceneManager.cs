// Stands in for UnityEngine.SceneManagement: scene loads go to the builders registered with EngineHost.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Runtime.LoadScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Runtime.LoadScene(sceneName); }
    }
}
