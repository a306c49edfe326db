/*
 * Checks three asset bundles against their version records and local files, downloads the outdated
 * or missing ones one at a time, then initializes data and loads the main scene. OnEnable builds
 * the static queue. DownLoad starts a coroutine for the queue head, and the success callback
 * records its version, removes it and calls DownLoad again, so downloads run strictly in order.
 * Downloads fill the progress bar up to 0.75 and DataInit tweens it to 1 before ChangePage runs
 * half a second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using new_Engine;

namespace TalnoRex
{
public class Loading_Android : MonoBehaviour
{
	private WWW downloadOperation;
    public static List<string> downLoadList;
    /// <summary>
    /// One-based position of the bundle now downloading, used by the progress formula.
    /// </summary>
    public int downNum;
    /// <summary>
    /// Share of the bar given to each bundle.
    /// </summary>
    private float downMul;
    private bool isDownLoad=false;
    public Text Hint;
    public Image slider;
    List<string> list = new List<string>() {"word","book","masterpdata"};
    void OnEnable()
    {
        slider.fillAmount = 0;
        Hint.text = "检 查 资 源 中 ...";
        downLoadList = new List<string>();
        foreach (var item in list)
        {
            // Queued when the version record is not current or the .ab file is absent from the
            // save path.
            if (!AbVerData.IsNewVer(item) || !File.Exists(Path.Combine(Constants.SavePath, item + ".ab")))
                downLoadList.Add(item);
        }
        if (downLoadList.Count>0)
        {
            downNum = 0;
            // With 3 bundles queued each gets 0.75 / 3 = 0.25 of the bar.
            downMul = 0.75f / downLoadList.Count;
            DownLoad();
        }
        else
        {
            DataInit();
        }
    }

    void DataInit()
    {
        Hint.text = "正 在 加 载 请 稍 等 ...";
        AssetbundleManager.Init();
        Debug.Log("AB包加载完毕");
        Data.Init();
        Debug.Log("数据初始化1");
        Data.LoadStudentWordBankData();
        Debug.Log("数据初始化2");
        Data.LoadGameBankData();
        Debug.Log("数据初始化3");
        slider.DOFillAmount(1, 0.5f);
        // The delay matches the 0.5 second fill tween, so the scene changes once the bar is full.
        Invoke("ChangePage", 0.5f);

    }

    public void DownLoad()
    {
        if (downLoadList.Count <= 0) {
            DataInit ();
            return;
        }
        Hint.text = "正 在 下 载 资 源 请 稍 等 ...";
        // Incremented before each attempt and decremented on error, so a retry keeps the same slot
        // on the bar.
        downNum++;
        StartCoroutine(DownLoadAssetsWithDependencies2Local(Constants.DownLoadPath, downLoadList[0] + ".ab", Constants.SavePath, () =>{
            AbVerData.WriteData(downLoadList [0]);
            downLoadList.RemoveAt (0);
            DownLoad ();  
        }));
    }

    /// <summary>
    /// 下载AB资源
    /// </summary>
    /// <param name="AssetsHost">资源URL</param>
    /// <param name="AssetName">assetbundle文件名</param>
    /// <param name="saveLocalPath">保存路径</param>
    /// <param name="stopCallBake">回调</param>
    /// <returns></returns>
    public IEnumerator DownLoadAssetsWithDependencies2Local(string AssetsHost, string AssetName, string saveLocalPath, Action stopCallBake)
    {
			string downLoadUrl = Path.Combine (AssetsHost, AssetName);
			Debug.Log (downLoadUrl);
			downloadOperation = new WWW (downLoadUrl);

			while (!downloadOperation.isDone) {
				// With 3 bundles (downMul 0.25), the second one at progress 0.5 gives 0.5 × 0.25 ×
				// 2 + 0.25 × 1 = 0.5.
				slider.fillAmount = downloadOperation.progress * downMul * downNum + downMul * (downNum - 1);
				yield return  null;
			}
			if (string.IsNullOrEmpty (downloadOperation.error)) {
				FileInfo file = new FileInfo (Path.Combine (saveLocalPath, AssetName));
				if (!Directory.Exists (saveLocalPath)) {
					Directory.CreateDirectory (saveLocalPath);
				}
				//写入本地文件
				Debug.Log ("下载完成");
				// Deleting first means a shorter new bundle leaves no trailing bytes from the old
				// file.
				if (file.Exists)
					file.Delete ();
				
				Stream sm = file.Create ();
				sm.Write (downloadOperation.bytes, 0, downloadOperation.bytes.Length);
				sm.Flush ();
				sm.Close ();
				sm.Dispose ();
				Debug.Log ("成功保存到本地~");
				// Runs only on success; it is what advances the queue.
				stopCallBake ();
			} else {
				//下载出错
				Debug.Log ("[url:]" + downLoadUrl);
				Debug.LogError (downloadOperation.error);
				// After a one second real-time wait it calls DownLoad, which starts again at the
				// same queue head; there is no retry limit.
				yield return new WaitForSecondsRealtime (1f);
				downNum--;
				DownLoad ();
			}
    }
		
    void ChangePage()
    {
        TKSceneManager.Get.LoadTalnoRexMain();
    }


}

}
