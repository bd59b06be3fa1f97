using UnityEngine;

namespace JALRATRA
{
    /// <summary>
    /// Thin wrapper over the Unity console.
    /// </summary>
    public class DebugManager : IDebugManager
    {
        #region IService implementation
        public void Init()
        {
            
        }

        public void Update()
        {
            
        }
        #endregion

        /// <summary>
        /// Log error
        /// </summary>
        /// <param name="errorMessage"></param>
        public void LogError(string errorMessage)
        {
            Debug.LogError(errorMessage);
        }

        /// <summary>
        /// Log debug message
        /// </summary>
        /// <param name="message"></param>
        public void LogDebug(string message)
        {
        }
    }
}
