/*
 * Shows the progress of one file download and writes the finished bytes to disk. A caller calls
 * Init with the object to refresh and then starts DownLoadAssetsWithDependencies2Local as a
 * coroutine. While the request runs, Update copies the pending WWW's progress into the fill image
 * and the percent text. The completion callback is expected to call Over. isDownload is true from
 * Init until Over or a failed request, and tiles check it before starting another download.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DownloadImage : MonoBehaviour
{
    public Image image;
    public GameObject button;
    public TextMeshProUGUI text;

    private WWW downloadOperation;

    public bool isDownload;

    GameObject obj;

    void Update()
    {
        if (downloadOperation != null)
        {
            if (!downloadOperation.isDone)
            {
                image.fillAmount = downloadOperation.progress;
                // The cast truncates rather than rounds, so a progress of 0.374 shows as 37%.
                text.text = (int)(downloadOperation.progress * 100) + "%";
            }
        }
    }

    public void Init(GameObject pObj)
    {
        text.text = "0%";
        image.fillAmount = 0.0f;
        isDownload = true;
        button.SetActive(false);
        obj = pObj;
    }

    public void Over()
    {
        text.text = "100%";
        image.fillAmount = 1f;
        isDownload = false;
        button.SetActive(true);

        // Turning the object off and on again makes its OnEnable handlers run, so it re-reads its
        // state now that the file exists.
        if (obj)
        {
            obj.SetActive(false);
            obj.SetActive(true);
        }
    }

    public void onOkButteonClicked()
    {
        gameObject.SetActive(false);
    }


    public IEnumerator DownLoadAssetsWithDependencies2Local(string AssetsHost, string AssetName, string saveLocalPath, Action stopCallBake)
    {
        string url = AssetsHost + "/" + AssetName;
        Debug.Log(url);
        downloadOperation = new WWW(url);
        // Yielding the WWW suspends the coroutine until the request finishes, whether it succeeds
        // or fails.
        yield return downloadOperation;
        if (!string.IsNullOrEmpty(downloadOperation.error))
        {
            Debug.LogError(downloadOperation.error);
            // On an error, the flag is cleared and the button is restored, but the callback is
            // skipped, so Over never runs and the progress text stays where it stopped.
            isDownload = false;
            button.SetActive(true);
            yield break;
        }
        Debug.Log(saveLocalPath + "/" + AssetName);
        // 将下载的资源保存到本地
        FileInfo t = new FileInfo(saveLocalPath + "/" + AssetName);
        if (!Directory.Exists(saveLocalPath))
        {
            Directory.CreateDirectory(saveLocalPath);
        }
        Debug.Log("下载完成");
        // 存在就删除
        if (t.Exists)
        {
            t.Delete();
        }
        FileStream fs = t.Create();
        fs.Write(downloadOperation.bytes, 0, downloadOperation.bytes.Length);
        fs.Flush();
        fs.Close();
        fs.Dispose();
        Debug.Log("成功保存到本地~");
        //下载完成调用方法。
        stopCallBake();
    }
}
