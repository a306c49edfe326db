/*
 * Builds and posts practice records. TKData_Sent is a lazily created singleton that holds the
 * account, a per-login tag and three TKSendData slots. Each TKSendData is built for one
 * Director.InType and prepares a form dictionary with fixed keys, a record root and the target
 * endpoint. SetPrcs adds or updates practice items. DataSent stamps the end time, serializes the
 * items into prcDetail and their sum into prcScore, and posts every field as a form. Init must run
 * before any TKSendData is constructed, because the constructors copy Account and OnlyTAG at that
 * moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TKData_Sent
{
    /// <summary>
    /// Static and set only by Init, so the same values are shared by every record built afterwards.
    /// </summary>
    private static string account;
    private static string onlyTAG;

    public TKSendData BookData;
    public TKSendData ClassData;
    public TKSendData DictData;

    public static string Account
    {
        get
        {
            return account;
        }
    }

    public static string OnlyTAG
    {
        get
        {
            return onlyTAG;
        }
    }

    static TKData_Sent _instance;
    public static TKData_Sent Get
    {
        get
        {
            // Created on first access; the private constructor keeps this the only instance.
            if (_instance == null)
                _instance = new TKData_Sent();
            return _instance;
        }
    }

    private TKData_Sent() { }

    public void Init()
    {
        //登录的时候字段赋值一次
            account = Data.loginData.data.account;
            // Hashes the account together with a timestamp, then removes 8 characters from each
            // end. For a 32-character digest, this leaves the middle 16 as the tag.
            var str = new StringBuilder(Tools.UserMd5(account + Tools.GetTimeStamp(true)));
            str.Remove(0, 8);
            str.Remove(str.Length - 8, 8);
            onlyTAG = str.ToString();     
    }
}
public class TKSendData
{
    public Director.InType Intype;
    public Dictionary<string, string> Data;
    public string uri;
    public PrcRoot NorPrc;
    public DicPrcRoot DicPrc;

    public TKSendData(Director.InType type)
    {
        Intype = type;

        // Book and Class use NorPrc, while Dictionary uses DicPrc. Any other value leaves Data,
        // uri and both roots unset.
        switch (Intype)
        {
            case Director.InType.Book:
                NorPrc = new PrcRoot();
                NorPrc.prcDetail = new List<PrcDetailItem>();
                
                // Empty values mark fields that callers fill in through Setdata. The Dictionary
                // form below has no bookID key, and the Class form adds the schedule keys.
                Data = new Dictionary<string, string>()
                {
                    {"account", TKData_Sent.Account},
                    {"courseID", "" },
                    {"prcID", TKData_Sent.OnlyTAG },
                    {"bookID", "" },
                    {"unitID", "" },
                    {"prcDetail", "" },
                    {"prcScore", "" },
                    {"starCount", "" },
                    {"isEnd", "" },
                    {"startTime", "" },
                    {"endTime", "" },
                    {"code", LoginTools.CodeNum },
                };

                uri = "http://192.168.1.128/tks/v1/tk_pc?moduleType=book";
                break;
            case Director.InType.Dictionary:
                DicPrc = new DicPrcRoot();
                DicPrc.prcDetail = new List<DicPrcDetailItem>();

                Data = new Dictionary<string, string>()
                {
                    {"account", TKData_Sent.Account},
                    {"courseID", "" },
                    {"prcID", TKData_Sent.OnlyTAG },
                    {"unitID", "" },
                    {"prcDetail", "" },
                    {"prcScore", "" },
                    {"starCount", "" },
                    {"isEnd", "" },
                    {"startTime", "" },
                    {"endTime", "" },
                    {"code", LoginTools.CodeNum },
                };

                uri = "http://192.168.1.128/tks/v1/tk_pc?moduleType=dict";
                break;
            case Director.InType.Class:
                NorPrc = new PrcRoot();
                NorPrc.prcDetail = new List<PrcDetailItem>();
                
                Data = new Dictionary<string, string>()
                {
                    {"account", TKData_Sent.Account},
                    {"courseID", "" },
                    {"prcID", TKData_Sent.OnlyTAG },
                    {"bookID", "" },
                    {"unitID", "" },
                    {"prcDetail", "" },
                    {"prcScore", "" },
                    {"starCount", "" },
                    {"isEnd", "" },
                    {"startTime", "" },
                    {"endTime", "" },
                    {"schedule", "" },
                    { "schedulePer" ,"" },
                    {"code", LoginTools.CodeNum },
                };

                uri = "http://192.168.1.128/tks/v1/tk_pc?moduleType=class";
                break;
            default:
                break;
        }
        
       
       
    }

    /// <summary>
    /// Only replaces values for keys the constructor created. Unknown keys are logged and ignored,
    /// so a new field must first be added to the constructor's dictionary.
    /// </summary>
    public void Setdata(string key, string value)
    {
        if (Data.ContainsKey(key))
        {
            Data[key] = value;
        }
        else
        {
            Debug.Log("未找到变量名字" + "----->" + key);
        }
    }
    public void SetPrc()
    {
        string data = "";
        // prcScore is the plain sum of every item's lastScore: items scoring 80 and 90.5 give
        // "170.5".
        float ly = 0;
        if (Intype == Director.InType.Dictionary)
        {
            for (int i = 0; i < DicPrc.prcDetail.Count; i++)
            {
                DicPrcDetailItem item = DicPrc.prcDetail[i];
                ly += item.lastScore;
            }

            // JsonUtility serializes the whole [Serializable] root, with its list, into one string
            // that becomes prcDetail.
            data = JsonUtility.ToJson(DicPrc);
        }
        else
        {
            for (int i = 0; i < NorPrc.prcDetail.Count; i++)
            {
                PrcDetailItem item = NorPrc.prcDetail[i];
                ly += item.lastScore;
            }

            data = JsonUtility.ToJson(NorPrc);
        }
        
        Setdata("prcScore", ly.ToString());
        Setdata("prcDetail", data);
    }

    public IEnumerator DataSent(Action action = null)
    {
        // endTime is set here, so each record is stamped at the time it is sent.
        Setdata("endTime", Tools.GetTimeStamp(true));
        SetPrc();

        WWWForm form = new WWWForm();
        // Empty values are logged but still sent as fields.
        var em = Data.GetEnumerator();
        for (int i = 0; i < Data.Count; i++)
        {
            em.MoveNext();
            if (em.Current.Value == "")
            {
                Debug.Log(em.Current.Key);
            }
            form.AddField(em.Current.Key, em.Current.Value);
        }

        // Passing a form makes this a POST; yielding the WWW waits until the request finishes.
        WWW t = new WWW(uri, form);

        yield return t;

        if (t.error != null)
        {
            Debug.Log(t.error);
        }
        else
        {
            Debug.Log(uri);
            Debug.Log("TK数据保存成功！");
            // Logs the "info" field of the JSON reply.
            Debug.Log(LitJson.JsonMapper.ToObject(t.text)["info"].ToString());

        }
        // The callback runs whether or not the request failed.
        action?.Invoke();

    }

    /// <summary>
    /// 设置练习记录
    /// </summary>
    public void SetPrcs(string index, float lastScore, Prctype type = Prctype.other, List<DetailItem> detail = null)
    {
        // Sending the same index again updates it in place: prcTime goes up by one, lastScore and
        // type are replaced, and detail becomes a copy of the new list. Index "3" practised twice
        // ends with prcTime 2 and the second score.
        if (Intype != Director.InType.Dictionary)
        {
            bool b = true;
            // There is no break in this loop, so every item with a matching index is updated.
            foreach (var item in NorPrc.prcDetail)
            {
                if (item.index == index)
                {
                    item.lastScore = lastScore;
                    item.prcTime += 1;
                    // The enum is stored as an int, through its hash code.
                    item.type = type.GetHashCode();
                    item.detail = new List<DetailItem>();
                    if (detail != null)
                        item.detail.AddRange(detail);
                    b = false;
                }
            }

            if (b)
            {
                PrcDetailItem prcItem = new PrcDetailItem();
                prcItem.index = index;
                prcItem.lastScore = lastScore;
                prcItem.prcTime = 1;
                prcItem.type = type.GetHashCode();
                prcItem.detail = new List<DetailItem>();
                if (detail != null)
                    prcItem.detail.AddRange(detail);

                NorPrc.prcDetail.Add(prcItem);
            }
        }
        else
        {
            bool b = true;
            // Dictionary items keep only the score and the attempt count, and the loop stops at
            // the first match.
            foreach (var item in DicPrc.prcDetail)
            {
                if (item.index == index)
                {
                    item.lastScore = lastScore;
                    item.prcTime += 1;
                    b = false;
                    break;
                }
            }

            if (b)
            {
                DicPrcDetailItem prcItem = new DicPrcDetailItem();
                prcItem.index = index;
                prcItem.lastScore = lastScore;
                prcItem.prcTime = 1;

                DicPrc.prcDetail.Add(prcItem);
            }
        }
    }
}
/// <summary>
/// 通用类
/// </summary>
public class KindPrc
{
    public string index = "";
    public Dictionary<string, PrcDetail> detail;
    public int prcTime;
    public float lastScore;
    public Prctype type;
}

public class PrcDetail
{
    public string word;
    public int score;

    public PrcDetail() { }
    public PrcDetail(string _word, int _score)
    {
        word = _word;
        score = _score;
    }

}
/// <summary>
/// Root and item types are [Serializable] so JsonUtility can write them in SetPrc.
/// </summary>
[Serializable]
public class PrcRoot
{
    public List<PrcDetailItem> prcDetail;
}
/// <summary>
/// One practice entry, keyed by index, holding the latest score, the attempt count and a
/// per-character detail list.
/// </summary>
[Serializable]
public class PrcDetailItem
{
    public string index;
    public List<DetailItem> detail;
    public int prcTime;
    public float lastScore;
    public int type;
}
[Serializable]
public class DetailItem
{
    public string chara;
    public float score;
}
[Serializable]
public class DicPrcRoot
{
    public List<DicPrcDetailItem> prcDetail;
}
[Serializable]
public class DicPrcDetailItem
{
    public string index;
    public int prcTime;
    public float lastScore;
}
