/*
 * Sends the app's HTTP requests to the server as form posts and turns the replies into callbacks
 * or updates to Data. Most requests start from NewForm, which adds a timestamp, a safekey derived
 * from it, and the logged-in account. IsSuccess parses the reply's last line as JSON and accepts
 * errorinfo.errorid 1 or code 200, while DataJson and DataValue pull pieces out of data. Public
 * methods are coroutines the caller must start, except UpdateCardTime and UpdatePortrait, which
 * run on a hidden persistent object, and SetPortrait and GetData, which wait inside the call until
 * the download finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网络数据：与服务器之间的请求（登录后的学生数据、在线状态、退出、使用时长、学习记录、贴纸、课堂进度、头像、版本更新、资源下载）
/// 所有地址都在 Constants 里，是同一个服务器地址下的路径
/// 服务器的应答：errorinfo.errorid == 1 或 code == 200 为成功，数据在 data 里
/// </summary>
public static class WebData
{
    #region 公共

    //卡片时间检测的间隔（秒）
    private const float CardTimeInterval = 60f;

    /// <summary>
    /// 静态类不能开协程，借一个常驻的空物体来跑（UpdateCardTime、UpdatePortrait）
    /// </summary>
    private class WebDataRunner : MonoBehaviour
    {
    }

    /// <summary>
    /// Created on the first Run and kept across scene loads by DontDestroyOnLoad. If the object is
    /// destroyed, Unity's null comparison makes Run create a new one.
    /// </summary>
    private static WebDataRunner runner;

    private static void Run(IEnumerator routine)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("WebData");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<WebDataRunner>();
        }
        runner.StartCoroutine(routine);
    }

    /// <summary>
    /// 当前登录的账号
    /// </summary>
    private static string Account()
    {
        // Any missing link in the chain gives "" instead of throwing, so forms can still be built
        // before login.
        if (Data.loginData != null && Data.loginData.data != null && Data.loginData.data.account != null)
        {
            return Data.loginData.data.account;
        }
        return "";
    }

    /// <summary>
    /// 带安全码的表单：safekey、timestamp、account
    /// </summary>
    private static WWWForm NewForm(string account)
    {
        // The safekey is computed from the secret followed by this same timestamp, so each form
        // carries a matching pair.
        string timestamp = Tools.GetTimeStamp(true);
        string safekey = Tools.UserMd5(Constants.TKsecretid + timestamp);
        WWWForm form = new WWWForm();
        form.AddField("safekey", safekey, Encoding.UTF8);
        form.AddField("timestamp", timestamp, Encoding.UTF8);
        // A null account is sent as an empty field.
        form.AddField("account", account ?? "", Encoding.UTF8);
        return form;
    }

    /// <summary>
    /// 学习类型对应的模块名（与 TKData_Sent 的 moduleType 相同）
    /// </summary>
    private static string ModuleType(Director.InType type)
    {
        // Only Book and Dictionary have their own names; every other InType value is sent as
        // "class".
        switch (type)
        {
            case Director.InType.Book:
                return "book";
            case Director.InType.Dictionary:
                return "dict";
            default:
                return "class";
        }
    }

    /// <summary>
    /// 解析应答（取最后一行）：errorinfo.errorid == 1 或 code == 200 为成功
    /// </summary>
    private static bool IsSuccess(string text, out JsonData json)
    {
        json = null;
        // Null, empty or whitespace-only replies fail before any parsing.
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            return false;
        }
        // Only the last line is parsed, so text printed ahead of the JSON is ignored. Example:
        // "notice\n{"code":200}" parses {"code":200} and succeeds.
        string[] lines = text.Trim().Split('\n');
        try
        {
            json = JsonMapper.ToObject(lines[lines.Length - 1]);
            if (json == null)
            {
                return false;
            }
            IDictionary dic = json;
            // errorinfo takes precedence: when errorinfo.errorid exists, its value alone decides,
            // even if code is 200.
            if (dic.Contains("errorinfo") && json["errorinfo"] != null && ((IDictionary)json["errorinfo"]).Contains("errorid"))
            {
                // ToInt returns -1 for anything non-numeric, which never matches 1 or 200, so such
                // a reply counts as failure.
                return ToInt(json["errorinfo"]["errorid"]) == 1;
            }
            // A reply with neither field falls through to false.
            if (dic.Contains("code"))
            {
                return ToInt(json["code"]) == 200;
            }
        }
        catch (Exception e)
        {
            Debug.Log("[WebData] 应答无法解析：" + e.Message);
            // The parse failure resets json, so callers get null and DataJson and DataValue then
            // return null.
            json = null;
        }
        return false;
    }

    private static int ToInt(JsonData value)
    {
        double d;
        // Parses through double with the invariant culture, so 200, "200" and 200.0 all give 200.
        // Fractions are truncated toward zero, e.g. 1.9 becomes 1.
        if (value != null && double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
        {
            return (int)d;
        }
        return -1;
    }

    /// <summary>
    /// 应答里 data 的 JSON 文本，没有就返回 null
    /// </summary>
    private static string DataJson(JsonData json)
    {
        try
        {
            // Missing json, no data key, or a null data value all return null.
            if (json == null || !((IDictionary)json).Contains("data") || json["data"] == null)
            {
                return null;
            }
            JsonData data = json["data"];
            string text = data.ToJson();
            // ToJson of a JSON string value starts with a quote. In that case the raw string is
            // used, so data sent as embedded JSON text is unwrapped, while an object is returned
            // as its own JSON.
            if (text.StartsWith("\""))
            {
                //data 是一段字符串形式的 JSON
                text = data.ToString();
            }
            return text;
        }
        catch (Exception e)
        {
            Debug.Log("[WebData] data 无法读取：" + e.Message);
            return null;
        }
    }

    /// <summary>
    /// 读 data 下的一个值，没有就返回 null
    /// </summary>
    private static string DataValue(JsonData json, string key)
    {
        try
        {
            // Checks each level before indexing, and any exception still ends in null. A number
            // comes back as its text, e.g. 3600 becomes "3600".
            if (json != null && ((IDictionary)json).Contains("data") && json["data"] != null
                && ((IDictionary)json["data"]).Contains(key) && json["data"][key] != null)
            {
                return json["data"][key].ToString();
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// 请求失败：有失败回调就调失败回调，没有就让调用方的流程继续
    /// （与 GlobalControl.SetUserState、TKCardManager.UpdateCard 一样，上报失败不挡住退出、返回等流程）
    /// </summary>
    private static void OnFail(Action onOk, Action onFail)
    {
        // With no onFail, the failure is only logged and onOk runs, so the caller continues as if
        // the request had worked.
        if (onFail != null)
        {
            onFail();
        }
        else
        {
            onOk?.Invoke();
        }
    }

    /// <summary>
    /// 发送表单并记日志（label 如 "[学习记录] 上传"），把是否成功交给 onResult
    /// </summary>
    private static IEnumerator Send(string url, WWWForm form, string label, Action<bool> onResult = null)
    {
        WWW www = new WWW(url, form);
        yield return www;
        JsonData result;
        // Success needs both a transport without error and an accepted reply. The parsed JSON is
        // dropped; only the flag reaches onResult.
        bool ok = string.IsNullOrEmpty(www.error) && IsSuccess(www.text, out result);
        Debug.Log(ok ? label + "成功" : label + "失败：" + www.error + " " + www.text);
        onResult?.Invoke(ok);
    }

    #endregion

    #region 登录、状态、退出

    /// <summary>
    /// 修改学生在线状态：12 在线（登录），13 离线（退出）
    /// </summary>
    public static IEnumerator SetUserState(int state, string account, Action onOk = null, Action onFail = null)
    {
        WWWForm form = NewForm(account);
        // Here code carries the requested state, not a reply code.
        form.AddField("code", state);
        WWW www = new WWW(Constants.tkChangeStudentStateUrl, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[改变状态失败] " + state + " " + www.error);
            // A network error goes to OnFail, so without onFail the caller still proceeds through
            // onOk.
            OnFail(onOk, onFail);
            yield break;
        }
        Debug.Log("[改变状态数据]-->" + www.text);
        JsonData json;
        // The success flag is ignored; only the code field matters, and an unparsable reply leaves
        // info at -1.
        IsSuccess(www.text, out json);
        int info = -1;
        try
        {
            if (json != null && ((IDictionary)json).Contains("code"))
            {
                info = ToInt(json["code"]);
            }
        }
        catch (Exception)
        {
        }
        // Every code, including error codes, is only logged. onOk then runs in every case where a
        // reply arrived.
        switch (info)
        {
            case 200: Debug.Log("签到成功"); break;
            case 201: Debug.Log("不能重复签到"); break;
            case 202: Debug.Log("登陆成功"); break;
            case 203: Debug.Log("退出成功"); break;
            case 204: Debug.Log("状态码错误"); break;
            case 400: Debug.Log("签名错误"); break;
            case 500: Debug.Log("参数格式不正确"); break;
            default: Debug.Log("改变状态：" + www.text); break;
        }
        onOk?.Invoke();
    }

    /// <summary>
    /// 获取学生数据（课本、字典的单词句子分数，音标分数，星星数），存入 Data.student
    /// 服务器没有这个学生的数据时，从空的学生数据开始
    /// </summary>
    public static IEnumerator GetStudentData(string account, Action onDone = null)
    {
        WWWForm form = NewForm(account);
        WWW www = new WWW(Constants.GetStudentDataURL, form);
        yield return www;

        string studentJson = null;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[获取学生数据失败] " + www.error + " " + www.text);
        }
        else
        {
            Debug.Log("[学生数据]-->" + www.text);
            JsonData json;
            if (IsSuccess(www.text, out json))
            {
                studentJson = DataJson(json);
            }
            else
            {
                Debug.Log("[获取学生数据失败] " + www.text);
            }
        }

        bool loaded = false;
        if (!string.IsNullOrEmpty(studentJson))
        {
            try
            {
                Data.LoadStudentData(studentJson);
                // Counts as loaded only if LoadStudentData actually left Data.student set.
                loaded = Data.student != null;
            }
            catch (Exception e)
            {
                Debug.Log("[学生数据无法解析] " + e.Message);
            }
        }
        // A network error, a rejected reply, missing data or a parse error all fall back to
        // loading a new StudentData that carries only the account.
        if (!loaded)
        {
            Debug.Log("没有学生数据，从空数据开始：" + account);
            Data.LoadStudentData(JsonUtility.ToJson(new StudentData() { account = account }));
        }
        // Fills in the account when the server's data left it empty.
        if (string.IsNullOrEmpty(Data.student.account))
        {
            Data.student.account = account;
        }
        onDone?.Invoke();
    }

    /// <summary>
    /// TKA 退出登录
    /// </summary>
    public static IEnumerator TKAQuit(Action onOk = null, Action onFail = null)
    {
        // Takes the account from the current login data, unlike SetUserState, which receives it as
        // a parameter.
        WWWForm form = NewForm(Account());
        WWW www = new WWW(Constants.TKALogoutURL, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[网络错误]" + www.error);
            OnFail(onOk, onFail);
            yield break;
        }
        Debug.Log(www.text);
        JsonData json;
        // Success is only logged; onOk runs whether or not the server accepted the logout.
        if (IsSuccess(www.text, out json))
        {
            Debug.Log("退出成功");
        }
        onOk?.Invoke();
    }

    /// <summary>
    /// 退出时注销登录安全码（登录时由 LoginCode 领取）
    /// </summary>
    public static IEnumerator LoGoutCode(Action onDone = null)
    {
        // Built without NewForm, so this request carries no safekey or timestamp field; LogoutTs
        // is its own timestamp.
        WWWForm form = new WWWForm();
        form.AddField("account", Account(), Encoding.UTF8);
        form.AddField("code", LoginTools.CodeNum, Encoding.UTF8);
        form.AddField("LogoutTs", Tools.GetTimeStamp(true), Encoding.UTF8);
        WWW www = new WWW(Constants.LogoutCodeURL, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.text);
            JsonData json;
            if (IsSuccess(www.text, out json))
            {
                // The stored code is cleared only when the server accepts; after any error it is
                // kept.
                LoginTools.SetCode(0);
                Debug.Log("安全码已注销");
            }
        }
        // onDone runs on every path, error or not.
        onDone?.Invoke();
    }

    /// <summary>
    /// 上传软件使用时长（秒），从课程卡（Constants.Card）的时间里扣除，更新剩余时间 Data.resiTime
    /// </summary>
    public static IEnumerator UpDateUseTime(int useTime, Action onDone = null)
    {
        WWWForm form = NewForm(Account());
        form.AddField("card", Constants.Card, Encoding.UTF8);
        form.AddField("time", useTime);
        WWW www = new WWW(Constants.TKUpUseTime, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[更新时间] " + www.error);
        }
        else
        {
            Debug.Log("[更新时间]-->" + www.text);
            JsonData json;
            if (IsSuccess(www.text, out json))
            {
                float left;
                string timesleft = DataValue(json, "timesleft");
                // A missing or non-numeric timesleft leaves Data.resiTime unchanged.
                if (timesleft != null && float.TryParse(timesleft, out left))
                {
                    Data.resiTime = left;
                    Debug.Log("[剩余时间] " + left);
                }
            }
        }
        // onDone also runs after network errors.
        onDone?.Invoke();
    }

    /// <summary>
    /// 课程卡时间检测：上报用掉的时间（秒）并取回剩余时间
    /// 还有剩余时间：过一个检测间隔后调用 onOk（调用方由此再次检测）；没有剩余时间或被拒绝：调用 onFail
    /// </summary>
    public static void UpdateCardTime(int time, Action onFail = null, Action onOk = null)
    {
        // Runs on the persistent runner, so the check survives scene changes and the caller does
        // not start a coroutine.
        Run(UpdateCardTimeRoutine(time, onFail, onOk));
    }

    private static IEnumerator UpdateCardTimeRoutine(int time, Action onFail, Action onOk)
    {
        WWWForm form = NewForm(Account());
        form.AddField("card", Constants.Card, Encoding.UTF8);
        form.AddField("time", time);
        // Posts to the same endpoint as UpDateUseTime; only the handling of the reply differs.
        WWW www = new WWW(Constants.TKUpUseTime, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[卡片时间] " + www.error);
            onFail?.Invoke();
            yield break;
        }
        Debug.Log("[卡片时间]-->" + www.text);
        JsonData json;
        float left = 0;
        string timesleft = null;
        if (IsSuccess(www.text, out json))
        {
            timesleft = DataValue(json, "timesleft");
        }
        // A rejected reply, a missing timesleft or a non-numeric value is treated the same as
        // having no time left.
        if (timesleft == null || !float.TryParse(timesleft, out left))
        {
            Debug.Log("[卡片时间] 没有剩余时间");
            onFail?.Invoke();
            yield break;
        }
        // Stored before the check, so even 0 or a negative remainder is recorded.
        Data.resiTime = left;
        if (left <= 0)
        {
            Debug.Log("[卡片时间] 剩余时间不足");
            onFail?.Invoke();
            yield break;
        }
        // Waits in real time, so Time.timeScale does not stretch the 60 s interval.
        yield return new WaitForSecondsRealtime(CardTimeInterval);
        onOk?.Invoke();
    }

    #endregion

    #region 版本更新、资源下载

    /// <summary>
    /// 登录页的版本检测：服务器版本比当前版本新时，弹出更新面板（UpdateVer），由它启动外部更新程序
    /// 场景里没有更新面板时，直接启动更新程序
    /// </summary>
    public static IEnumerator VerUpdate()
    {
        // A plain GET, with no form and no safekey.
        WWW www = new WWW(Constants.GetVerData);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[版本检测] " + www.error);
            yield break;
        }
        Debug.Log("版本信息：" + www.text);
        TalnoRex.VerData verData = null;
        try
        {
            // Only the last line is decoded, as in IsSuccess.
            string[] lines = www.text.Trim().Split('\n');
            verData = JsonUtility.FromJson<TalnoRex.VerData>(lines[lines.Length - 1]);
        }
        catch (Exception e)
        {
            Debug.Log("[版本检测] 版本信息无法解析：" + e.Message);
        }
        if (verData == null || verData.data == null || string.IsNullOrEmpty(verData.data.new_ver))
        {
            Debug.Log("[版本检测] 没有版本信息");
            yield break;
        }
        // Segments compare as numbers, not text. Example: server 1.2.10 against app 1.2.9 counts
        // as newer.
        if (!IsNewer(verData.data.new_ver, Application.version))
        {
            Debug.Log("[版本检测] 已是最新版本：" + Application.version);
            yield break;
        }
        //低于最低可用版本时必须更新
        bool mustUpdate = !string.IsNullOrEmpty(verData.data.last_ver) && IsNewer(verData.data.last_ver, Application.version);
        Debug.Log("[版本检测] 发现新版本：" + verData.data.new_ver + " 当前版本：" + Application.version);

        // Passing true also finds an inactive panel, which is then shown below.
        UpdateVer updateVer = UnityEngine.Object.FindObjectOfType<UpdateVer>(true);
        if (updateVer != null)
        {
            if (updateVer.text != null)
            {
                updateVer.text.text = "发现新版本 V" + verData.data.new_ver + (mustUpdate ? "，需要更新版本才能使用！" : "，是否更新？");
            }
            if (updateVer.ignoreButtonObj != null)
            {
                // Below last_ver the ignore button is hidden, leaving only the update button.
                updateVer.ignoreButtonObj.SetActive(!mustUpdate);
            }
            if (updateVer.updateButtonObj != null)
            {
                updateVer.updateButtonObj.SetActive(true);
            }
            updateVer.gameObject.SetActive(true);
        }
        else
        {
            //与 UpdateVer.UpdateButton 相同：启动更新程序后退出，启动失败只记日志
            try
            {
                // updater.exe is looked for in Environment.CurrentDirectory. The app quits only if
                // Process.Start did not throw.
                System.Diagnostics.Process.Start(Path.Combine(Environment.CurrentDirectory, "updater.exe"));
                Application.Quit();
            }
            catch (Exception e)
            {
                Debug.Log("[版本检测] 无法启动更新程序：" + e.Message);
            }
        }
    }

    /// <summary>
    /// 版本号 a 是否比 b 新（按“.”分段比较数字）
    /// </summary>
    private static bool IsNewer(string a, string b)
    {
        string[] x = a.Trim().Split('.');
        string[] y = (b ?? "").Trim().Split('.');
        // Missing segments count as 0. Example: "1.2" against "1.2.0" compares equal and gives
        // false, while "1.2.1" against "1.2" gives true.
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            int xi = 0, yi = 0;
            // A non-numeric segment reached before any difference ends the numeric comparison, and
            // any difference in the trimmed strings then counts as newer. Example: "1.2b" against
            // "1.2a" gives true in either order.
            if ((i < x.Length && !int.TryParse(x[i], out xi)) || (i < y.Length && !int.TryParse(y[i], out yi)))
            {
                return !a.Trim().Equals((b ?? "").Trim());
            }
            if (xi != yi)
            {
                return xi > yi;
            }
        }
        // Equal versions are not newer.
        return false;
    }

    /// <summary>
    /// 下载文件 AssetsHost/AssetName 保存到 saveLocalPath/AssetName，下载成功 Data.isDownLoad 为 true
    /// </summary>
    public static IEnumerator DownLoadAssetsWithDependencies2Local(string AssetsHost, string AssetName, string saveLocalPath, Action stopCallBake)
    {
        // Trailing slashes on the host are trimmed, so exactly one separator joins the host and
        // the name.
        string url = AssetsHost.TrimEnd('/') + "/" + AssetName;
        Debug.Log(url);
        WWW downloadOperation = new WWW(url);
        yield return downloadOperation;
        if (!string.IsNullOrEmpty(downloadOperation.error))
        {
            Debug.Log("[下载失败] " + url + " " + downloadOperation.error);
            // The callback runs on both outcomes, so callers tell failure from success by
            // Data.isDownLoad.
            Data.isDownLoad = false;
            //稍后再让调用方重试
            yield return new WaitForSecondsRealtime(1f);
            stopCallBake?.Invoke();
            yield break;
        }
        Debug.Log(saveLocalPath + "/" + AssetName);
        // 将下载的资源保存到本地
        if (!Directory.Exists(saveLocalPath))
        {
            Directory.CreateDirectory(saveLocalPath);
        }
        Debug.Log("下载完成");
        // Overwrites any existing file with the same name.
        File.WriteAllBytes(saveLocalPath + "/" + AssetName, downloadOperation.bytes);
        Debug.Log("成功保存到本地~");
        Data.isDownLoad = true;
        //下载完成调用方法。
        stopCallBake?.Invoke();
    }

    #endregion

    #region 头像

    /// <summary>
    /// 用户头像（登录数据的 avatar），没有头像时为空
    /// </summary>
    public static Texture2D UserPortrait { get; set; }

    /// <summary>
    /// 显示用户头像的 RawImage（由界面设置），头像加载后一并刷新
    /// </summary>
    public static RawImage rawImage;

    /// <summary>
    /// 按登录数据的 avatar 地址加载用户头像（avatar 为空时头像为空）
    /// </summary>
    public static void SetPortrait()
    {
        // Cleared first, so a missing or failed avatar leaves no portrait from an earlier login.
        UserPortrait = null;
        if (Data.loginData == null || Data.loginData.data == null)
        {
            return;
        }
        string avatar = Data.loginData.data.avatar;
        // The text "NULL", in any letter case, also counts as no avatar.
        if (string.IsNullOrEmpty(avatar) || avatar.Trim().Length == 0 || avatar.Trim().ToUpper() == "NULL")
        {
            Debug.Log("[头像] 没有头像");
            return;
        }
        avatar = avatar.Trim();
        //相对地址在服务器地址下
        string url = avatar.Contains("://") ? avatar : Constants.ServerURL + "/" + avatar.TrimStart('/');
        WWW www = new WWW(url);
        // Loops until the download completes, so this call returns only after it ends.
        while (!www.isDone)
        {
        }
        if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0)
        {
            Debug.Log("[头像] 加载失败：" + url + " " + www.error);
            return;
        }
        // rawImage is updated only on success; after a failure it keeps its previous texture.
        UserPortrait = www.texture;
        if (rawImage != null)
        {
            rawImage.texture = UserPortrait;
        }
        Debug.Log("[头像] 加载完成：" + url);
    }

    /// <summary>
    /// 上传新头像（PNG），服务器返回新的头像地址时更新登录数据
    /// </summary>
    public static void UpdatePortrait(byte[] bytes)
    {
        // Empty data returns before any request is made or the runner is created.
        if (bytes == null || bytes.Length == 0)
        {
            Debug.Log("[头像] 没有图片数据");
            return;
        }
        Run(UpdatePortraitRoutine(bytes));
    }

    private static IEnumerator UpdatePortraitRoutine(byte[] bytes)
    {
        string account = Account();
        WWWForm form = NewForm(account);
        form.AddBinaryData("avatar", bytes, account + ".png", "image/png");
        WWW www = new WWW(Constants.UserPortraitURL, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[上传头像失败] " + www.error);
            yield break;
        }
        Debug.Log("[上传头像]-->" + www.text);
        JsonData json;
        if (IsSuccess(www.text, out json))
        {
            // Only a non-empty avatar from the reply replaces the login data. UserPortrait and
            // rawImage are not reloaded here, so SetPortrait has to run again to show the new
            // image.
            string avatar = DataValue(json, "avatar");
            if (!string.IsNullOrEmpty(avatar) && Data.loginData != null && Data.loginData.data != null)
            {
                Data.loginData.data.avatar = avatar;
            }
            Debug.Log("头像上传成功");
        }
        else
        {
            Debug.Log("头像上传失败");
        }
    }

    #endregion

    #region 学习记录

    /// <summary>
    /// 上传课本/字典的练习时间（UpdateData.UpBookPracticeTime / UpDicPracticeTime）
    /// </summary>
    public static IEnumerator UpPracticeTime<T>(T data, Director.InType type, Action onOk = null, Action onFail = null)
    {
        // Null data counts as nothing to send and calls onOk, so the caller's flow continues.
        if (data == null)
        {
            Debug.Log("[练习时间] 没有练习时间数据");
            onOk?.Invoke();
            yield break;
        }
        // JsonUtility.ToJson writes only fields Unity can serialize, so T must be a serializable
        // class or struct.
        string json = JsonUtility.ToJson(data);
        Debug.Log("[上传练习时间]-->" + json);
        WWWForm form = NewForm(Account());
        form.AddField("moduleType", ModuleType(type), Encoding.UTF8);
        form.AddField("data", json, Encoding.UTF8);
        bool ok = false;
        // Yielding the nested Send makes this coroutine wait for it; the lambda passes its result
        // back through ok.
        yield return Send(Constants.UpPracticeTimeURL, form, "[练习时间] 上传", b => ok = b);
        if (ok)
        {
            onOk?.Invoke();
        }
        else
        {
            // Without onFail, a failed upload still calls onOk.
            OnFail(onOk, onFail);
        }
    }

    /// <summary>
    /// 上传一个单词或句子的评分（UpdateData.UpBookWordOrSentenceData / UpDicWordData）
    /// </summary>
    public static IEnumerator UpWordOrSentence<T>(T data, Director.InType type)
    {
        if (data == null)
        {
            // Null data sends nothing, and this method has no callback either way.
            yield break;
        }
        string json = JsonUtility.ToJson(data);
        Debug.Log("[上传学习记录]-->" + json);
        WWWForm form = NewForm(Account());
        form.AddField("moduleType", ModuleType(type), Encoding.UTF8);
        form.AddField("data", json, Encoding.UTF8);
        yield return Send(Constants.UpWordOrSentenceURL, form, "[学习记录] 上传");
    }

    /// <summary>
    /// 保存本次学习的音标分数（Data.runIpaScoreObjList）
    /// </summary>
    public static IEnumerator SaveIpaScores()
    {
        // Nothing is sent when no IPA scores were recorded in this run.
        if (Data.loginData == null || Data.student == null || Data.runIpaScoreObjList == null || Data.runIpaScoreObjList.Count == 0)
        {
            Debug.Log("[音标记录] 本次没有音标分数");
            yield break;
        }
        UpdateData.UpIpaScore runIpa = new UpdateData.UpIpaScore();
        runIpa.account = Account();
        runIpa.starCount = Data.student.starCount;
        runIpa.ipaScores = new List<UpdateData.UpIpaScore.IpaScore>();
        // Copies only the code and score of each entry into the upload object.
        foreach (StudentData.IpaScoreObj item in Data.runIpaScoreObjList)
        {
            runIpa.ipaScores.Add(new UpdateData.UpIpaScore.IpaScore() { code = item.code, score = item.score });
        }
        string json = JsonUtility.ToJson(runIpa);
        Debug.Log("[保存音标记录]-->" + json);
        WWWForm form = NewForm(runIpa.account);
        // moduleType comes from the global Director.inType, not from a parameter.
        form.AddField("moduleType", ModuleType(Director.inType), Encoding.UTF8);
        form.AddField("bookID", Data.BookID ?? "", Encoding.UTF8);
        form.AddField("data", json, Encoding.UTF8);
        yield return Send(Constants.SaveIpaScoresURL, form, "[音标记录] 保存");
    }

    /// <summary>
    /// 更新学生的音标分数与星星数（Data.GetUpIpaScore），回调参数为是否成功
    /// </summary>
    public static IEnumerator UpdateIpaScores(Action<bool> onDone = null)
    {
        if (Data.loginData == null || Data.student == null)
        {
            Debug.Log("[音标分数] 没有学生数据，无需上传");
            // A missing student counts as success, so callers that retry on false stop here.
            onDone?.Invoke(true);
            yield break;
        }
        string json = JsonUtility.ToJson(Data.GetUpIpaScore());
        Debug.Log("[更新音标分数]-->" + json);
        WWWForm form = NewForm(Account());
        form.AddField("data", json, Encoding.UTF8);
        bool ok = false;
        yield return Send(Constants.UpdateIpaScoresURL, form, "[音标分数] 更新", b => ok = b);
        // The one-second real-time delay applies only to failures, slowing down a caller that
        // retries immediately.
        if (!ok)
        {
            //调用方失败后会马上重试，稍等再回调
            yield return new WaitForSecondsRealtime(1f);
        }
        onDone?.Invoke(ok);
    }

    /// <summary>
    /// 获取学生的历史数据（SessionBankData：音标与单元游戏分数），同步请求，失败返回空
    /// </summary>
    public static T GetData<T>()
    {
        // Loops until the request completes, like SetPortrait. Every failure path returns
        // default(T), which is null for a class.
        if (Data.loginData == null)
        {
            return default(T);
        }
        WWWForm form = NewForm(Account());
        WWW www = new WWW(Constants.GetSessionDataURL, form);
        while (!www.isDone)
        {
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[历史数据] " + www.error);
            return default(T);
        }
        Debug.Log("[历史数据]-->" + www.text);
        JsonData json;
        if (!IsSuccess(www.text, out json))
        {
            Debug.Log("[历史数据] 没有数据");
            return default(T);
        }
        try
        {
            string[] lines = www.text.Trim().Split('\n');
            // The whole last line, not just data, is decoded into T, so T's fields must match the
            // reply's top level.
            return JsonUtility.FromJson<T>(lines[lines.Length - 1]);
        }
        catch (Exception e)
        {
            Debug.Log("[历史数据] 无法解析：" + e.Message);
            return default(T);
        }
    }

    #endregion

    #region 贴纸

    /// <summary>
    /// 获取贴纸存档，没有存档时回调一个空存档
    /// </summary>
    public static IEnumerator GetPasterData(Action<PasterData> onDone)
    {
        string account = Account();
        WWWForm form = NewForm(account);
        WWW www = new WWW(Constants.GetPasterDataURL, form);
        yield return www;

        PasterData pasterData = null;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[贴纸存档] " + www.error);
        }
        else
        {
            Debug.Log("[贴纸存档]-->" + www.text);
            JsonData json;
            // A rejected reply or missing data is handled like a network error and ends in an
            // empty archive.
            string dataJson = IsSuccess(www.text, out json) ? DataJson(json) : null;
            if (!string.IsNullOrEmpty(dataJson))
            {
                try
                {
                    pasterData = JsonUtility.FromJson<PasterData>(dataJson);
                }
                catch (Exception e)
                {
                    Debug.Log("[贴纸存档] 无法解析：" + e.Message);
                }
            }
        }
        // Null lists are replaced at every level, so onDone always receives a non-null archive
        // whose houses, pasters and position lists can be iterated without null checks.
        if (pasterData == null)
        {
            pasterData = new PasterData();
        }
        if (string.IsNullOrEmpty(pasterData.account))
        {
            pasterData.account = account;
        }
        if (pasterData.houseDatas == null)
        {
            pasterData.houseDatas = new List<PasterData.HouseData>();
        }
        foreach (PasterData.HouseData house in pasterData.houseDatas)
        {
            if (house.pasters == null)
            {
                house.pasters = new List<PasterData.Paster>();
            }
            foreach (PasterData.Paster paster in house.pasters)
            {
                if (paster.pastersPos == null)
                {
                    paster.pastersPos = new List<Vector2>();
                }
            }
        }
        onDone?.Invoke(pasterData);
    }

    /// <summary>
    /// 保存贴纸存档
    /// </summary>
    public static IEnumerator SavePasterData(PasterData pasterData, Action onDone = null)
    {
        if (pasterData == null)
        {
            onDone?.Invoke();
            yield break;
        }
        if (string.IsNullOrEmpty(pasterData.account))
        {
            // A missing account is filled from the login before serializing, so it is also saved
            // inside the JSON.
            pasterData.account = Account();
        }
        string json = JsonUtility.ToJson(pasterData);
        Debug.Log("[保存贴纸]-->" + json);
        WWWForm form = NewForm(pasterData.account);
        form.AddField("data", json, Encoding.UTF8);
        yield return Send(Constants.SavePasterDataURL, form, "[保存贴纸] 保存");
        // onDone runs whether or not the save succeeded.
        onDone?.Invoke();
    }

    #endregion

    #region 课堂

    /// <summary>
    /// 获取一本书的课堂记录（进度、星星），回调参数：是否成功、课堂记录
    /// </summary>
    public static IEnumerator GetInteractiveClasses(string bookid, Action<bool, InteractiveClassData.InteractiveClassWebData> onDone)
    {
        string account = Account();
        WWWForm form = NewForm(account);
        form.AddField("bookID", bookid ?? "", Encoding.UTF8);
        WWW www = new WWW(Constants.GetInteractiveClassesURL, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[课堂记录] " + www.error);
            // A network error reports (false, null).
            onDone?.Invoke(false, null);
            yield break;
        }
        Debug.Log("[课堂记录]-->" + www.text);
        JsonData json;
        string dataJson = IsSuccess(www.text, out json) ? DataJson(json) : null;
        InteractiveClassData.InteractiveClassWebData classData = null;
        if (!string.IsNullOrEmpty(dataJson))
        {
            try
            {
                classData = JsonUtility.FromJson<InteractiveClassData.InteractiveClassWebData>(dataJson);
            }
            catch (Exception e)
            {
                Debug.Log("[课堂记录] 无法解析：" + e.Message);
            }
        }
        // A rejected reply, missing data or unparsable data also report (false, null).
        if (classData == null)
        {
            onDone?.Invoke(false, null);
            yield break;
        }
        if (string.IsNullOrEmpty(classData.account))
        {
            classData.account = account;
        }
        //只留这本书的课堂
        List<InteractiveClassData.InteractiveClass> classes = new List<InteractiveClassData.InteractiveClass>();
        if (classData.classes != null)
        {
            foreach (InteractiveClassData.InteractiveClass item in classData.classes)
            {
                // Keeps entries whose bookID matches and entries with no bookID, and drops null
                // entries. Example: requesting "B1" from classes tagged B1, B2 and none keeps B1
                // and the untagged one.
                if (item != null && (string.IsNullOrEmpty(item.bookID) || item.bookID == bookid))
                {
                    classes.Add(item);
                }
            }
        }
        // The filtered list replaces classes. Even when nothing matches, success is reported with
        // an empty list.
        classData.classes = classes;
        onDone?.Invoke(true, classData);
    }

    /// <summary>
    /// 上传当前课堂（Data.interactiveClass）的进度：是否结课、进度、进度百分比
    /// </summary>
    public static IEnumerator UpdateInteractiveClasses(string isEnd, string schedule, string schedulePer, Action onDone = null)
    {
        // Reads the current class from Data.interactiveClass. Without one nothing is sent, but
        // onDone still runs.
        InteractiveClassData.InteractiveClass item = Data.interactiveClass;
        if (item == null)
        {
            Debug.Log("[课堂进度] 没有课堂数据");
            onDone?.Invoke();
            yield break;
        }
        WWWForm form = NewForm(Account());
        form.AddField("classID", item.classID ?? "", Encoding.UTF8);
        form.AddField("bookID", item.bookID ?? "", Encoding.UTF8);
        form.AddField("unitID", item.unitID ?? "", Encoding.UTF8);
        form.AddField("beginTime", item.beginTime ?? "", Encoding.UTF8);
        // endTime is stamped at send time rather than taken from the class data.
        form.AddField("endTime", Tools.GetTimeStamp(true), Encoding.UTF8);
        form.AddField("starCount", item.starCount);
        form.AddField("starMax", item.starMax);
        form.AddField("isEnd", isEnd ?? "", Encoding.UTF8);
        form.AddField("schedule", schedule ?? "", Encoding.UTF8);
        form.AddField("schedulePer", schedulePer ?? "", Encoding.UTF8);
        yield return Send(Constants.UpdateInteractiveClassesURL, form, "[课堂进度] 上传");
        // onDone runs whatever the upload result.
        onDone?.Invoke();
    }

    #endregion
}
