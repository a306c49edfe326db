/*
 * Scene singleton that loads asset bundles from the DLC folder under Application.dataPath. On
 * Start it clears the cache and loads the word bank bundle into BundleData.wordbankBundle.
 * LoadBookBundle stores a file path and starts a coroutine by the name DownloadBookBundle.
 * CheckBookBundleContent logs every asset in BundleData.bookBundle.
 */
using System.Collections;
using UnityEngine;

public class BundleManager : MonoBehaviour
{
    private string filepath;
    private bool isDownloading;

    //单例
    private static BundleManager instance;

    /// <summary>
    /// Found lazily with FindObjectOfType and cached; it is null if no BundleManager is in the
    /// scene.
    /// </summary>
    public static BundleManager Get
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BundleManager>();
            }
            return instance;
        }
    }

    private void Start()
    {
        StartCoroutine("DownloadWordbank");
    }

    /// <summary>
    /// 加载所有单词库
    /// </summary>
    private IEnumerator DownloadWordbank()
    {
        string url = "file:///" + Application.dataPath + "/DLC/wordbank";
        // Clearing the cache first means LoadFromCacheOrDownload reads the bundle from the file
        // URL again each time.
        Caching.ClearCache();

        WWW wObj = WWW.LoadFromCacheOrDownload(url, 1);
        yield return wObj;

        BundleData.wordbankBundle = wObj.assetBundle;

        Debug.Log("Wordbank complete");
    }


    /// <summary>
    /// 加载选中单词包
    /// </summary>
    /// <param name="pBundlename">P bundlename.</param>
    public void LoadBookBundle(string pBundlename)
    {
        filepath = Application.dataPath + "/DLC/" + pBundlename;
        StartCoroutine("DownloadBookBundle");
    }

    public void CheckBookBundleContent()
    {
        // BundleData.bookBundle must already be assigned, or this line throws.
        Debug.Log("Bundle: " + BundleData.bookBundle.name);

        var allAssets = BundleData.bookBundle.LoadAllAssets();
        for (int i = 0; i < allAssets.Length; i++)
        {
            Debug.Log(i + ": " + allAssets[i].name);
        }
    }
}
