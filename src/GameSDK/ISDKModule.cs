namespace GameSDK
{
    /// <summary>
    /// A third-party SDK module that SDKModulesManager starts and cleans up.
    /// </summary>
    public interface ISDKModule
    {
        void Init();
        void Deinit();
    }
}
