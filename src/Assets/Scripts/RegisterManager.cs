/*
 * Drives a phone registration form. SendSms requests a verification code and starts a 120-second
 * resend countdown only when the server reports success. Update ticks that countdown down on the
 * button label. Register validates every field before posting. AccountLogin posts the shown
 * account and the device id, and on success hides the panels and hands the reply to LoginManager.
 * Each request carries a timestamp and a safekey hashed from the secret id plus that timestamp.
 * Each reply is read as JSON, and its errorinfo.errorid picks the hint shown.
 */
using LitJson;
using System;
using System.Collections.Generic;
using TalnoRex;
using UnityEngine;
using UnityEngine.UI;

public class RegisterManager : MonoBehaviour
{
    /// <summary>
    /// True while the resend countdown runs; both SendSms overloads return early while it is set.
    /// </summary>
    private bool IsSend = false;
    private string PhoneNumber;
    /// <summary>
    /// Seconds left before another code may be requested. It is set to 120 on success and
    /// decremented in Update.
    /// </summary>
    private float time_sms;

    public InputField in_phone;
    public InputField in_sms;
    public InputField in_password;
    public InputField in_again;
    public InputField in_name;
    public Button btn_sms;
    public GameObject LoginBar;
    public Text tex_account;
    public GameObject HintShow;
    public Text Hint_Tex;

    /// <summary>
    /// Puts the message into the hint text and activates the hint panel.
    /// </summary>
    private void Hint(string str)
    {
        Hint_Tex.text = str;
        HintShow.SetActive(true);
    }

    public void SendSms()
    {
        if (IsSend)
        {
            return;
        }
        // Only emptiness is checked, so any non-empty text is taken as the phone number.
        if (string.IsNullOrEmpty(in_phone.text))
        {
            Hint("手机号填写错误");
            return;
        }
        PhoneNumber = in_phone.text;
        SendSms(PhoneNumber);
    }

    private void Update()
    {
        if (IsSend)
        {
            time_sms -= Time.deltaTime;
            // The label shows whole seconds by truncation: for example, 119.7 seconds left
            // displays as 119.
            btn_sms.transform.GetChild(0).GetComponent<Text>().text = ((int) time_sms).ToString();
            if (time_sms <= 0)
            {
                IsSend = false;
                btn_sms.transform.GetChild(0).GetComponent<Text>().text = "重新获取";
            }
        }
    }

    /// <summary>
    /// Fields are checked in this order: phone, code, name, password, confirmation, then equality
    /// of the two passwords. The first failure shows its hint and stops before any request is made.
    /// </summary>
    public void Register()
    {
        if (string.IsNullOrEmpty(in_phone.text))
        {
            Hint("手机号填写错误");
            return;
        }
        PhoneNumber = in_phone.text;
        string sms = in_sms.text;
        string name = in_name.text;
        string password = in_password.text;
        if (string.IsNullOrEmpty(sms))
        {
            Hint("验证码填写错误");
            return;
        }
        if (string.IsNullOrEmpty(name))
        {
            Hint("用户名填写错误");
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            Hint("密码填写错误");
            return;
        }
        if (string.IsNullOrEmpty(in_again.text))
        {
            Hint("密码确认填写错误");
            return;
        }
        if (!password.Equals(in_again.text))
        {
            Hint("密码确认填写不一致");
            return;
        }
        string time = Tools.GetTimeStamp(true);
        string url = Constants.Register;
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        // safekey hashes the secret id joined with the same timestamp sent beside it, so both must
        // come from one GetTimeStamp call.
        parameter.Add("safekey", Tools.UserMd5(Constants.TKsecretid + time));
        parameter.Add("timestamp", time);
        parameter.Add("phone", PhoneNumber);
        parameter.Add("code", sms);
        parameter.Add("name", name);
        // The engname field is fixed to the literal N.
        parameter.Add("engname", "N");
        parameter.Add("password", password);
        StartCoroutine(WebTools.SendData(url, parameter, delegate (string str)
        {
            Debug.Log("注册信息：" + str);
            JsonData jb = JsonMapper.ToObject(str);
            // errorid 1 means success. Values 21 and 13 get their own hints, and any other value
            // falls to a generic hint.
            int errorId = int.Parse(jb["errorinfo"]["errorid"].ToString());
            if (errorId == 1)
            {
                Hint("注册成功");
                // On success, Quit clears and closes the form.
                Quit();
            }
            else if (errorId == 21)
            {
                Hint("手机验证码错误");
            }
            else if (errorId == 13)
            {
                Hint("当前手机号已注册");
            }
            else
            {
                Hint("输入信息错误");
            }
        }));
    }

    public void AccountLogin()
    {
        string account = tex_account.text;
        string time = Tools.GetTimeStamp(true);
        string url = Constants.TKSpeedyLoginURL;
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("safekey", Tools.UserMd5(Constants.TKsecretid + time));
        parameter.Add("timestamp", time);
        parameter.Add("account", account);
        parameter.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
        StartCoroutine(WebTools.SendData(url, parameter, delegate (string str)
        {
            Debug.Log("账号信息：" + str);
            JsonData jb = JsonMapper.ToObject(str);
            int errorId = int.Parse(jb["errorinfo"]["errorid"].ToString());
            // Only errorid 1, 21 and 22 are handled; any other value leaves the form as it is and
            // shows no hint.
            if (errorId == 1)
            {
                StartCoroutine(WebData.SetUserState((int)LoginState.Login, account, null, null));
                LoginBar.SetActive(false);
                gameObject.SetActive(false);
                LoginManager.Get.LoginSuccess(str, false);
            }
            else if (errorId == 21)
            {
                Hint("网络错误");
            }
            else if (errorId == 22)
            {
                Hint("账号已在其他设备登录");
            }
        }));
    }

    /// <summary>
    /// Resets every input and the code button label, then hides this panel. IsSend and time_sms are
    /// left unchanged.
    /// </summary>
    public void Quit()
    {
        in_phone.text = "";
        in_sms.text = "";
        in_password.text = "";
        in_again.text = "";
        in_name.text = "";
        btn_sms.transform.GetChild(0).GetComponent<Text>().text = "点击获取";
        gameObject.SetActive(false);
    }

    /// <summary>
    /// IsSend becomes true only once the server answers with errorid 1. Other replies leave it
    /// false, so the code can be requested again.
    /// </summary>
    private void SendSms(string phone)
    {
        if (IsSend)
        {
            return;
        }
        string time = Tools.GetTimeStamp(true);
        string url = Constants.SendSms;
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("safekey", Tools.UserMd5(Constants.TKsecretid + time));
        parameter.Add("timestamp", time);
        parameter.Add("phone", phone);
        StartCoroutine(WebTools.SendData(url, parameter, delegate (string str)
        {
            Debug.Log("短信验证：" + str);
            JsonData jb = JsonMapper.ToObject(str);
            int errorId = int.Parse(jb["errorinfo"]["errorid"].ToString());
            if (errorId == 1)
            {
                IsSend = true;
                time_sms = 120;
            }
        }));
    }
}
