/*
 * Checks a remote version record against the running app and shows an update bar. It can download
 * the update APK to persistent storage and hand it to an Android helper for installation. It can
 * also open an installed app store on this app's page. CheckUpdate must succeed before ShowVerBar,
 * since it fills the static _VerData that ShowVerBar reads. UpDateApp runs the DownApp coroutine,
 * which moves the slider every frame and reveals the install button once the file is saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace TalnoRex
{
    public class ADVerManager : MonoBehaviour
    {

        public Text ShowVer;
        public Text Hint;
        public GameObject YesBtn;
        public GameObject CancelBtn;
        public GameObject Bar;
        /// <summary>
        /// Set in DownApp to Url32 or Url64 depending on the OS bitness.
        /// </summary>
        string Url;
        string Url32= "https://downloads.example/TalnoRex/DownLoad/update.apk";
        string Url64= "https://downloads.example/TalnoRex/DownLoad64/update.apk";

        /// <summary>
        /// Version record from the last successful CheckUpdate; it stays null if the request
        /// failed.
        /// </summary>
        private static VerData _VerData;

        private string Save_Path
        {
            get
            {
                return Path.Combine(Application.persistentDataPath, "update.apk");
            }
        }

        public GameObject DownBar;
        public GameObject IntallBtn;
        public Text down_Hint;

        public Image slider;

        /// <summary>
        /// 检查是否有版本更新
        /// </summary>
        public bool CheckUpdate()
        {
            // The request is polled in a tight loop, so this call blocks the calling frame until
            // the response arrives.
            bool isNeedUpdate = false;
            WWW www = new WWW(Constants.GetVerData);
            while (!www.isDone)
            {
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("error:" + www.error);
            }
            else
            {
                Debug.Log("版本信息：" + www.text);
                _VerData = JsonUtility.FromJson<VerData>(www.text);
                // Any difference from Application.version, newer or older, counts as needing an
                // update. When the versions match, a leftover update.apk is deleted.
                if (!_VerData.data.new_ver.Equals(Application.version))
                {
                    isNeedUpdate = true;
                }
                else
                {
                    if (File.Exists(Save_Path))
                    {
                        File.Delete(Save_Path);
                    }
                }

            }
            return isNeedUpdate;
        }

        public void ShowVerBar()
        {
            // If the running version is below last_ver, the hint says the update is mandatory and
            // the cancel button is hidden, so the bar cannot be dismissed.
            if (JudeVer(Application.version, _VerData.data.last_ver))
            {
                Hint.text = "需要更新版本才能使用！";

            }
            if(CancelBtn != null)
            {
                CancelBtn.SetActive(!JudeVer(Application.version, _VerData.data.last_ver));
            }
            ShowVer.text = "版本： V" + Application.version;
            Bar.SetActive(true);

        }

        /// <summary>
        /// Compares with System.Version, component by component as numbers, so "1.2.9" is below
        /// "1.2.10". Strings that are not dotted numbers make the constructor throw.
        /// </summary>
        private bool JudeVer(string nowVer, string newVer)
        {
            return new Version(nowVer) < new Version(newVer);
        }



        /// <summary>
        /// 开启下载
        /// </summary>
        public void UpDateApp()
        {
            DownBar.SetActive(true);
            
            StartCoroutine(DownApp(() => {
                
                IntallBtn.SetActive(true);
                down_Hint.text = "下载已完成,是否安装";
                slider.transform.parent.gameObject.SetActive(false);
            }));
            
        }


        /// <summary>
        /// 下载协程，不做详细介绍....
        /// </summary>
        /// <returns></returns>
        IEnumerator DownApp(System.Action action = null)
        {
            
            // An existing file is deleted and UpDateApp is called again. That starts a fresh
            // coroutine, which now finds no file and downloads.
            if (!File.Exists(Save_Path))
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    Debug.Log("64位操作系统");
                    Url = Url64;
                }
                else
                {
                    Debug.Log("32位操作系统");
                    Url = Url32;
                }
                Debug.Log("开始下载:" + Url);
                WWW www = new WWW(Url);
                //循环每一帧来获取下载进度
                while (!www.isDone)
                {
                    slider.fillAmount = www.progress;
                    yield return null;
                }
                // On error the coroutine ends without calling action, so the install button stays
                // hidden.
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("error:" + www.error);
                    yield return 0;
                }
                else
                {
                    File.WriteAllBytes(Save_Path, www.bytes);
                    if (action != null) action();
                }
            }
            else
            {
                File.Delete(Save_Path);
                UpDateApp();
            }


        }

        public void CloseApp()
        {
            Bar.SetActive(false);
        }

        /// <summary>
        /// 安装下载好的ＡPＫ
        /// </summary>
        public void IntallApk()
        {
            try
            {
                Debug.Log("安装apk：" + Save_Path);
                // Passes the saved path to a static install method of an Android Java class.
                // Failures, including running outside Android, are only logged.
                new AndroidJavaObject("com.valdenor.myandroidtool.MainActivity").CallStatic("install", Save_Path);
            }
            catch (System.Exception ex)
            {
                Debug.Log("安装失败：" + ex.Message);
            }
        }

        public GameObject goAppStoreObj;
        /// <summary>
        /// Package names of app stores, tried in this order by OpenAppStore.
        /// </summary>
        List<string> storeList = new List<string>()
        {
            "com.tencent.android.qqdownloader",
            "com.huawei.appmarket",
            "com.pp.assistant"
        };
        /// <summary>
        /// The first installed store gets the jump, after Application.Quit is requested. Each store
        /// checked before it that is missing turns on goAppStoreObj, which also stays on if none is
        /// found.
        /// </summary>
        public void OpenAppStore()
        {
            foreach (string item in storeList)
            {
                if (isHaveApp(item))
                {
                    Quit();
                    JumpAndroidMarketShop("com.valdenor.tk", item);
                    return;
                }
                else
                {
                    goAppStoreObj.SetActive(true);
                }
            }
        }
        public void Quit()
        {
            Application.Quit();
        }
        /// <summary>
        /// Walks the list from PackageManager.getInstalledPackages through JNI and compares each
        /// packageName to the argument, returning true on the first exact match.
        /// </summary>
        public bool isHaveApp(string appPackage)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject list = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
            int num2 = list.Call<int>("size");
            for (int i = 0; i < num2; i++)
            {
              string str = list.Call<AndroidJavaObject>("get", i).Get<string>("packageName");

              if (str.CompareTo(appPackage) == 0)
              {
                    return true;
              }
            }
            return false;
        }
       
        /// <summary>
        /// Builds an ACTION_VIEW intent for the market details URI of appPackage, restricts it to
        /// marketPackage, and starts it from the current Unity activity. Does nothing in the
        /// editor.
        /// </summary>
        public void JumpAndroidMarketShop(string appPackage, string marketPackage)
        {
            if (Application.isEditor)
            {
                return;
            }
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=" + appPackage);
            intentObject.Call<AndroidJavaObject>("setData", uriObject);
            intentObject.Call<AndroidJavaObject>("setPackage", marketPackage);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
    }

}
