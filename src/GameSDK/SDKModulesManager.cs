namespace GameSDK
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Controlled all the third-party SDK modules to be added in the project.
    /// To add a new SDK module, create the Class as required and then add and instance of that Class in the Init method.
    /// </summary>
    public class SDKModulesManager : MonoBehaviour
    {
        // this will store each SDK module in the Init method
        private static List<ISDKModule> _sdkModules;

        /// <summary>
        /// Set by the first instance to wake; any later copy destroys itself in Awake, so this
        /// keeps pointing at the surviving object across scene loads.
        /// </summary>
        public static SDKModulesManager Instance { get; private set; }

        /// <summary>
        /// Call this function from somewhere (preferably from an empty GameObject) the one time while loading the game. 
        /// It will control everything else.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                // A second manager arriving with a new scene is removed before it can call Init
                // and replace the shared module list.
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            Init();
        }

        /// <summary>
        /// Calls the Deinit function on the SDK modules, only from the manager that keeps them: a
        /// copy that destroyed itself in Awake leaves the shared list alone.
        /// </summary>
        private void OnDestroy()
        {
            if (Instance == this)
            {
                Deinit();
            }
        }

        /// <summary>
        /// This have all the references of the plugins that are used by the game. Most of them might be empty in the beginning, but just add the
        /// required functionalities as required. You can also add a debug version of a particular class discussed in such situations.
        /// </summary>
        public void Init()
        {
            // The list is rebuilt on every call, so calling Init twice drops the earlier modules
            // without calling their Deinit.
            _sdkModules = new List<ISDKModule>();

            // add all the SDK modules instances here
            foreach(var sdkModule in _sdkModules)
            {
                sdkModule.Init();
            }
        }

        /// <summary>
        /// Cleans up all the present plugins by calling Deinit on each.
        /// </summary>
        public void Deinit()
        {
            // Assumes Init has already run; with no Init the list is null and this loop throws.
            foreach (var sdkModule in _sdkModules)
            {
                sdkModule.Deinit();
            }
        }

        /// <summary>
        /// To use a particular plugin somewhere, just pass the type of the required plugin here.
        /// Example: var admobAds = GetSDKModule<AdMobAds>();
        /// </summary>
        public static T GetSDKModule<T>() where T : ISDKModule
        {
            // Stays null when no registered module matches T, so a reference-type T comes back as
            // null.
            ISDKModule sdkModule = null;

            foreach(var sdkModuleInstance in _sdkModules)
            {
                // Matches the first module that is T or derives from it, so registration order
                // decides which one is returned when several match.
                if(sdkModuleInstance is T)
                {
                    sdkModule = sdkModuleInstance;
                    break;
                }
            }

            return (T)sdkModule;
        }
    }
}
