/*
 * Startup loading screen. On the first enable it unzips local data, then downloads
 * VersionData.json, retrying until Data.isDownLoad is set. It then compares local and server
 * versions for the "word" and "book" bundles and downloads, one at a time, any bundle whose
 * version differs or whose file is missing. After each download it saves the new version. Finally
 * it initialises the managers and data, shows the main group and switches page.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Application = UnityEngine.Application;
using new_Engine;

/// <summary>
/// 加载界面
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public Text text;

    public Slider slider;

    private WWW downloadOperation;
    private bool isDownLoad;
    public static List<string> downLoadList;
    public int downNum = 0;
    /// <summary>
    /// Static, so only the first enable of any instance starts the loading chain.
    /// </summary>
    public static bool isLoad = true;
    private List<string> list = new List<string> { "word", "book" };
    void Start()
    {
        downLoadList = new List<string>();
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        if (isLoad)
        {
            isLoad = false;
            StartCoroutine(Tools.LoadAndUnzip(DownLoad));
        }
    }

    public void DownLoad()
    {
        StartCoroutine(WebData.DownLoadAssetsWithDependencies2Local(Constants.DownloadURL, "VersionData.json", Application.streamingAssetsPath, () => {
            if (!Data.isDownLoad)
            {
                // Until Data reports the version file as downloaded, the whole download is
                // requested again.
                DownLoad();
            }
            else
            {
                Data.LoadServerVersionData();
                Data.LoadVersionData();

                LoadVersionData();
            }
        }));
    }
    public void LoadVersionData()
    {
        isDownLoad = false;
        downLoadList = new List<string>();
        downNum = 0;
        foreach (string item in list)
        {
            // A bundle is queued when its local and server versions differ or its .ab file is
            // missing.
            if (!Data.FindVersion(item).version.Equals(Data.FindServerVersion(item).version) || !File.Exists(Path.Combine(Constants.SavePath, item + ".ab")))
            {
                downLoadList.Add(item);
            }
        }

        Debug.Log(downLoadList.Count);
        if (downLoadList.Count > 0)
        {
            // Both branches end with the same initialisation; DownLoadAB reaches it after the last
            // queued download.
            DownLoadAB();
        }
        else
        {
            AssetbundleManager.Init();
            Data.Init();
            Data.LoadStudentWordBankData();
            Data.LoadGameBankData();
            AppMain.Get.mainGroup.SetActive(true);
            Invoke("ChangePage", 0.1f);
        }
    }
    public void DownLoadAB()
    {
        if (downNum < downLoadList.Count)
        {
            // downNum is the queue index. The callback saves the version, advances the index and
            // calls DownLoadAB again, so downloads run strictly one after another.
            StartCoroutine(DownLoadAssetsWithDependencies2Local(Constants.DownloadURL, downLoadList[downNum] + ".ab", Constants.SavePath, () =>
            {
                VersionDataObj versionDataObj = Data.FindVersion(downLoadList[downNum]);
                VersionDataObj versionObj1 = Data.FindServerVersion(downLoadList[downNum]);
                versionDataObj.version = versionObj1.version;
                Data.SaveVersionData();
                downNum++;
                DownLoadAB();
            }));
        }
        else
        {
            AssetbundleManager.Init();
            Data.Init();
            Data.LoadStudentWordBankData();
            Data.LoadGameBankData();
            AppMain.Get.mainGroup.SetActive(true);
            Invoke("ChangePage", 0.1f);
        }
    }

    public IEnumerator DownLoadAssetsWithDependencies2Local(string AssetsHost, string AssetName, string saveLocalPath, System.Action stopCallBake)
    {

        string tempUrl = AssetsHost + "/" + AssetName;
        Debug.Log(tempUrl);
        downloadOperation = new WWW(tempUrl);
        yield return downloadOperation;
        // On error it waits one realtime second and starts a new attempt, ending this one; there
        // is no retry limit.
        if (!string.IsNullOrEmpty(downloadOperation.error))
        {
            Debug.Log(downloadOperation.error);
            yield return new WaitForSecondsRealtime(1f);
            StartCoroutine(DownLoadAssetsWithDependencies2Local(AssetsHost, AssetName, saveLocalPath, stopCallBake));
            yield break;
        }
        FileInfo myFile = new FileInfo(saveLocalPath + "/" + AssetName);
        if (!Directory.Exists(saveLocalPath))
        {
            Directory.CreateDirectory(saveLocalPath);
        }
        Debug.Log("下载完成");
        // An existing file is deleted first so that the new bytes fully replace it.
        if (myFile.Exists)
        {
            myFile.Delete();
        }
        FileStream fs = myFile.Create();  //创建并打开该文件
        fs.Write(downloadOperation.bytes, 0, downloadOperation.bytes.Length);  //把字节写入 fs
        fs.Flush();  //在内存中将缓存区的内容全部输入到文件块中
        fs.Close();  //关闭流
        fs.Dispose();  //释放资源

        Debug.Log("成功保存到本地~");
        stopCallBake();
    }

    private void ChangePage()
    {
        // Constants.IsYun picks the exercises page; otherwise the book video page opens.
        if (Constants.IsYun)
        {
            PageManager.Get.ChangePage(Constants.AppPage.Exer);
        }
        else
        {
            PageManager.Get.ChangePage(Constants.AppPage.BookVideo);
        }
    }
}
