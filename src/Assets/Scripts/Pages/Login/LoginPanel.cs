/*
 * Drives the login page in two layouts chosen by Constants.IsYun. In that mode onLogin hands the
 * account and an MD5 of the password to LoginTools.Login; otherwise the user picks
 * account-and-password or phone-and-SMS entry, and APLogin or PLogin post a request signed with an
 * MD5 of the secret id plus a timestamp. A successful reply marks the user online, requests a
 * login code and loads student data, and only then runs LoginSuccess, which stores card time,
 * switches to the Loading page and sets the global login flags. Update runs the hint timer and the
 * 120-second SMS cooldown.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TalnoRex;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using TMPro;
using new_Engine;

public class LoginPanel : MonoBehaviour
{
    public LoginTools loginTools;


    public Text versionText;

    [SerializeField]
    private Text _accountInputText;
    [SerializeField]
    private InputField _passwordInputText;
    [SerializeField]
    private Text _infoText;

    public Image loginButtonImage;
    public GameObject errorPopup;
    public GameObject speedyLoginPanel;
    public GameObject TKYUNLogin;
    public GameObject TKLogin;

    public GameObject select_AP;
    public GameObject select_P;
    public GameObject show_AP;
    public GameObject show_P;
    public GameObject IG_AP;
    public GameObject IG_P;
    public GameObject RegisterBar;
    public GameObject HintBar;
    public Text info_hint;


    public InputField input_account;
    public InputField input_password;
    public InputField input_phone;
    public InputField input_sms;
    public Button GetSmsBtn;
    public TextMeshProUGUI GetSmsTex;
    public Button LoginBtn;
    /// <summary>
    /// Seconds left before the non-Yun hint bar hides itself; ErrorPopUp sets it to 3 when showing
    /// a message and to 0 when hiding.
    /// </summary>
    private float time_infohint=0;
    private bool isShowVersion = true;

    private bool IsSend = false;

    private float time_sms = 0;
    /// <summary>
    /// True for account-and-password entry, false for phone-and-SMS; set by ShowAPBar and read by
    /// OnLoginClick.
    /// </summary>
    private bool IsAP = true;

    public GameObject ErroHint;
    public Text erroTex;

    private string _account = null;

    // Start is called before the first frame update
    void Start()
    {
        versionText.text = Application.version;
    }

    // Update is called once per frame
    void Update()
    {
        // Counts the hint down only while it is non-negative, so a shown message closes after
        // about 3 seconds.
        if (time_infohint >= 0)
        {
            time_infohint -= Time.deltaTime;
            if (time_infohint <= 0)
            {
                ErrorPopUp("", false);
            }
        }
        if (IsSend)
        {
            time_sms -= Time.deltaTime;
            // The countdown shows whole seconds by truncation, e.g. 119.6 seconds left displays as
            // 119.
            GetSmsTex.text = ((int)time_sms).ToString();
            if (time_sms <= 0)
            {
                IsSend = false;
                GetSmsTex.text = "重新获取";
                GetSmsBtn.interactable = true;
            }
        }
    }
    private void OnEnable()
    {
        AppMain.Get.mainGroup.SetActive(false);
        ErrorPopUp("", false);

        // The version check runs at most once per panel instance, only before any login and never
        // in Yun mode; the flag is cleared even when the check was skipped.
        if (!LoginTools.isLogin)
        {
            //判断是否是联网状态下
            if (isShowVersion && !Constants.IsYun)
            {
                StartCoroutine(WebData.VerUpdate());
            }
            isShowVersion = false;
        }
        LoginInit();
    }

    /// <summary>
    /// 错误弹窗
    /// </summary>
    /// <param name="pMessage">弹窗信息</param>
    /// <param name="pOpen">默认显示，false关闭弹窗</param>
    public void ErrorPopUp(string pMessage, bool pOpen=true)
    {
        // Yun mode shows a modal popup with no timer, while the other mode uses the hint bar,
        // which Update hides 3 seconds after it opens.
        if (Constants.IsYun)
        {
            _infoText.text = pMessage;
            errorPopup.SetActive(pOpen);
        }
        else
        {
            info_hint.text = pMessage;
            HintBar.SetActive(pOpen);
            time_infohint = pOpen ? 3 : 0;
        }
        
    }
    /// <summary>
    /// 登录按钮
    /// </summary>
    public void onLogin()
    {
        if (Constants.IsYun)
        {   //禁止多次点击登录按钮
            // The button stays disabled until LoginTools.Login calls back, so repeated clicks
            // start no further logins meanwhile; the password is passed on only as its MD5.
            loginButtonImage.GetComponent<Button>().interactable = false;//意思是按钮设置为false
            string md5Str = Tools.UserMd5(_passwordInputText.text);
            loginTools.Login(_accountInputText.text, md5Str, (b) => {
                Debug.Log("登录回调");
                //移动端-恢复登录按钮点击
                loginButtonImage.GetComponent<Button>().interactable = true;
            });
            //清空一下报错信息
            ErrorPopUp("", false);
        }
        else
        {
            OnLoginClick();
        }
        
    }
    private void LoginInit()
    {
        // Exactly one of the two login layouts is active; the non-Yun layout always starts in
        // account-and-password mode with empty fields.
        TKYUNLogin.SetActive(Constants.IsYun);
        TKLogin.SetActive(!Constants.IsYun);
        if (!Constants.IsYun)
        {
            ShowAPBar(true);
        }
    }
    /// <summary>
    /// Passing true shows the account-and-password inputs and the tab for switching to phone mode;
    /// false does the opposite. Every switch clears all fields and cancels a running SMS cooldown.
    /// </summary>
    private void ShowAPBar(bool b)
    {
        show_AP.SetActive(b);
        select_AP.SetActive(!b);
        IG_AP.SetActive(b);

        show_P.SetActive(!b);
        select_P.SetActive(b);
        IG_P.SetActive(!b);

        IsAP = b;

        InputInit();
    }
    private void InputInit()
    {
        input_account.text = "";
        input_password.text = "";
        input_phone.text = "";
        input_sms.text = "";
        GetSmsTex.text = "获取验证码";
        IsSend = false;
        GetSmsBtn.interactable = true;
    }
    public void SelectAP()
    {
        ShowAPBar(true);
    }
    public void SelectP()
    {
        ShowAPBar(false);
    }
    private void OnLoginClick()
    {
        if(IsAP)
        {
            APLogin();
        }
        else
        {
            PLogin();
        }
    }
    private void APLogin()
    {
        _account = input_account.text;
        string _password = input_password.text;
        // Both fields must be non-empty before anything is sent; the button is disabled only after
        // this check passes and is re-enabled at the end of SendLogin.
        if (string.IsNullOrEmpty(_account) || string.IsNullOrEmpty(_password))
        {
            ErrorPopUp("账户名或密码不能为空",true);
            return;
        }

        string TimeStampStr = Tools.GetTimeStamp(true);
        // The safe key is the MD5 of the secret id followed by the same timestamp sent alongside
        // it, so both form fields come from this one GetTimeStamp call.
        string SafeKeyStr= Tools.UserMd5(Constants.TKsecretid + TimeStampStr);

        string deviceId = SystemInfo.deviceUniqueIdentifier;

        WWWForm form = new WWWForm();
        form.AddField("safekey", SafeKeyStr, Encoding.UTF8);
        form.AddField("timestamp", TimeStampStr, Encoding.UTF8);
        form.AddField("account", _account, Encoding.UTF8);
        form.AddField("password", Tools.UserMd5(_password), Encoding.UTF8);
        form.AddField("deviceid", deviceId, Encoding.UTF8);
        LoginBtn.interactable = false;
        StartCoroutine(SendLogin(form));
    }
    private IEnumerator SendLogin(WWWForm form)
    {
        WWW www = new WWW(Constants.TKLoginURL, form);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[请求登录]:" + www.text);
            // Only the last line of the reply is parsed as JSON; for a reply of two lines, only
            // the second is read.
            string[] strs = www.text.Split('\n');
            JsonData jd = JsonMapper.ToObject(strs[strs.Length - 1]);
            //登陆结果
            int state = int.Parse(jd["errorinfo"]["errorid"].ToString());
            // Error id 1 means success; 11 and 12 are reported as a failed safety check, 21 as a
            // wrong account or password, and 22 as a session active on another device.
            if (state == 1)
            {
                Data.LoadLoginData(www.text);
                _account = Data.loginData.data.account;
                //更改在线状态
                StartCoroutine(WebData.SetUserState(12, _account));
                // The login-code request runs alongside the online-state update started just above
                // and the student-data load below; LoginSuccess waits only for the student data.
                StartCoroutine(LoginCode());

                //请求班级信息，读取班级课程，下载课程
                StartCoroutine( WebData.GetStudentData(_account, () => 
                {
                    GlobalDetection.Get.PhoneNumber = Data.loginData.data.phone=="NULL"?"": Data.loginData.data.phone;
                    LoginSuccess();
                }));
            }
            else
            {
                if(state==11|| state==12)
                {
                    ErrorPopUp("Safety certification failed." + "<color=#FF4F00>" + " Please re-enter." + "</color>", true);
                }
                else if(state==21)
                {
                    ErrorPopUp("Invalid Username or password." + "<color=#FF4F00>" + " Please re-enter." + "</color>", true);
                }
                else if(state==22)
                {
                    ErrorPopUp("<color=#FF4F00>" + "This account is currently logged in on another device." + "</color>", true);
                }
            }
        }
        else
        {
            ErrorPopUp("网络错误", true);
        }
        // Reached on success, failure and network error alike, so the button is re-enabled one
        // frame after any reply.
        yield return 0;
        LoginBtn.interactable = true;
    }
    /// <summary>
    /// Requests an SMS code for the entered phone number, signed the same way as the logins. Only
    /// error id 1 starts the 120-second cooldown and locks the button; id 21 means the previous
    /// send was too recent, and any other id is shown as a wrong or unknown number.
    /// </summary>
    public void GetSms()
    {
        if (string.IsNullOrEmpty(input_phone.text))
        {
            ErrorPopUp("手机号为空", true);
            return;
        }
        //得到时间戳
        string TimeStampStr = Tools.GetTimeStamp(true);
        //构建url
        string SmsUrl = Constants.SendSms;
        //设置参数
        Dictionary<string,string> dir=new Dictionary<string, string>();
        dir.Add("safekey", Tools.UserMd5(Constants.TKsecretid + TimeStampStr));
        dir.Add("timestamp", TimeStampStr);
        dir.Add("phone", input_phone.text);
        StartCoroutine(WebTools.SendData(SmsUrl, dir, (str) => {
            Debug.Log("短信验证：" + str);
            string errorId = JsonMapper.ToObject(str)["errorinfo"]["errorid"].ToString();
            int state = int.Parse(errorId);
            if (state == 1)
            {
                ErrorPopUp("短信发送成功", true);
                IsSend = true;
                time_sms = 120;
                GetSmsBtn.interactable = false;
                return;
            }
            if (state ==21)
            {
                ErrorPopUp("发送短信时间要间隔120秒", true);
            }
            else
            {
                ErrorPopUp("手机号错误或不存在", true);
            }
        }));
    }
    /// <summary>
    /// Logs in with phone and SMS code. The button is disabled before the request and re-enabled
    /// only on failure; on success it stays disabled while the page moves to Loading.
    /// </summary>
    private void PLogin()
    {
        string phone=input_phone.text;
        string sms= input_sms.text;
        if (string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(sms))
        {
            ErrorPopUp("手机号或验证码不能为空", true);
            return;
        }
        LoginBtn.interactable = false;
        //得到时间戳
        string TimeStampStr = Tools.GetTimeStamp(true);
        //获取设备码
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        //构建url
        string LoginSms = Constants.LoginSms;
        //设置参数
        Dictionary<string, string> dir = new Dictionary<string, string>();
        dir.Add("safekey", Tools.UserMd5(Constants.TKsecretid + TimeStampStr));
        dir.Add("timestamp", TimeStampStr);
        dir.Add("phone", phone);
        dir.Add("code", sms);
        dir.Add("deviceid", deviceId);
        StartCoroutine(WebTools.SendData(LoginSms, dir, (str) => {
            Debug.Log(str);
            Data.LoadLoginData(str);
            _account = Data.loginData.data.account;
            JsonData jsonData = JsonMapper.ToObject(str);
            int state = int.Parse(jsonData["errorinfo"]["errorid"].ToString());
            if (state == 1)
            {
                ///成功修改为在线状态，设置界面点击退出后，修改为离线状态
                StartCoroutine(WebData.SetUserState(12, _account));

                StartCoroutine(LoginCode());

                StartCoroutine( WebData.GetStudentData(_account, () => 
                {
                    GlobalDetection.Get.PhoneNumber = phone;
                    LoginSuccess();
                }));
            }
            else
            {
                ErrorPopUp(jsonData["errorinfo"]["error"].ToString(), true);
                LoginBtn.interactable = true;
                return;
            }
        }));
    }
    /// <summary>
    /// 登录成功处理事件
    /// </summary>
    private void LoginSuccess()
    {
        //增加记录学生的登陆状态
        if (Data.loginData.data.card.Count>0)
        {
            // Remaining time comes from the first card only, parsed from text; with no cards
            // Data.resiTime keeps its previous value.
            Data.resiTime = float.Parse(Data.loginData.data.card[0].timeleft);
        }
        TKCardManager.Instance.SetData(Data.loginData.data.card);

        LoadingPanel.isLoad = true;
        PageManager.Get.ChangePage(Constants.AppPage.Loading);
        
        // Setting LoginTools.isLogin also stops OnEnable from running the version check again if
        // this page reappears.
        LoginTools.isLogin = true;
        GlobalDetection.isLogin = true;

        //离线消息，调用接口记录学生登录状态
        OfflineMessage._account = _account;
        OfflineMessage.instance.OpenListen();

        //上报学生游戏时长打点数据-初始化
        TKData_Sent.Get.Init();
    }
    /// <summary>
    /// 请求登录安全码
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoginCode()
    {
        //1.请求方法和参数
        WWWForm form = new WWWForm();
        // Posts the account with a timestamp to fetch a login code; when the reply's code is 200,
        // the inner data.code is stored through LoginTools.SetCode, while a network error is only
        // logged and stores nothing.
        form.AddField("account", _account, Encoding.UTF8);
        form.AddField("LoginTs", Tools.GetTimeStamp(true), Encoding.UTF8);
        WWW www = new WWW(Constants.LoginCodeURL, form);
        //2.截取响应
        yield return www;
        //3.响应处理方法
        if (www.error != null)
        {
            Debug.Log(www.error);
            yield break;
        }
        Debug.Log(www.text);
        JsonData jsonData = JsonMapper.ToObject(www.text);
        int code_one = int.Parse(jsonData["code"].ToString());
        if (code_one == 200)
        {
            LoginTools.SetCode(int.Parse(jsonData["data"]["code"].ToString()));
            Debug.Log("--------------------code值：" + LoginTools.CodeNum);
        }
    }

     void Errohint(string str)
     {
         erroTex.text = str;
         ErroHint.SetActive(true);
     }


}
