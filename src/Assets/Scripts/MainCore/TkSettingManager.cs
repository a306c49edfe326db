/*
 * Drives the personal settings screen. DataInit copies the user's profile and preferences from
 * TKData into the widgets, DisChange records later widget changes as strings in ChangeList, and on
 * quit Jude compares those strings with TKData to decide whether to ask about saving. Confirmed
 * differences are parsed back into TKData before MainManager saves. The same class opens the
 * game-selection panel through TKGameData and the daily count panel through TKSetTask. It also
 * handles the activation-code panel, logout and account deletion through timestamped web requests,
 * and a once-per-run warning about cards close to expiry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace TalnoRex
{
    //主界面
    public class TkSettingManager : MonoBehaviour
    {
        /// <summary>
        /// Static handle set in Awake, used by other screens such as the free-study book list.
        /// </summary>
        public static TkSettingManager Get;
        /// <summary>
        /// Taken from TKData.Instance on the first DataInit; null until then.
        /// </summary>
        private TKData _data;

        /// Data页面数据
        public RawImage HeadIcon;
        public Text UserName;
        public Text Account;
        public Text PhoneNumber;
        public Text OverTime;
        public Text LevelName;
        public GameObject SelfTaskOpen;
        public GameObject SelfTaskClose;
        public Text SelfTaskNum;

        /// <summary>
        /// Children are toggles named by eye-tip value; DataInit switches on the one whose name
        /// equals EyeTip.ToString().
        /// </summary>
        public Transform EyeData;
        public Transform SpeakData;
        public Toggle PrepareData;
        public Toggle ExerData;
        public Toggle MusicData;
        /// <summary>
        /// While true, DisChange ignores calls, so widget writes done by DataInit are not recorded
        /// as user edits.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Static, so the expiry badge appears at most once per run of the app, however often the
        /// screen opens.
        /// </summary>
        private static bool ShowHint = true;//开始提示过期课本

        /// <summary>
        /// Setting key to its new value as text, filled by DisChange and parsed back in Jude and
        /// DataChange.
        /// </summary>
        private Dictionary<string, string> ChangeList = new Dictionary<string, string>();
        /// <summary>
        /// The part of ChangeList whose values differ from TKData; rebuilt by every Jude call and
        /// read by DataChange.
        /// </summary>
        private Dictionary<string, string> DisList;

        /// Bar界面（包括游戏设置）
        public GameObject selfBar;
        public TKGameData gameBar;
        public TKSetTask SetTaskNumberBar;
        private void Awake()
        {
            Get = this;
        }
        public void OpenGame()
        {
            gameBar.Show();
        }
        public void OpenSelf()
        {
            // DataInit runs before the panel shows, so it displays current TKData values and
            // discards earlier unsaved edits.
            DataInit();
            selfBar.SetActive(true);
        }

        /// <summary>
        /// 更新手机号
        /// </summary>
        public void UpdatePhone()
        {
            PhoneNumber.text = "手机号：" + _data.phoneNumber;
        }

        /// <summary>
        /// 初始化界面所有设置
        /// </summary>
        public void DataInit()
        {
            isInit = true;
            /// 基础信息设置
            if (_data == null)
            {
                _data = TKData.Instance;
            }
            // 头像
            HeadIcon.texture = _data.headIcon;
            //名称
            UserName.text = _data.userName;
            //手机号
            PhoneNumber.text = "手机号：" + _data.phoneNumber;
            //账户
            Account.text = "账户：" + _data.account;
            //级别
            SetLevelName(_data.NowBook + " " + _data.NowLevel);
            Debug.Log("设置级别:" + _data.NowBook + " " + _data.NowLevel);

            ///功能设置
            //提示
            EyeData.Find(_data.EyeTip.ToString()).GetComponent<Toggle>().isOn = true;

            //打开预习
            PrepareData.isOn = _data.HasPrepare;
            Debug.Log("设置是否开启预习:" + _data.HasPrepare);
            //打开练习
            ExerData.isOn = _data.HasExer;
            Debug.Log("设置是否开启练习:" + _data.HasExer);
            //打开背景音乐
            MusicData.isOn = _data.HasMusic;
            Debug.Log("设置是否开启背景音乐:" + _data.HasMusic);
            // Clearing here drops everything recorded before, including edits left from a
            // cancelled session.
            ChangeList.Clear();

            /// 任务设置
            isInit = false;
            // isInit is already false here, so OpenSelfTask records the current HasSelfTask in
            // ChangeList; Jude does not count it, because it equals TKData. When HasSeverToday is
            // true, both task buttons are hidden and the count label is left as it was.
            if (TKData.Instance.HasSeverToday)
            {
                SelfTaskClose.gameObject.SetActive(false);
                SelfTaskOpen.gameObject.SetActive(false);
            }
            else
            {
                //是否设置个人任务
                Debug.Log("设置是否有个人任务:" + _data.HasSelfTask);
                OpenSelfTask(_data.HasSelfTask);
                //设置个人任务每天数量
                Debug.Log("设置个人任务数量:" + (_data.SelfTaskNumber));
                // A SelfTaskNumber of 3 shows as 3 followed by the unit text.
                SetTodayNum((_data.SelfTaskNumber) + "个单元");
            }
            //历史记录
            SetCardNumber();
        }

        /// <summary>
        /// 设置当前级别名称
        /// </summary>
        /// <param name="name"></param>
        public void SetLevelName(string name)
        {
            LevelName.text = name;
        }
        /// <summary>
        /// 设置当前显示的每天单元数量
        /// </summary>
        /// <param name="Num"></param>
        public void SetTodayNum(string Num)
        {
            SelfTaskNum.text = Num;
        }
        /// <summary>
        /// 打开设置数量
        /// </summary>
        public void OpenSetTaskNum()
        {
            // The panel receives the stored count and works out its scroll index itself.
            SetTaskNumberBar.SetData(TKData.Instance.SelfTaskNumber);
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void DisChange(string key, string value)
        {
            if (isInit)
            {
                return;
            }
            // Only the latest value per key is kept.
            if (!ChangeList.ContainsKey(key))
            {
                ChangeList.Add(key, value);
            }
            else
            {
                ChangeList[key] = value;
            }

        }

        //几个设置的客户端响应逻辑，都是存储在ChangeList里
        /// <summary>
        /// 是否个人任务设置修改
        /// </summary>
        /// <param name="active"></param>
        public void OpenSelfTask(bool active)
        {
            // Shows one of the two task buttons and records the choice as the text True or False
            // from bool.ToString.
            SelfTaskOpen.SetActive(active);
            SelfTaskClose.SetActive(!active);
            DisChange("HasSelfTask", active.ToString());
        }

        /// <summary>
        /// 眼睛提醒修改
        /// </summary>
        /// <param name="str"></param>
        public void ChangeEye(string str)
        {
            DisChange("EyeTip", str);
        }
        /// <summary>
        /// 说话提醒修改
        /// </summary>
        /// <param name="str"></param>
        public void ChangeSpeak(string str)
        {
        }
        /// <summary>
        /// 是否预习修改
        /// </summary>
        /// <param name="str"></param>
        public void ChangePrepare(string str)
        {
            DisChange("HasPrepare", str);
        }

        /// <summary>
        /// 是否练习修改
        /// </summary>
        /// <param name="str"></param>
        public void ChangeExer(string str)
        {
            DisChange("HasExer", str);
        }

        /// <summary>
        /// 是否背景音乐修改
        /// </summary>
        /// <param name="str"></param>
        public void ChangeMusic(string str)
        {
            DisChange("HasMusic", str);
        }

        /// <summary>
        /// 判断是否与表中数据不同
        /// </summary>
        /// <returns></returns>
        private bool Jude()
        {
            // DisList is rebuilt on each call, so a value changed and then changed back no longer
            // counts. If HasMusic is stored as true, a ChangeList value of False adds HasMusic and
            // True adds nothing.
            DisList = new Dictionary<string, string>();
            foreach (var item in ChangeList)
            {
                switch (item.Key)
                {
                    case "HasSelfTask":
                        // bool.Parse accepts True or False in any letter case and throws on other
                        // text, and EyeTip must be text float.Parse can read, so the Change
                        // methods must be called with such strings.
                        if (bool.Parse(item.Value) != (_data.HasSelfTask))
                        {
                            DisList.Add(item.Key, item.Value);
                        }
                        break;
                    case "EyeTip":
                        if (_data.EyeTip != float.Parse(item.Value))
                        {
                            DisList.Add(item.Key, item.Value);
                        }
                        break;
                    case "HasPrepare":
                        if (_data.HasPrepare != bool.Parse(item.Value))
                        {
                            DisList.Add(item.Key, item.Value);
                        }
                        break;
                    case "HasExer":
                        if (_data.HasExer != bool.Parse(item.Value))
                        {
                            DisList.Add(item.Key, item.Value);
                        }
                        break;
                    case "HasMusic":
                        if (_data.HasMusic != bool.Parse(item.Value))
                        {
                            DisList.Add(item.Key, item.Value);
                        }
                        break;
                }
            }
            if (DisList.Count > 0)
            {
                return true;
            }
            return false;
        }//判断是否修改
        /// <summary>
        /// 点击退出按钮 如果有数据修改会提示是否要保存修改；点击是会保存数据，点击否不保存直接返回界面；
        /// 如果数据未修改点击退出直接返回界面
        /// </summary>
        public void QuitOnClick()
        {
            // Jude must run before DataChange, since DataChange applies only what Jude left in
            // DisList.
            if (Jude())
            {
                ADHint.Get.SetHint("是否保存修改？", true, () =>
               {
                   // TKData is updated before MainManager.SaveSetData is called.
                   DataChange();
                   selfBar.SetActive(false);
                   MainManager.Get.SaveSetData();
               }, "是", () =>
               {
                   selfBar.SetActive(false);
               }, "否");
            }
            else
            {
                selfBar.SetActive(false);
            }
        }

        /// <summary>
        /// 将保存在字典中的数据更改到表中数据里，用于激活账户需要
        /// 关闭弹窗之后，关闭账户就不需要数据更改了
        /// </summary>
        private void DataChange()
        {
            // Keys other than the five handled ones are ignored, as they are in Jude.
            foreach (var item in DisList)
            {
                switch (item.Key)
                {
                    case "HasSelfTask":
                        _data.HasSelfTask = bool.Parse(item.Value);
                        break;
                    case "EyeTip":
                        _data.EyeTip = float.Parse(item.Value);
                        break;
                    case "HasPrepare":
                        _data.HasPrepare = bool.Parse(item.Value);
                        break;
                    case "HasExer":
                        _data.HasExer = bool.Parse(item.Value);
                        break;
                    case "HasMusic":
                        _data.HasMusic = bool.Parse(item.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// 激活卡 关闭账号
        /// </summary>


        public void OpenCDKBar()
        {
            // OpenSelf first rebuilds and shows the settings panel, so the activation panel opens
            // on top of it.
            OpenSelf();
            OpenCDK();
        }
        /// <summary>
        /// 设置历史记录
        /// </summary>
        public void SetCardNumber()
        {
            Debug.Log("设置卡权限");
            //提示过期课本
            if (TKData.Instance.HasCard)
            {
                // Counts cards that the card manager recognises and reports as due; cards it does
                // not know are skipped.
                int count = 0;
                foreach (var item in TKData.Instance.UserData.card)
                {
                    if (TKCardManager.Instance.HasCard(item))
                    {
                        Debug.Log("[card]:" + item.id + ";Date:" + item.endtime + ";left:" + item.timeleft);
                        if (TKCardManager.Instance.IsDue(item))
                        {
                            count++;
                        }
                    }
                }
                // With two due cards the badge text carries the number 2. ShowHint then blocks the
                // badge until the app restarts; while no card is due, it stays allowed.
                if (count > 0 && ShowHint)
                {
                    OverTime.transform.GetChild(0).gameObject.SetActive(true);
                    OverTime.transform.GetChild(0).GetComponentInChildren<Text>().text = "快到期" + count + "张";
                    ShowHint = false;
                }
            }

        }

        /// <summary>
        /// 点击激活账户按钮打开
        /// </summary>
        #region CDK
        public GameObject Bar;
        public InputField code;

        /// <summary>
        /// 打开账户输入条
        /// </summary>
        public void OpenCDK()
        {
            // Child 0 is the input view. Child 1 is hidden each time the panel opens and again by
            // the success and code-error branches in Activate.
            Bar.SetActive(true);
            Bar.transform.GetChild(0).gameObject.SetActive(true);
            Bar.transform.GetChild(1).gameObject.SetActive(false);
        }

        /// <summary>
        /// 提交激活,激活账户
        /// </summary>
        public void Activate()
        {
            string timestamp = Tools.GetTimeStamp();
            string url = Constants.Activate;
            Dictionary<string, string> Param = new Dictionary<string, string>();
            // The safekey is Tools.UserMd5 of Constants.TKsecretid plus the same timestamp sent
            // alongside it, so both fields must come from one GetTimeStamp call.
            Param.Add("safekey", Tools.UserMd5(Constants.TKsecretid + timestamp));
            Param.Add("timestamp",timestamp);
            Param.Add("serialnumber", code.text);
            Param.Add("account", TKData.Instance.account);

            StartCoroutine(WebTools.SendData(url, Param, (str) =>
            {
                Debug.Log(str);
                int errors = int.Parse(LitJson.JsonMapper.ToObject(str)["errorinfo"]["errorid"].ToString());
                // errorid 1 is success, and 13 and 14 get their own hints. Any other value only
                // shows a retry hint and leaves the panel and input as they are.
                if (errors == 1)
                {
                    GlobalControl.Get.LowHint("激活成功");
                    Bar.transform.GetChild(1).gameObject.SetActive(false);
                    // Card data is refreshed through GlobalControl, and the code field is emptied
                    // only on success.
                    GlobalControl.Get.ReCardData();
                    Bar.SetActive(false);
                    code.text = "";
                }
                else if (errors == 13)
                {
                    GlobalControl.Get.LowHint("序列号错误");
                    Bar.transform.GetChild(1).gameObject.SetActive(false);
                }
                else if (errors == 14)
                {
                    GlobalControl.Get.LowHint("序列号已被使用");
                    Bar.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    GlobalControl.Get.LowHint("网络错误或序列号错误,请重试");
                }
            }));
        }
        /// <summary>
        /// 黄色按钮  退出当前账号
        /// </summary>
        public void Logout()
        {
            // TKData is reset before the login scene loads.
            TKData.DataInit();
            TKSceneManager.Get.LoadLogin();
        }

        /// <summary>
        /// 红色按钮  账户注销 删除账户
        /// </summary>
        public void CloseAccount()
        {
            string timestamp = Tools.GetTimeStamp();
            string url = Constants.RevokeUser;
            Dictionary<string, string> Param = new Dictionary<string, string>();
            Param.Add("safekey", Tools.UserMd5(Constants.TKsecretid + timestamp));
            Param.Add("timestamp", timestamp);
            Param.Add("account", TKData.Instance.account);

            StartCoroutine(WebTools.SendData(url, Param, (str) =>
            {
                Debug.Log(str);
                LitJson.JsonData json = LitJson.JsonMapper.ToObject(str);
                int errors = int.Parse(json["errorinfo"]["errorid"].ToString());
                if (errors == 1)
                {
                    GlobalControl.Get.LowHint("账号已注销");
                    // GlobalControl._account is cleared first; Logout then resets TKData and loads
                    // the login scene.
                    GlobalControl._account = null;
                    Logout();
                }
                else
                {
                    GlobalControl.Get.LowHint("网络错误或信息错误,请重试");
                    Debug.Log(json["errorinfo"]["error"].ToString());
                }
            }));
        }
        #endregion

        /// <summary>
        /// 打开原生设置界面
        /// </summary>
        public void OpenSelfSetting()
        {
            // Creates a Java object of the named activity class through AndroidJavaObject and
            // calls its static toSelfSetting method.
            AndroidJavaObject activityClass = new AndroidJavaObject("com.valdenor.myandroidtool.MainActivity");
            activityClass.CallStatic("toSelfSetting");
        }
    }
}
