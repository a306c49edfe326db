using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 百度翻译的AppId和秘钥
/// </summary>
public class TranslateCtrl : MonoBehaviour
{
    //百度翻译申请到的 appid
    public static string APPID = "YOUR_APP_ID";
    //百度翻译申请到的 API 服务密钥
    public static string KEY = "YOUR_API_KEY";
    //百度翻译分配的 API 公共链接
    public static string URL = "https://fanyi-api.baidu.com/api/trans/vip/translate";

}


//翻译json的格式类型
[System.Serializable]
public class ResultData
{
    /// <summary>
    /// Field names must match the keys of the translation response JSON, because JsonUtility maps
    /// fields by name.
    /// </summary>
    public string from;
    public string to;
    public List<Trans_Result> trans_result;
}

[System.Serializable]
public class Trans_Result
{
    /// <summary>
    /// Same naming rule: src holds the source text and dst its translation.
    /// </summary>
    public string src;
    public string dst;
}
