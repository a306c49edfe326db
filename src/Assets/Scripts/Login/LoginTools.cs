/*
 * Logs an account in against a web service. Login builds a form signed with the MD5 of the secret
 * id plus a timestamp, and SendPost parses the reply and finds the course card named by
 * Constants.Card. SendPost then checks the card's permission, remaining time and end date, and
 * fetches student data before LoginSuccess switches to the loading page. The request values stay
 * in instance fields, so the later user-state call and LoginCode reuse the same account. Failures
 * go through LoginError, and the optional callback reports true or false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.Networking;
using UnityEngine.Events;
using System;

public class LoginTools : MonoBehaviour
{

    private string _safeKey;

    private string _timestamp;

    private string _account;

    private string _password;

    private string _deviceid;

    /// <summary>
    /// Cached singleton filled lazily by Get; nothing assigns it in Awake, so it stays null until
    /// the first Get finds a scene instance.
    /// </summary>
    private static LoginTools instance;

    public LoginPanel loginPanel;

    public static bool isLogin = false;


    /// <summary>
    /// Set by LoginCode from the server reply or by SetCode; CodeNum reads "0" until either runs.
    /// </summary>
    private static int _codenum;
    public static string CodeNum
    {
        get
        {
            return _codenum.ToString();
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public static LoginTools Get
    {
        get
        {
            // FindObjectOfType gives null when no LoginTools exists, so the search repeats on each
            // call until one is found.
            if (instance == null)
            {
                instance = FindObjectOfType<LoginTools>();
            }
            return instance;
        }
    }

    /// <summary>
    /// 存储登录信息
    /// </summary>
    /// <param name="pAccount"></param>
    /// <param name="pPassword"></param>
    private void SavePlayerLoginInfo(string pAccount, string pPassword)
    {

        PlayerPrefs.SetString(Constants.ppLoginAccount, pAccount);
        PlayerPrefs.SetString(Constants.ppLoginPassword, pPassword);
    }

    /// <summary>
    /// Reads no saved values; it only shows the login page and picks the entry mode, Book in the
    /// IsYun build and Class otherwise.
    /// </summary>
    public void LoadPlayerLoginInfo()
    {
        PageManager.Get.ChangePage(Constants.AppPage.Login);
        if (Constants.IsYun)
            Director.inType = Director.InType.Book;
        else
            Director.inType = Director.InType.Class;
    }

    public void ClearPlayerLoginInfo()
    {
        PlayerPrefs.SetString(Constants.ppLoginAccount, "");
        PlayerPrefs.SetString(Constants.ppLoginPassword, "");
    }

    public void Login(string pAccount, string pPassword, Action<bool> action = null)
    {
        // An empty account or password fails at once with a callback of false, and no request is
        // sent.
        if (pAccount.Length == 0 || pPassword.Length == 0)
        {
            LoginError("账户名或密码不能为空");
            action?.Invoke(false);
            return;
        }
        _timestamp = Tools.GetTimeStamp(true);
        // The safekey is the MD5 of the secret id joined with the same timestamp sent in the form,
        // so both must come from this one call.
        _safeKey = Tools.UserMd5(Constants.TKsecretid + _timestamp);
        _account = pAccount;
        _password = pPassword;
        _deviceid = SystemInfo.deviceUniqueIdentifier;
        WWWForm form = new WWWForm();
        form.AddField("safekey", _safeKey, System.Text.Encoding.UTF8);
        form.AddField("timestamp", _timestamp, System.Text.Encoding.UTF8);
        form.AddField("account", _account, System.Text.Encoding.UTF8);
        form.AddField("password", _password, System.Text.Encoding.UTF8);
        form.AddField("deviceid", _deviceid, System.Text.Encoding.UTF8);
        StartCoroutine(SendPost(form, Constants.TKLoginURL, action));
    }


    /// <summary>
    /// Variant without a password, posted to the speedy login URL. It passes no callback, so its
    /// outcome shows only through LoginError or LoginSuccess.
    /// </summary>
    public void Login(string pAccount)
    {

        if (pAccount.Length == 0)
        {
            Debug.Log("账户名或密码不能为空");
            return;
        }
        _timestamp = Tools.GetTimeStamp(true);
        _safeKey = Tools.UserMd5(Constants.TKsecretid + _timestamp);
        _account = pAccount;        
        _deviceid = SystemInfo.deviceUniqueIdentifier;
        WWWForm form = new WWWForm();
        form.AddField("safekey", _safeKey, System.Text.Encoding.UTF8);
        form.AddField("timestamp", _timestamp, System.Text.Encoding.UTF8);
        form.AddField("account", _account, System.Text.Encoding.UTF8);
        form.AddField("deviceid", _deviceid, System.Text.Encoding.UTF8);
        StartCoroutine(SendPost(form, Constants.TKSpeedyLoginURL, null));
    }

    private IEnumerator SendPost(WWWForm wForm, string url, Action<bool> action = null)
    {
        // Yielding the WWW suspends the coroutine until the response or a network error arrives.
        WWW postData = new WWW(url, wForm);
        yield return postData;
        Debug.Log("[postData]-->" + postData.text);
        if (postData.error != null)
        {
            Debug.Log(postData.error);
            LoginError("网络错误");
            action?.Invoke(false);
        }
        else
        {
            // Only the last line of the body is parsed as JSON. For a body of "notice\n{...}",
            // only the object after the newline is used.
            string[] txtAr = postData.text.Split('\n');
            JsonData jsonObj = JsonMapper.ToObject(txtAr[txtAr.Length - 1]);
            // Id 1 is success, and ids 11/12, 21 and 22 map to the messages below. Any other id
            // falls through with no message and no callback.
            int errID = int.Parse(jsonObj["errorinfo"]["errorid"].ToString());


            if (errID == 1)
            {
                CoreEngine.isQuit = false;
                Debug.Log("Login OK.");
                LoginData.DataObj.CardObj card = null;
                // A reply that cannot be parsed, or has no matching card, leaves card null and is
                // reported below as missing permission.
                try
                {
                    Data.LoadLoginData(postData.text);
                    card = Data.loginData.data.Card(Constants.Card);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }

                if (card != null)
                {
                    // In the IsYun build, only a card whose id equals this fixed value may log in.
                    if (card.id != "TKAIYUN" && Constants.IsYun == true)
                    {
                        LoginError("<color=#FF4F00>This account does not have login permission.</color>");
                        action?.Invoke(false);
                        yield break;
                    }
                    // authsoft defaults to 3 so the IsYun build always passes; other builds need a
                    // server value of at least 2.
                    int authsoft = 3;
                    if (!Constants.IsYun)
                    {
                        authsoft = int.Parse(jsonObj["data"]["authsoft"].ToString());
                    }
                    if (authsoft < 2)
                    {
                        action?.Invoke(false);
                        LoginError("请学校联系总部，升级加密方案");
                        yield break;
                    }
                    string timelenght = card.endtime;
                    // timeleft is kept as a float in Data.resiTime and compared as an int below. A
                    // value of 0 or less rejects the login before the end date is looked at.
                    Data.resiTime = float.Parse(card.timeleft);
                    DateTime dt = Tools.GetDateTime(timelenght);
                    Debug.Log(card.id + ":" + card.endtime);
                    if (int.Parse(card.timeleft) <= 0)
                    {
                        LoginError("<color=#FF4F00>The course time of this account has run out.</color>");
                        action?.Invoke(false);
                    }
                    else if (dt >= DateTime.Now)
                    {
                        // Login succeeds only when time remains and the card's end time has not
                        // passed. The three requests start together, but only the student-data
                        // callback calls LoginSuccess and reports true.
                        StartCoroutine(WebData.SetUserState(12, _account, null, null));

                        StartCoroutine(WebData.GetStudentData(_account,()=> {
                            LoginSuccess();
                            action?.Invoke(true);
                        }));
                        StartCoroutine(LoginCode());
                    }
                    else
                    {
                        LoginError("<color=#FF4F00>The course code of this account has expired.</color>");
                        action?.Invoke(false);
                    }
                }
                else
                {
                    LoginError("<color=#FF4F00>This account does not have login permission.</color>");
                    action?.Invoke(false);
                }
            }
            else if (errID == 11 || errID == 12)
            {
                action?.Invoke(false);
                LoginError("Safety certification failed.<color=#FF4F00> Please re-enter.</color>");

            }
            else if (errID == 21)
            {
                action?.Invoke(false);
                LoginError("Invalid Username or password.<color=#FF4F00> Please re-enter.</color>");

            }
            else if (errID == 22)
            {
                action?.Invoke(false);
                LoginError("<color=#FF4F00>This account is currently logged in on another device.</color>");
            }


        }
    }


    /// <summary>
    /// Posts the account with a fresh timestamp. When the reply code is 200, it stores data.code in
    /// _codenum; errors and other codes only log and keep the old value.
    /// </summary>
    private IEnumerator LoginCode()
    {
        WWWForm form = new WWWForm();
        form.AddField("account", _account, System.Text.Encoding.UTF8);
        form.AddField("LoginTs", Tools.GetTimeStamp(true), System.Text.Encoding.UTF8);
        WWW www = new WWW(Constants.LoginCodeURL, form);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.text);
            JsonData jsonObj = JsonMapper.ToObject(www.text);
            if (int.Parse(jsonObj["code"].ToString()) == 200)
            {
                _codenum = int.Parse(jsonObj["data"]["code"].ToString());
                Debug.Log("--------------------code值：" +_codenum);
            }
        }
    }

    public static void SetCode(int code)
    {
        _codenum = code;
    }

    private void LoginSuccess()
    {
        // Switches to the loading page and raises both login flags. OfflineMessage._account must
        // be set before OpenListen, because the first state check runs immediately and sends
        // nothing while the account is null.
        LoadingPanel.isLoad = true;
        PageManager.Get.ChangePage(Constants.AppPage.Loading);
        isLogin = true;
        GlobalDetection.isLogin = true;
        OfflineMessage._account = _account;
        OfflineMessage.instance.OpenListen();
        TKData_Sent.Get.Init();
    }

    /// <summary>
    /// 更新时间
    /// </summary>
    private void UpdateTime()
    {
        // Calls WebData.UpdateCardTime with 0. The first callback shows the insufficient-use hint,
        // and the second calls UpdateTime again, so the request repeats each time that callback
        // fires.
        WebData.UpdateCardTime(0, () =>
        {
            OfflineMessage.instance.ErroHint("Insufficient use of the product!");
        },()=> {
            UpdateTime();
        });
    }

    private void LoginError(string pMessage)
    {
        // Always returns to the login page before the popup, so errors raised from the loading
        // page also land on login.
        PageManager.Get.ChangePage(Constants.AppPage.Login);
        loginPanel.ErrorPopUp(pMessage, true);
    }
}
