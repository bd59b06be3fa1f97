/*
 * Decides whether the Android expansion (OBB) file must be fetched, and sets the static isLoaded
 * flag once it is available. A device whose GPU name lacks "mali", a run outside Android, or a
 * call made after loading marks it loaded at once. Otherwise an existing main OBB counts as
 * loaded, and a missing one is fetched and polled for.
 */
using System;
using System.Collections;
using JALRATRA;
using UnityEngine;

public class ObbFileLoaderSystem : MonoBehaviour {
    public static bool isLoaded = false;

    public static ObbFileLoaderSystem Instance {get; private set;}

    private void Awake()
    {
        Instance = this;
    }

    public void StartDownloadObb()
    {
        if (SystemInfo.graphicsDeviceName.ToLower().Contains("mali") == false)
        {
            isLoaded = true;
            return;
        }
        if (GooglePlayDownloader.RunningOnAndroid() == false || isLoaded == true)
        {
            isLoaded = true;
            return;
        }

        expPath = GooglePlayDownloader.GetExpansionFilePath();
        // When external storage is unavailable, only a log is written and isLoaded stays false.
        if (expPath == null)
        {
            Debug.Log("External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
            // Fetching starts only when the main file is missing. When it already exists, it
            // counts as loaded.
            if (mainPath == null)
            {
                GooglePlayDownloader.FetchOBB();
                StartCoroutine(LoadData());
            }
            else
            {
                isLoaded = true;
            }
        }
    }

    /// <summary>
    /// Polls every 0.5 s until the main OBB path exists, with no limit, then opens the file once;
    /// downloadStarted keeps a second run from loading it again. A load error is logged and leaves
    /// isLoaded false.
    /// </summary>
    IEnumerator LoadData()
    {
        string mainPath;
        do
        {
            yield return new WaitForSeconds(.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        } while (mainPath == null);

        if (!downloadStarted)
        {
            downloadStarted = true;
            string uri = "file://" + mainPath;

            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
            yield return www;

            if (www.error != null)
            {
                Debug.Log("Error " + www.error);
            }
            else
            {
                isLoaded = true;
            }
            www.Dispose();
        }
    }
    
    private string expPath;
    private string logtxt;
    private bool downloadStarted;
}
