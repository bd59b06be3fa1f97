// Stand-in for the Unity engine (UnityEngine.SceneManagement): scene loads happen at the end of the
// frame, from the placeholder scenes.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Runtime.RequestScene(sceneName, op);
            return op;
        }
    }
}
