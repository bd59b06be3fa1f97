/*
 * Starts a single-mode asynchronous scene load and, when Update is polled, tells the state manager
 * once that load is done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JALRATRA
{
    public class SceneLoader
    {
        #region PROPERTIES
        public static bool IsLoading { get; private set; }
        #endregion

        #region FIELDS
        static bool _loadingStarted;
        static AsyncOperation async;
        #endregion

        #region PUBLIC_METHODS

        public static void LoadScene(string sceneName)
        {
            IsLoading = true;
            async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static void Update()
        {
            // The IsLoading check stops async being read before LoadScene assigns it, and clearing
            // the flag makes SceneChange fire once per load.
            if (IsLoading && async.isDone)
            {
                AppJALRATRA.Get<IStateManager>().SceneChange();
                IsLoading = false;
            }
        }
        #endregion
    }
}
