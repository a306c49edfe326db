/*
 * Checks with the server whether the logged-in account is still active on this device, and shows a
 * quit dialog when it is not. OpenListen runs GetLoginState at once and then every 300 seconds,
 * and each run signs a form with a fresh timestamp for SendPost. The account is a static set by
 * the login code before OpenListen. The dialog is child 0; its child 1 holds the text and its
 * child 2 is a button that quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class OfflineMessage : MonoBehaviour {

    public static OfflineMessage instance;

    public static Transform offlinePrefab;

    public static string _account;

    private static string _safeKey;

    private static string _timestamp;

    private static string _deviceid;
    private WWWForm form;
    private void Awake()
    {
        // Each Awake overwrites the static instance, so the most recently awakened object is the
        // one other scripts reach.
        instance = this;
    }

    // Use this for initialization
    void Start() {

        transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
       {
           Application.Quit();
       });
        Debug.Log("开启状态检测！");
    }

    // Update is called once per frame
    void Update() {

    }
    public void OpenListen() {
        form = new WWWForm();
        // A delay of 0 sends the first check immediately; the 300 is in seconds, giving five
        // minutes between checks.
        InvokeRepeating("GetLoginState", 0, 300);
    }
    /// <summary>
    /// 获取登陆状态
    /// </summary>
    public void GetLoginState() {
        if(_deviceid == null)
        {
            _deviceid = SystemInfo.deviceUniqueIdentifier;
        }
        Debug.Log("isLogin: " + _deviceid);
        // With no account set, a run only logs and sends no request.
        if (_account != null)
        {
            _timestamp = Tools.GetTimeStamp(true);
            _safeKey = Tools.UserMd5(Constants.TKsecretid + _timestamp);
            Debug.Log("检测登陆状态！");
            form = new WWWForm();
            form.AddField("safekey", _safeKey, System.Text.Encoding.UTF8);
            form.AddField("timestamp", _timestamp, System.Text.Encoding.UTF8);
            form.AddField("account", _account, System.Text.Encoding.UTF8);
            form.AddField("deviceid", _deviceid, System.Text.Encoding.UTF8);
            StartCoroutine(SendPost(form));
        }
    }

    private IEnumerator SendPost(WWWForm wForm)
    {
        WWW postData = new WWW(Constants.isUserLoggedIn, wForm);

        yield return postData;
        if (postData.error != null)
        {
            Debug.Log("<color=green>"+postData.error+"</color>");
            Debug.Log("网路错误");
        }
        else
        {
            string[] txtAr = postData.text.Split('\n');
            JsonData jsonObj = JsonMapper.ToObject(txtAr[txtAr.Length - 1]);
            int errID = int.Parse(jsonObj["errorinfo"]["errorid"].ToString());

            if (errID == 1)
            {
                // Only a success reply whose data.login is false forces the logout hint. Network
                // errors and the other ids are only logged.
                if (!bool.Parse(jsonObj["data"]["login"].ToString()))
                {
                    Debug.Log("账号登陆状态异常：" + postData.text);
                    ErroHint("Your account has been logged in on another device, and you have been forced to log out.");
                }
            }
            else if (errID == 11 || errID == 12)
            {
                Debug.Log("安全认证没通过");
            }
            else if (errID == 21)
            {
                Debug.Log("账号或密码错误");
            }
        }
    }

    public void ErroHint(string str)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(0).GetChild(1).GetComponent<Text>().text = str;
    }
}
