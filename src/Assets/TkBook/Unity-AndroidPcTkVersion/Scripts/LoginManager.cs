/*
 * Drives the start screen: plays the intro video, then offers account-and-password login or phone
 * login with an SMS code, and after success loads user data and opens the loading panel. The login
 * button is rewired on each mode change by removing its listeners and adding one, so its click
 * does whatever PassWordLogin, PhoneChenge or SendOk set last. Both login paths post to the
 * server, set user state and fetch student data, then call LoginSuccess, which fills TKData and
 * either opens loading or first shows the phone-change panel. Get is a static handle set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.Video;
using UnityEngine.UI;

namespace TalnoRex
{
 public class LoginManager : MonoBehaviour
{
	public static LoginManager Get;
    string account;
    string password;
	/// <summary>
	/// Filled from the LoginCode response when its code field is 200.
	/// </summary>
	static int _codenum;
    public GameObject BeginBar;
	public GameObject LoadingBar;
    public VideoPlayer Begin_Video;
    public GameObject LoginBar;
    public GameObject Rabat;

    public InputField Account;
    public Text Hint_account;
    public InputField PassWord;
    public Toggle SavePass;
    public GameObject PassWordObj;

    public Button afreshBtn;
    public Button LoginBtn;

    public Text Hint_change;

    public BtnsEasyFunc Hint;
    private bool isSend = false;
    private string PhoneNumber;
    private string AuthCode;
    /// <summary>
    /// Seconds left on the SMS resend countdown that Update runs while isSend is true.
    /// </summary>
    private float time_sms = 120;
    public static bool IsLogin = false;

    public ADVerManager VerManager;
    public GameObject ChangePhone;

	void Awake() {
		Get = this;
		Begin_Video.gameObject.SetActive (true);
		// Subscribed before Play so the end-of-video event is caught.
		Begin_Video.loopPointReached += OverBeginPlay;
		Begin_Video.Play ();
	}


	void Start()
	{
        PassWordLogin(true);
	}



	void OverBeginPlay(VideoPlayer player)
	{
		Begin_Video.gameObject.SetActive (false);
        // The version bar is shown alongside the begin bar, not in place of it.
        if (VerManager.CheckUpdate())
        {
            VerManager.ShowVerBar();
        }
		Rabat.SetActive (true);
        BeginBar.SetActive(true);
	}
	/// <summary>
	/// 登录
	/// </summary>
	public void OnLogin()
	{
		string timestamp = Tools.GetTimeStamp(true);
        // The MD5 of the secret id followed by the same timestamp that is sent in the form.
        string safekey = Tools.UserMd5(Constants.TKsecretid+ timestamp);
        string deviceid = SystemInfo.deviceUniqueIdentifier;

        // The password is sent only as its MD5 hash.
        string pasmd5 = Tools.UserMd5(password);

        WWWForm wForm = new WWWForm();
        wForm.AddField("safekey", safekey, System.Text.Encoding.UTF8);
        wForm.AddField("timestamp", timestamp, System.Text.Encoding.UTF8);
        wForm.AddField("account", account, System.Text.Encoding.UTF8);
        wForm.AddField("password", pasmd5, System.Text.Encoding.UTF8);
        wForm.AddField("deviceid", deviceid, System.Text.Encoding.UTF8);
        StartCoroutine(SendPost(wForm, Constants.TKLoginURL));
	}

    void LoginError(string str)
    {
        Hint.UpdateShow(str);
    }


    IEnumerator SendPost(WWWForm wForm, string url,Action<bool> action = null)
	{
        Debug.Log("发起连接！");
		WWW postData = new WWW(url, wForm);
		// Yielding the WWW suspends the coroutine until the request finishes.
		yield return postData;

		if (postData.error != null)
		{
			Debug.Log(postData.error);
            LoginError("网络错误");
            action?.Invoke(false);
        }
		else
		{
			Debug.Log("[请求登录成功]:" + postData.text);
            // Only the text after the last newline is parsed as JSON, so "a\n{...}" reads the
            // object; the parse throws if that line lacks errorinfo.errorid.
            var tre = postData.text.Split('\n');

            // Codes other than 1, 11, 12, 21 and 22 show nothing and never invoke the callback.
            int num = int.Parse(JsonMapper.ToObject(tre[tre.Length-1])["errorinfo"]["errorid"].ToString());
            if (num == 1)
            {
				// SetUserState runs alongside GetStudentData; LoginSuccess waits only for the
				// student data.
				StartCoroutine(WebData.SetUserState(12, account));
                StartCoroutine(WebData.GetStudentData(account, () => {
                    LoginSuccess(postData.text);
                    action?.Invoke(true);
                }));
            }
            else if(num == 11 || num == 12)
            {
                //密码错误
                action?.Invoke(false);
                LoginError("账号或密码错误");
            }
            else if(num == 21)
            {
                //账号不存在
                action?.Invoke(false);
                LoginError("账号或密码错误");
            }
			else if (num == 22)
			{
				//账号已在其他设备登录
				action?.Invoke(false);
				LoginError("<color=#FF4F00>账号已在其他设备登录</color>");
			}
        }
	}

	IEnumerator LoginCode()
	{
		WWWForm wForm = new WWWForm();
		wForm.AddField("account", account, System.Text.Encoding.UTF8);
		wForm.AddField("LoginTs", Tools.GetTimeStamp(true),System.Text.Encoding.UTF8);
		WWW www = new WWW (Constants.LoginCodeURL,wForm);
		yield return www;
		if (www.error != null)
		{
			Debug.Log (www.error);
		}else{
			Debug.Log (www.text);
			JsonData data = JsonMapper.ToObject(www.text);
			// _codenum changes only on code 200; other results just log.
			if (int.Parse (data["code"].ToString ()) == 200) {
				_codenum = int.Parse (data ["data"] ["code"].ToString ());
				Debug.Log ("--------------------code值："+_codenum);
			}
		}
	}

    public void LoginSuccess(string str,bool IsPhone = false) {
        GlobalControl.Get.GameStart();
        Debug.Log("-------[data]:"+ JsonMapper.ToObject(str)["data"].ToJson());
        // The data node is turned back into JSON text so JsonUtility can map it onto PhoneData.
        TKData.Instance.SetCardData(JsonUtility.FromJson<PhoneData>(JsonMapper.ToObject(str)["data"].ToJson()));
        Data.LoadLoginData(str);

        TKData.Instance.SetUserData();
        // The phone path already has a phone number; the password path opens the phone-change
        // panel when the stored number is empty or the literal text "NULL".
        if (IsPhone)
        {
            TKData.Instance.UserData.phone = PhoneNumber;
            TKData.Instance.phoneNumber = PhoneNumber;
            OpenLoading();
        }
        else
        {
            if (string.IsNullOrEmpty(TKData.Instance.phoneNumber) || TKData.Instance.phoneNumber=="NULL")
            {
                ChangePhone.SetActive(true);
            }
            else
            {
                OpenLoading();
            }
        }
    }

    /// <summary>
    /// The last step of every login path; it sets IsLogin, hides the login screens, starts
    /// GlobalControl's listener and requests the login code.
    /// </summary>
    public void OpenLoading()
    {
        IsLogin = true;
        BeginBar.SetActive(false);
        LoginBar.SetActive(false);
        Rabat.SetActive(false);
        GlobalControl._account = TKData.Instance.UserData.account;
        GlobalControl.Get.OpenListen();
        StartCoroutine(LoginCode());
        LoadingBar.SetActive(true);
    }

    public void PassWordLogin(bool ison)
    {
        if (ison)
        {
            afreshBtn.gameObject.SetActive(false);
            Hint_change.transform.parent.gameObject.SetActive(false);
            // Fills the fields from saved PlayerPrefs so a returning user can press login
            // directly.
            if (PlayerPrefs.HasKey("account"))
            {
                account = PlayerPrefs.GetString("account");
                Account.text = account;
            }
            if (PlayerPrefs.HasKey("password"))
            {
                password = PlayerPrefs.GetString("password");
                PassWord.text = password;
            }
            if (PlayerPrefs.HasKey("SavePass"))
            {
                // Reads back the "True" or "False" text written by bool.ToString below.
                SavePass.isOn = bool.Parse(PlayerPrefs.GetString("SavePass"));
            }
            Hint_account.text = "请输入账号";
            PassWordObj.SetActive(true);
            LoginBtn.GetComponentInChildren<Text>().text = "登　录";
            // RemoveAllListeners clears only listeners added at runtime, leaving one click handler
            // from code; listeners set in the Inspector stay.
            LoginBtn.onClick.RemoveAllListeners();
            LoginBtn.onClick.AddListener(()=> {
                account = Account.text;
                password = PassWord.text;
                // Unchecking removes only the password and flag; the account is kept and still
                // pre-filled next time.
                if (SavePass.isOn)
                {
                    PlayerPrefs.SetString("account", account);
                    PlayerPrefs.SetString("password", password);
                    PlayerPrefs.SetString("SavePass", SavePass.isOn.ToString());
                }
                else
                {
                    if (PlayerPrefs.HasKey("password"))
                    {
                        PlayerPrefs.DeleteKey("password");
                    }
                    if (PlayerPrefs.HasKey("SavePass"))
                    {
                        PlayerPrefs.DeleteKey("SavePass");
                    }
                }
                OnLogin();
            });
        }
        else
        {
            PassWordObj.SetActive(false);
            PhoneChenge();
        }
    }

    public void SendSms() {
		GlobalControl.Get.SendSms (PhoneNumber, () => {
			SendOk();
        });
    }


    public void SendOk()
    {
        isSend = true;
        // Each successful send restarts the 120 second countdown and disables resend until it
        // ends.
        time_sms = 120;
        afreshBtn.interactable = false;
        afreshBtn.gameObject.SetActive(true);
        Account.text = "";
        Hint_account.text = "请输入验证码";
        // Substring(0, 4) throws if the number has fewer than four characters.
        Hint_change.text = "验证码已发送至：<color=#FDC044>" + PhoneNumber.Substring(0, 4) + "XXXXXXX</color>";
        Hint_change.transform.parent.gameObject.SetActive(true);

        LoginBtn.GetComponentInChildren<Text>().text = "登　录";
        LoginBtn.onClick.RemoveAllListeners();
        // From here the same input field carries the code, and the button submits phone login.
        LoginBtn.onClick.AddListener(()=> {
            AuthCode = Account.text;
            PhoneLoginIn();
        });
    }

    private void Update()
    {
        if (isSend)
        {
            time_sms -= Time.deltaTime;
            // The cast truncates, so 119.7 seconds shows as 119.
            afreshBtn.GetComponentInChildren<Text>().text = ((int)time_sms).ToString();
            if (time_sms<=0)
            {
                isSend = false;
                afreshBtn.GetComponentInChildren<Text>().text = "重新获取";
                afreshBtn.interactable = true;
            }
        }
    }

    public void PhoneChenge() {
        afreshBtn.gameObject.SetActive(false);
        Hint_change.transform.parent.gameObject.SetActive(false);
        Hint_account.text = "请输入手机号";
        Account.text = "";
        LoginBtn.GetComponentInChildren<Text>().text = "发送验证码";
        LoginBtn.onClick.RemoveAllListeners();
        // The typed text becomes the phone number only when the send button is pressed.
        LoginBtn.onClick.AddListener(() => {
            PhoneNumber = Account.text;
            SendSms();
        });
    }
    #region 发送手机验证码登录
    private void PhoneLoginIn() {
        string ts = Tools.GetTimeStamp(true);
        string deviceid = SystemInfo.deviceUniqueIdentifier;
        string url = Constants.LoginSms;
        Dictionary<string, string> data = new Dictionary<string, string>();
        // Same safekey scheme as OnLogin.
        data.Add("safekey", Tools.UserMd5(Constants.TKsecretid + ts));
        data.Add("timestamp", ts);
        data.Add("phone", PhoneNumber);
        data.Add("code", AuthCode);
        data.Add("deviceid", deviceid);
        StartCoroutine(WebTools.SendData(url, data, (str) =>
        {
            Debug.Log(str);
            JsonData jsonData = JsonMapper.ToObject(str);
            if (int.Parse(jsonData["errorinfo"]["errorid"].ToString()) == 1)
            {
                // The account for the later calls comes from the server response, not from the
                // input field.
                account = jsonData["data"]["account"].ToString();
                Debug.Log("[登陆成功]：" + account);
				StartCoroutine(WebData.SetUserState(12, account));
                StartCoroutine(WebData.GetStudentData(account, () => {
                    LoginSuccess(str, true);
                }));
            }
            else
                Hint.UpdateShow( jsonData["errorinfo"]["error"].ToString());
        }));
    }
    #endregion
}

}
