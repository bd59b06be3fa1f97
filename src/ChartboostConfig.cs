/*
 * Passes an app id and app signature to a Java bridge object on Android through Unity's
 * AndroidJavaClass and AndroidJavaObject wrappers, creating the shared instance on first access.
 */
using UnityEngine;

public class ChartboostConfig
{
    private static readonly string AndroidBridge = "com.supersonic.unity.androidbridge.AndroidBridge";

    private static AndroidJavaObject _androidBridge;

    //singleton
    private static ChartboostConfig mInstance;

    public ChartboostConfig()
    {
        // Only the class handle is disposed here; the returned bridge object stays in the static
        // field that both setters call.
        using (var androidBridge = new AndroidJavaClass(AndroidBridge))
        {
            _androidBridge = androidBridge.CallStatic<AndroidJavaObject>("getInstance");
        }
    }

    public static ChartboostConfig Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ChartboostConfig();
            }
            return mInstance;
        }
    }

    public void setAppId(string appId)
    {
        _androidBridge.Call("setChartboostAppId", appId);
    }

    public void setAppSignature(string appSignature)
    {
        _androidBridge.Call("setChartboostAppSignature", appSignature);
    }

}
