using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Android;
using FenraRa;
using System.IO;
using UnityEngine.Networking;

namespace TalnoRex
{
    public class GlobalControl : MonoBehaviour
    {
        private static GlobalControl _instance;
        public AudioSource _Bg_Audio;
        public AudioSource Effect_Audio;
        public AudioClip _bgClips;
        public AudioClip _Clip_Click;
        public AudioClip _Clip_Review;
        public AudioClip _Clip_Click2;
        public ADHint _Hint;
        public BtnsEasyFunc lowHint;
        public string phone;
        private bool isBegin;
        private float UseTime;
        public GameObject LoadingBar;
		List<string> PerMissionList = new List<string>
        {
            "android.permission.INTERNET",
			"android.permission.RECORD_AUDIO",
			"android.permission.INSTALL_PACKAGES",
            "android.permission.WRITE_EXTERNAL_STORAGE"
        };
        public static GlobalControl Get
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(GlobalControl)) as GlobalControl;
                    if (_instance == null)
                    {
                        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/GlobalControl"));
                        _instance = go.GetComponent<GlobalControl>();
                    }
                }
                return _instance;
            }
        }
        void GetPermission()
        {
            foreach (string per in PerMissionList)
            {
                if (!Permission.HasUserAuthorizedPermission(per)) Permission.RequestUserPermission(per);
            }
        }
        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            if (_instance==null)
            {
                _instance = this;
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
        // Start is called before the first frame update
        void Start()
        {
           
        }
        public void GameStart()
        {
#if (UNITY_ANDROID ||UNITY_IOS)
            InitLogger();
#endif
            ADHint.Get = _Hint;
            _deviceid = SystemInfo.deviceUniqueIdentifier;
            AiEngineManager.Instance.Init();
            GlobalRecordMark.Get.StartGame();
        }
        public void OpenLoad(bool active = true)
        {
            LoadingBar.SetActive(active);
        }
        public void TimeBegin(string book,string level)
        {
            isBegin = true;
            UseTime = 0;
            TKCardManager.Instance.SetUseCard(book,level);
            Debug.Log("--------开始计时---------");
        }
        public void StudyTimeOver()
        {
            isBegin = false;
            UpdateTime((int)UseTime,()=> {
                UseTime = 0;
            });
          
        }
        private void Update()
        {
            if (isBegin) UseTime += Time.deltaTime;
            if(IsSend)
            {
                time_sms -= Time.deltaTime;
                if(time_sms<=0)
                {
                    IsSend = false;
                }
            }
        }
        public void BgStart()
        {
            _Bg_Audio.clip = _bgClips;
            _Bg_Audio.Play();
        }
        public void BgStop()
        {
            _Bg_Audio.Stop();
        }
        public void ReviewShow()
        {
            Effect_Audio.clip = _Clip_Review;
            Effect_Audio.Play();
        }
        public void SelectClick()
        {
            Effect_Audio.clip = _Clip_Click;
            Effect_Audio.Play();
        }
        public void BtnClick()
        {
            Effect_Audio.clip = _Clip_Click2;
            Effect_Audio.Play();
        }
        public void LowHint(string str)
        {
            lowHint.UpdateShow(str);
        }
        string fullPath;
        private void InitLogger()
        {
           fullPath = Application.persistentDataPath + @"/output.txt";
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
            if(Directory.Exists(fullPath.Replace(@"/output.txt","")))
            {
                File.Create(fullPath).Close();
                Application.logMessageReceived += logCallBack;
            }
            else
            {
                Debug.LogError("directory is not exist");
            }
        }
        void logCallBack(string condition,string stackTrace,LogType type)
        {
            if(File.Exists(fullPath))
            {
                using(StreamWriter writer=File.AppendText(fullPath))
                {
                    writer.WriteLine(condition);
                    writer.WriteLine(stackTrace);
                }
            }
        }
        float EyeTime;
        public void BeginEye()
        {
            StopCoroutine("TimeOver");
            EyeTime = TKData.Instance.EyeTip;
            if (EyeTime > 0)
            {
                StartCoroutine("TimeOver", (int)EyeTime);
            }
        }
        private IEnumerator TimeOver(int time)
        {
            for (int i = time; i > 0; i--)
            {
                yield return new WaitForSeconds(1);
            }
            ADHint.Get.SetHint("护眼提示：您已学习" + time / 60+"分钟是否休息一会儿？", true, () => {
                ADHint.Get.CloseHint();
                StartCoroutine("TimeOver", 300);
            }, "5分钟后",()=> {
                WantToQuit();
            },"退出");
        }
        public void OpenListen()
        {
            form =new WWWForm();
            InvokeRepeating("GetLoginState", 0, 300);
        }
        public void CloseListen()
        {
            CancelInvoke("GetLoginState");
        }
        public static string _account;
        private static string _safeKey;
        private static string _deviceid;
        private WWWForm form;
        public void GetLoginState()
        {
            if (_account != null)
            {
                string timestamp = Tools.GetTimeStamp();
                _safeKey = Tools.UserMd5(Constants.TKsecretid + timestamp);
                Debug.Log("检测登陆状态！");
                form = new WWWForm();
                form.AddField("safekey", _safeKey, System.Text.Encoding.UTF8);
                form.AddField("timestamp", timestamp, System.Text.Encoding.UTF8);
                form.AddField("account", _account,System.Text.Encoding.UTF8);
                form.AddField("deviceid", _deviceid, System.Text.Encoding.UTF8);
                StartCoroutine(SendPost(form));
            }
        }
        IEnumerator SendPost(WWWForm wForm)
        {
            WWW postData = new WWW(Constants.isUserLoggedIn,wForm);
            yield return postData;
            if (postData.error != null)
            {
                Debug.Log("<color=green>" + postData.error + "</color>");
                Debug.Log("网路错误");
                yield break;
            }
            else
            {
                string[] temparr = postData.text.Split('\n');
               JsonData postTemp = JsonMapper.ToObject(temparr[temparr.Length-1]);
                int errorid = int.Parse(postTemp["errorinfo"]["errorid"].ToString());
                if (errorid == 1)
                {
                    bool login = bool.Parse(postTemp["data"]["login"].ToString());
                    Debug.Log("[状态检测]" + postData.text);
                    if (login == false)
                    {
                        _Hint.SetHint("Your account has been logged in on another device, and you have been forced to log out.", false,  null, "", () => {
                            WantToQuit();
                        }, "确定");
                    }
                }
                else if (errorid == 11 || errorid == 12)
                {
                    Debug.Log("安全认证没通过");
                }
                else if (errorid == 21)
                {
                    Debug.Log("账号或密码错误");
                }
            }
        }
        public void WantToQuit()
        {
            if (!LoginManager.IsLogin) return;
            Debug.Log("退出软件");
            if (new_Engine.PhotonEngine.Instance != null && new_Engine.PhotonEngine.Instance.IsConnected())
            {
                new_Engine.PhotonEngine.Instance.DisConnected();
            }
            UpdateTime((int)UseTime, () => {
                UseTime = 0;
                SetUserState(13, TKData.Instance.account, () => {
                    TKQuit(() => {
                        Debug.Log("退出成功");
                        AppQuitClick();
                    });
                });
            });
        }
        private void OnApplicationFocus(bool focus)
        {
            if(LoginManager.IsLogin)
            {
                if (focus)
                {
                    Debug.Log("-------------回到游戏----------");
                    OnFocus();
                }
                else
                {
                    Debug.Log("------------切至后台---------");
                    FocusBack();
                }
            }
        }
        private void FocusBack()
        {
            GameModule game = FindObjectOfType<GameModule>();
            if (game != null)
                game.UpWebData(null);
            UpdateTime((int)UseTime, () => {
                UseTime = 0;
                SetUserState(13, _account, () =>
                {
                    TKQuit(()=> {
                        CloseListen();
                    });
                 });
            });
        }
        private void OnFocus()
        {
            BackLogin(() => {
                SetUserState(12, _account, () => {
                    OpenListen();
                });
            });
        }
        private void UpdateTime(int t,Action action=null)
        {
            if (!TKData.Instance.HasCard)
            {
                Debug.Log("当前没有卡！");
                action?.Invoke();
                return;
            }
            TKCardManager.Instance.UpdateCard(t,_account,action);
            Debug.Log("--------更新时间---------");
        }
        private void SetUserState(int code,string account, Action action = null)
        {
            string appsecret = "YOUR_APP_SECRET";
            string timestamp = Tools.GetTimeStamp();
            string sign = Tools.UserMd5(timestamp + appsecret);
            WWWForm form = new WWWForm();
            form.AddField("account", account, System.Text.Encoding.UTF8);
            form.AddField("timestamp", int.Parse(timestamp));
            form.AddField("sign", sign, System.Text.Encoding.UTF8);
            form.AddField("code", code);
            WWW w = new WWW(Constants.tkChangeStudentStateUrl, form);
            while (!w.isDone) { }
            if (string.IsNullOrEmpty(w.error))
            {
                action?.Invoke();
                JsonData _json = JsonMapper.ToObject(w.text);
                Debug.Log("[改变状态数据]-->" + w.text);
                int info = int.Parse(_json["code"].ToString());
               
                if (info ==  200)
                {
                    Debug.Log("签到成功");
                }
                else if (info == 201)
                {
                    Debug.Log("不能重复签到");
                }
                else if (info ==  202)
                {
                    Debug.Log("登陆成功");
                } 
                else if (info ==  203)
                {
                    Debug.Log("退出成功");
                }
                else if (info ==  204)
                {
                    Debug.Log("状态码错误");
                }
                else if (info ==  400)
                {
                    Debug.Log("签名错误");
                }
                else if (info ==  500)
                {
                    Debug.Log("单数格式不正确");
                }
                else
                {
                    Debug.Log("改变状态失败");
                }
            }
            else
            {
                action?.Invoke();
                Debug.Log("[set state error]" + code.ToString() + "    " + w.text);
            }
        }
        void TKQuit(Action action = null)
        {
            string timestamp = Tools.GetTimeStamp();
            string safeKey = Tools.UserMd5(Constants.TKsecretid + timestamp);
            WWWForm form = new WWWForm();
            form.AddField("safekey", safeKey, System.Text.Encoding.UTF8);
            form.AddField("timestamp", timestamp, System.Text.Encoding.UTF8);
            form.AddField("account", _account, System.Text.Encoding.UTF8);
            WWW w = new WWW(Constants.TKALogoutURL, form);
            while (!w.isDone) { }
            action?.Invoke();
            if (string.IsNullOrEmpty(w.error))
            {
                Debug.Log(w.text);
                JsonData json = JsonMapper.ToObject(w.text);
                int errorid = int.Parse(json["errorinfo"]["errorid"].ToString());
                if (errorid == 1)
                {
                    Debug.Log("退出成功");
                }
            }
            else
            {
                Debug.Log("[网络错误]" + w.error);
            }
        }
        void BackLogin(Action action = null)
        {
            string timestamp = Tools.GetTimeStamp();
            string safeKey = Tools.UserMd5(Constants.TKsecretid + timestamp);
            WWWForm form = new WWWForm();
            form.AddField("safekey", safeKey, System.Text.Encoding.UTF8);
            form.AddField("timestamp", timestamp, System.Text.Encoding.UTF8);
            form.AddField("account", _account,System.Text.Encoding.UTF8);
            form.AddField("deviceid",_deviceid);
            WWW w = new WWW(Constants.TKSpeedyLoginURL, form);

            while (!w.isDone) { }
            action?.Invoke();
            if (string.IsNullOrEmpty(w.error))
            {
                Debug.Log(w.text);
                JsonData json = JsonMapper.ToObject(w.text);
                int errorid = int.Parse(json["errorinfo"]["errorid"].ToString());
                if (errorid == 1)
                {
                    Debug.Log("登录成功");
                }
            }
            else
            {
                Debug.Log("[网络错误]" + w.error);
            }
        }
        bool IsSend;
        float time_sms;
        public void SendSms(string phone, Action action = null)
        {
            if (IsSend)
            {
                LowHint("发送短信时间要间隔120秒,请"+(int)time_sms+"秒后尝试");
                return;
            }
            string timestamp = Tools.GetTimeStamp();
            string url = Constants.SendSms;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("safekey", Tools.UserMd5(Constants.TKsecretid + timestamp));
            dic.Add("timestamp", timestamp);
            dic.Add("phone", phone);
            StartCoroutine(WebTools.SendData(url, dic, (str) => {
                Debug.Log("短信验证：" + str);
                int error =int.Parse( JsonMapper.ToObject(str)["errorinfo"]["errorid"].ToString());
                if (error == 1)
                {
                    LowHint("短信发送成功");
                    IsSend = true;
                    time_sms = 120;
                    action?.Invoke();
                }
                else if(error==21)
                {
                    LowHint("发送短信时间要间隔120秒");
                }
                else
                {
                    LowHint("手机号错误或不存在");
                }
            }));
        }
        public void JudeSms(string phone, string code,Action<bool> action=null)
        {
            string timestamp = Tools.GetTimeStamp();
            string url = Constants.CheckSms;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("safekey", Tools.UserMd5(Constants.TKsecretid + timestamp));
            dic.Add("timestamp", timestamp);
            dic.Add("phone", phone);
            dic.Add("code", code);


            StartCoroutine(WebTools.SendData(url, dic, (str) => {
                Debug.Log("短信认证：" + str);
                JsonData json= JsonMapper.ToObject(str);
                int error = int.Parse(json["errorinfo"]["errorid"].ToString());
                if (error == 1)
                {
                    action?.Invoke(true);
                }
                else
                {
                    LowHint(json["errorinfo"]["error"].ToString());
                    action?.Invoke(false);
                }
            }));
        }
        public void ReCardData(Action action = null)
        {
            string timestamp = Tools.GetTimeStamp();
            string url = Constants.TKSpeedyLoginURL;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("safekey", Tools.UserMd5(Constants.TKsecretid + timestamp));
            dic.Add("timestamp", timestamp);
            dic.Add("account", TKData.Instance.account);
            dic.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
            StartCoroutine(WebTools.SendData(url, dic, (str) => {
                Debug.Log("账号信息：" + str);
                JsonData json = JsonMapper.ToObject(str);
                int error = int.Parse(json["errorinfo"]["errorid"].ToString());
                if (error== 1)
                {
                    TKData.Instance.SetCardData(JsonUtility.FromJson<PhoneData>(json["data"].ToJson()));
                    action?.Invoke();
                }
            }));
        }
        public void Logout()
        {
            if (_account != null)
            {
                FocusBack();
            }
        }
        public void AppQuitClick()
        {
            AiEngineManager.Instance.DeleteEngin();
            Application.Quit();
        }
    }
}
