/*
 * Tracks which access cards a user holds and picks one to charge for study time. SetData rebuilds
 * a dictionary from a fixed list of card ids, each with an empty end time, then overlays the
 * server's cards. HasCard treats a card as held when its end time is not in the past. SetUseCard
 * picks, among the held cards covering a book and level, the one ending soonest. UpdateCard posts
 * the used time for that card and clears the choice. SetData must therefore run before the checks,
 * and SetUseCard before UpdateCard.
 */
using LitJson;
using System.Collections.Generic;
using System.Text;
using TalnoRex;
using UnityEngine;

public class TKCardManager
{
    private static TKCardManager _instance = new TKCardManager();
    public static TKCardManager Instance => _instance;

    /// <summary>
    /// Known card ids. Init gives each one a placeholder entry, so lookups find a record even for
    /// cards the user lacks.
    /// </summary>
    private List<string> Cards = new List<string>() {
        "TKAI",
        "TKAI-A",
        "TKAI-A1",
        "TKAI-A2",
        "TKAI-A3",
        "TKAI-A4",
        "TKAI-A5",
        "TKAI-B",
        "TKAI-B1",
        "TKAI-B2",
        "TKAI-B3",
        "TKAI-B4",
        "TKAI-B5",
        "TKAI-C",
        "TKAI-C1",
        "TKAI-C2",
        "TKAI-C3",
        "TKAI-C4",
        "TKAI-C5",
        "TKAI-D",
        "TKAI-D1",
        "TKAI-D2",
        "TKAI-D3",
        "TKAI-D4",
        "TKAI-D5",
        "TKAI-E",
        "TKAI-E1",
        "TKAI-E2",
        "TKAI-E3",
        "TKAI-E4",
        "TKAI-E5",
        "TKAI-F",
        "TKAI-F1",
        "TKAI-F2",
        "TKAI-F3",
        "TKAI-F4",
        "TKAI-F5",
        "TKTUTAI",
        "TKADVAI",
        "TKADVAI-1",
        "TKADVAI-2",
        "TKADVAI-3",
        "TKADVAI-4",
        "TKADVAI-5",
        "TKADVAI-6",
        "TKDICT",
        "TKPHONICS"
    };
    /// <summary>
    /// Keyed by card id. Holds the placeholders and the server records, including ids that are not
    /// in Cards.
    /// </summary>
    private Dictionary<string, LoginData.DataObj.CardObj> Datas = new Dictionary<string, LoginData.DataObj.CardObj>();
    /// <summary>
    /// Card id chosen by SetUseCard; null or empty means UpdateCard charges nothing.
    /// </summary>
    private string UseCard;//记录使用的卡片id
    private TKCardManager()
    {
    }
    private void Init()
    {
        // Clearing first means records from an earlier SetData call do not survive.
        Datas.Clear();
        foreach (string str in Cards)
        {
            Datas.Add(str, new LoginData.DataObj.CardObj() {id = str, timeleft = "", endtime = ""});
        }
    }
    public void SetData(List<LoginData.DataObj.CardObj> cards)
    {
        Init();
        if (cards != null)
        {
            foreach (LoginData.DataObj.CardObj card in cards)
            {
                // A server record replaces the placeholder with the same id, and unknown ids are
                // added so lookups still find them. If the list repeats an id, the later record
                // wins.
                if (Datas.ContainsKey(card.id))
                {
                    Datas[card.id] = card;
                }
                else
                {
                    Datas.Add(card.id, card);
                    Debug.Log("不存在的卡：" + card.id);
                }
            }
        }
    }
    private LoginData.DataObj.CardObj GetCard(string id)
    {
        if (Datas.ContainsKey(id))
        {
            return Datas[id];
        }
        return null;
    }
    /// <summary>
    /// A card counts as held when it is non-null and its end time is non-empty and not earlier than
    /// now. Placeholders, with their empty end times, therefore fail.
    /// </summary>
    public bool HasCard(LoginData.DataObj.CardObj card)
    {
        if (card != null && !string.IsNullOrEmpty(card.endtime) &&
            Tools.GetDateTime(card.endtime) >= System.DateTime.Now)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Maps a book and level to a per-level id. For example, level B3 on a TK book gives TKAI-B3.
    /// TKA books give TKADVAI- plus the level, TKP books give TKPHONICS, and anything else gives
    /// TKDICT.
    /// </summary>
    private string GetCardID(string book, string level)
    {
        if (BookTool.IsTK(book))
        {
            return "TKAI-" + level;
        }
        if (BookTool.IsTKA(book))
        {
            return "TKADVAI-" + level;
        }
        if (BookTool.IsTKP(book))
        {
            return "TKPHONICS";
        }
        return "TKDICT";
    }
    /// <summary>
    /// Book-wide variant: TKTUTAI for TK books and TKADVAI for TKA books, with the same TKPHONICS
    /// and TKDICT fallbacks.
    /// </summary>
    private string GetCardID(string book)
    {
        if (BookTool.IsTK(book))
        {
            return "TKTUTAI";
        }
        if (BookTool.IsTKA(book))
        {
            return "TKADVAI";
        }
        if (BookTool.IsTKP(book))
        {
            return "TKPHONICS";
        }
        return "TKDICT";
    }
    /// <summary>
    /// Checks from narrowest to widest: the exact level card, then for TK books the letter card
    /// from the level's first character, then the book-wide card for TK or TKA books, then TKAI.
    /// For example, a TK book at level C2 tries TKAI-C2, TKAI-C, TKTUTAI and TKAI in turn.
    /// </summary>
    public bool HasCard(string book, string level)
    {
        if (HasCard(GetCard(GetCardID(book, level))))
        {
            Debug.Log("含有卡片：" + book + "-" + level);
            return true;
        }
        if (BookTool.IsTK(book))
        {
            if (HasCard(GetCard(GetCardID(book, level[0].ToString()))))
            {
                Debug.Log("含有卡片：" + book + "-" + level[0]);
                return true;
            }
        }
        if (BookTool.IsTK(book) || BookTool.IsTKA(book))
        {
            if (HasCard(GetCard(GetCardID(book))))
            {
                Debug.Log("含有卡片：" + book);
                return true;
            }
        }
        if (HasCard(GetCard("TKAI")))
        {
            Debug.Log("含有卡片:TKAI");
            return true;
        }
        return false;
    }
    /// <summary>
    /// Due means held with fewer than 7 whole days left. TimeSpan.Days truncates, so 6 days 23
    /// hours counts as due and exactly 7 days does not.
    /// </summary>
    public bool IsDue(LoginData.DataObj.CardObj card)
    {
        if (HasCard(card))
        {
            return ((Tools.GetDateTime(card.endtime) - System.DateTime.Now).Days < 7);
        }
        return false;
    }
    /// <summary>
    /// Ids without a case, including TKAI itself, fall to the default label.
    /// </summary>
    public string GetName(string id)
    {
        switch (id)
        {
            case "TKTUTAI": return "Talky口语教练全级";
            case "TKAI-A": return "Talky口语教练A级";
            case "TKAI-A1": return "Talky口语教练A级1册";
            case "TKAI-A2": return "Talky口语教练A级2册";
            case "TKAI-A3": return "Talky口语教练A级3册";
            case "TKAI-A4": return "Talky口语教练A级4册";
            case "TKAI-A5": return "Talky口语教练A级5册";
            case "TKAI-B": return "Talky口语教练B级";
            case "TKAI-B1": return "Talky口语教练B级1册";
            case "TKAI-B2": return "Talky口语教练B级2册";
            case "TKAI-B3": return "Talky口语教练B级3册";
            case "TKAI-B4": return "Talky口语教练B级4册";
            case "TKAI-B5": return "Talky口语教练B级5册";
            case "TKAI-C": return "Talky口语教练C级";
            case "TKAI-C1": return "Talky口语教练C级1册";
            case "TKAI-C2": return "Talky口语教练C级2册";
            case "TKAI-C3": return "Talky口语教练C级3册";
            case "TKAI-C4": return "Talky口语教练C级4册";
            case "TKAI-C5": return "Talky口语教练C级5册";
            case "TKAI-D": return "Talky口语教练D级";
            case "TKAI-D1": return "Talky口语教练D级1册";
            case "TKAI-D2": return "Talky口语教练D级2册";
            case "TKAI-D3": return "Talky口语教练D级3册";
            case "TKAI-D4": return "Talky口语教练D级4册";
            case "TKAI-D5": return "Talky口语教练D级5册";
            case "TKAI-E": return "Talky口语教练E级";
            case "TKAI-E1": return "Talky口语教练E级1册";
            case "TKAI-E2": return "Talky口语教练E级2册";
            case "TKAI-E3": return "Talky口语教练E级3册";
            case "TKAI-E4": return "Talky口语教练E级4册";
            case "TKAI-E5": return "Talky口语教练E级5册";
            case "TKAI-F": return "Talky口语教练F级";
            case "TKAI-F1": return "Talky口语教练F级1册";
            case "TKAI-F2": return "Talky口语教练F级2册";
            case "TKAI-F3": return "Talky口语教练F级3册";
            case "TKAI-F4": return "Talky口语教练F级4册";
            case "TKAI-F5": return "Talky口语教练F级5册";
            case "TKADVAI": return "Advance口语教练全册";
            case "TKADVAI-1": return "Advance口语教练1册";
            case "TKADVAI-2": return "Advance口语教练2册";
            case "TKADVAI-3": return "Advance口语教练3册";
            case "TKADVAI-4": return "Advance口语教练4册";
            case "TKADVAI-5": return "Advance口语教练5册";
            case "TKADVAI-6": return "Advance口语教练6册";
            case "TKDICT": return "Talky口语教练字典";
            case "TKPHONICS": return "TK Phonics";
                default: return "一卡通";
        }
    }
    /// <summary>
    /// Gathers up to four held candidates: TKAI, the book-wide card, the exact level card, and for
    /// TK books the letter card. Dict books skip both level cards. Sorting by end time puts the
    /// card that expires first at index 0.
    /// </summary>
    private LoginData.DataObj.CardObj GetUseCard(string book,string level)
    {
        List<LoginData.DataObj.CardObj> cards = new List<LoginData.DataObj.CardObj>();
        LoginData.DataObj.CardObj allcard = GetCard("TKAI"), bookCard = GetCard(GetCardID(book)),
            nowLevel = null, tklevel = null;
        if (!BookTool.IsDict(book))
        {
            nowLevel = GetCard(GetCardID(book, level));
            if (BookTool.IsTK(book))
            {
                tklevel = GetCard(GetCardID(book, level[0].ToString()));
            }
        }
        if (HasCard(allcard))
        {
            cards.Add(allcard);
        }
        if (HasCard(bookCard))
        {
            cards.Add(bookCard);
        }
        if (HasCard(nowLevel))
        {
            cards.Add(nowLevel);
        }
        if (HasCard(tklevel))
        {
            cards.Add(tklevel);
        }
        if (cards.Count > 0)
        {
            cards.Sort(SortTime);
            return cards[0];
        }
        return null;
    }

    /// <summary>
    /// Sorts ascending by parsed end time, so a card ending in three days comes before one ending
    /// in thirty.
    /// </summary>
    private int SortTime(LoginData.DataObj.CardObj x, LoginData.DataObj.CardObj y)
    {
        return Tools.GetDateTime(x.endtime).CompareTo(Tools.GetDateTime(y.endtime));
    }
    //根据书本与级别设置使用的卡片
    public void SetUseCard(string book,string level)
    {
        LoginData.DataObj.CardObj card = GetUseCard(book, level);
        if(card != null)
        {
            UseCard = card.id;
            Debug.Log("使用卡片：" + UseCard);
        }
        else
        {
            Debug.Log("无卡片");
            UseCard = null;
        }
    }
    /// <summary>
    /// With no chosen card, the callback runs at once and nothing is sent. Otherwise the form
    /// carries the timestamp, the safekey, the account, the card id and t as the time field.
    /// </summary>
    public void UpdateCard(int t, string _account, System.Action action = null)
    {
        if (string.IsNullOrEmpty(UseCard))
        {
            action?.Invoke();
            return;
        }
        string timestamp = Tools.GetTimeStamp(true);
        string safekey = Tools.UserMd5(Constants.TKsecretid + timestamp);
        var form = new WWWForm();
        form.AddField("safekey", safekey, Encoding.UTF8);
        form.AddField("timestamp", timestamp, Encoding.UTF8);
        form.AddField("account", _account, Encoding.UTF8);
        form.AddField("card", UseCard, Encoding.UTF8);
        form.AddField("time", t);
        WWW www = new WWW(Constants.TKUpUseTime, form);
        // Loops until the request reports done, so the reply is read within this same call.
        do
        {
        } while (www.isDone == false);
        if (string.IsNullOrEmpty(www.error))
        {
            JsonData jb = JsonMapper.ToObject(www.text);
            int errorId = int.Parse(jb["errorinfo"]["errorid"].ToString());
            // errorid 1 stores the server's timesleft in Data.resiTime; 11 and 12 only log. The
            // callback runs in every reply case and also on a transport error.
            if (errorId == 1)
            {
                Debug.Log("[更新时间] 更新成功");
                Debug.Log("[剩余时间] " + jb["data"]["timesleft"].ToString());
                Data.resiTime = float.Parse(jb["data"]["timesleft"].ToString());
            }
            else if (errorId == 11)
            {
                Debug.Log("[更新时间] 参数不全或错误");
                Debug.Log("safekey:" + safekey);
                Debug.Log("timestamp:" + timestamp);
                Debug.Log("account:" + Data.loginData.data.account);
                Debug.Log("card:" + UseCard);
                Debug.Log("time:" + t);
            }
            else if (errorId == 12)
            {
                Debug.Log("[更新时间] 无权限（安全认证没通过）");
            }
            action?.Invoke();
        }
        else
        {
            action?.Invoke();
        }

        // Clearing UseCard means each charge needs a fresh SetUseCard; a second UpdateCard would
        // take the early return.
        UseCard = "";
    }
}
