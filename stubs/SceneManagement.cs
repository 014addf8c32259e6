// Stand-in for UnityEngine.SceneManagement: loads the host's scenes by name or build index at
// the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.RequestLoad(Host.SceneIndex(sceneName), null);

        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex, null);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.RequestLoad(Host.SceneIndex(sceneName), op);
            return op;
        }
    }
}
