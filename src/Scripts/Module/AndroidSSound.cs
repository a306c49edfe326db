/*
 * Bridges Unity to a pronunciation-scoring engine that runs on the Android side, by calling
 * methods on the current activity. Init gets the activity from UnityPlayer and calls initEngine.
 * Run sends a mode, the text and a user id through SetQue. Feed writes an AudioClip to a WAV file
 * and calls Start with that path. OnResult stores the reply in the static Result, deletes the
 * recordings folder and passes the reply to CoreEngine. Run, Feed and Delete all use mjo, which
 * only Init sets, so Init must come first.
 */
using LitJson;
using System.IO;
using UnityEngine;
using static FenraRa.AiEngine;

namespace TalnoRex
{
    /// <summary>
    /// 安卓发音改正系统
    /// </summary>
    public class AndroidSSound : MonoBehaviour
    {
        public delegate void CallBacks(string s);
        private AndroidJavaObject mjo;
        public static string Result;
        private static CallBacks mCalls;
        private static string savePath;

        private static AndroidSSound _instance;

        /// <summary>
        /// Returns the cached instance. Otherwise it looks for a scene object named SSManager,
        /// instantiating the prefab from Resources when none exists, and takes its AndroidSSound
        /// component.
        /// </summary>
        public static AndroidSSound Get
        {
            get 
            {
                if (_instance == null) 
                {
                    var A = GameObject.Find("SSManager");
                    if (A == null) 
                    {
                        A = Instantiate(Resources.Load<GameObject>("Preabs/SSManager"));
                    }
                   
                    _instance = A.GetComponent<AndroidSSound>();
                }

                return _instance;
            }
        }

        private void Awake()
        {
            // Whichever instance wakes last becomes the one Get returns.
            _instance = this;
        }

        public  void Init()
        {
            // savePath is set only here. Before Init it is null, Directory.Exists returns false
            // for null, and CleanData does nothing.
            savePath = Application.persistentDataPath + "/recordings";
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mjo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            mjo.Call("initEngine");
            Debug.Log("初始化完成！");
        }
        public void SetCallBack(CallBacks callback)
        {
            mCalls = callback;
        }
        public void Run(string inputText, RecordType type, string userID = "guest")
        {
            // A RecordType not listed in the switch leaves the mode empty and still sends it.
            string mode = "";
            switch (type)
            {
                case RecordType.WORD:
                    mode = "en.word.score";
                    break;
                case RecordType.SENTENCE:
                    mode = "en.sent.score";
                    break;
                case RecordType.PARAGRAPH:
                    mode = "en.pred.score";
                    break;
            }
            mjo.Call("SetQue", mode, inputText, userID);
        }
        public  void Feed(AudioClip clip)
        {
            // The engine receives the out path of the WAV file written here.
            WavUtility.FromAudioClip(clip, out string path, true, "recordings");
           
            mjo.Call("Start", path);
        }

       
        public void OnResult(string result)
        {
            Result = result;
            // Recordings are deleted before the result is forwarded, so the WAV written by Feed no
            // longer exists when CoreEngine sees the result.
            CleanData();
            Debug.Log("回调");
            CoreEngine.Get.startEngineCallback(result);
        }
        public  void Delete()
        {
            mjo.Call("Delete");
            mCalls = null;
            CleanData();
        }

        public void CleanData()
        {
            if (Directory.Exists(savePath))
            {
                Directory.Delete(savePath, true);
            }
        }
    }

}
