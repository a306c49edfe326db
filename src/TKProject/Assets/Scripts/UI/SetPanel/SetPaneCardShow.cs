/*
 * Shows the account's course cards in the settings panel and activates new ones by serial number.
 * On enable, the IsYun build shows only the time object, while other builds show both bars and
 * rebuild the card list from Data.loginData. Activation takes two steps: OpenCdk checks the input
 * and opens a confirmation, and Activate posts the serial with a signed timestamp. On success
 * Activate reloads the cards through GlobalDetection and redraws the list.
 */
using LitJson;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SetPaneCardShow : MonoBehaviour
{
    public GameObject Bar2;
    public GameObject Bar3;

    public InputField cdk_input;
    public GameObject Cdk_Hint;

    public TextMeshProUGUI time_hint;
    public Text Phone_text;
    public Transform Box;
    public GameObject Card;
    public GameObject HintShow;
    public Text Hint_Tex;
    public GameObject showTimeObj;

    private void OnEnable()
    {
        showTimeObj.SetActive(Constants.IsYun);
        Bar2.SetActive(!Constants.IsYun);
        Bar3.SetActive(!Constants.IsYun);
        if (!Constants.IsYun)
            ShowCard();
    }


    /// <summary>
    /// 向面板中添加卡片信息
    /// </summary>
    private void ShowCard()
    {

        Phone_text.text = GlobalDetection.Get.PhoneNumber;
        // Child 0 of Box is left untouched; card views start at index 1 and reuse existing
        // children before creating new ones.
        for (int i = 1; i < Box.childCount; i++)
        {
            Box.GetChild(i).gameObject.SetActive(false);
        }
        int Index = 1;
        int num = 0;
        foreach (var item in Data.loginData.data.card)
        {
            GameObject CardShow;
            // A view is instantiated only when every child is in use. With two children and three
            // cards, the first card reuses child 1 and the next two are created.
            if (Box.childCount == Index)
            {
                CardShow = Instantiate(Card, Box);
            }
            else
            {
                CardShow = Box.GetChild(Index).gameObject;
            }
            CardShow.SetActive(true);
            CardShow.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = TKCardManager.Instance.GetName(item.id);
            CardShow.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "截止日期：\n" + Tools.GetDateTime(item.endtime).Date.ToString();
            // timeleft is in seconds, so 5400 shows as 1.50 hours.
            CardShow.transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = "剩余时间：" + ((float.Parse(item.timeleft)) / 3600).ToString("#0.00") + "小时";
            // Child 2 is the near-expiry marker, and num counts those cards for the summary line.
            if (TKCardManager.Instance.IsDue(item))
            {
                CardShow.transform.GetChild(2).gameObject.SetActive(true);
                num++;
            }
            else
            {
                CardShow.transform.GetChild(2).gameObject.SetActive(false);
            }
            Index++;
        }

        if (Data.loginData.data.card.Count > 0)
        {
            var time = float.Parse(Data.loginData.data.card[0].timeleft);
            // After the loop Index is one past the last card, so Index - 1 is the number of cards
            // shown.
            time_hint.text = $"拥有课程卡共{Index - 1}张" + (num > 0 ? $"<color=red>(快到期{num}张)</color>" : "");
        }
        else
        {
            time_hint.text = "课程剩余时间:0小时";
        }
        // Forces Box to lay out its new children in this frame rather than the next.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Box.GetComponent<RectTransform>());
    }

    public void OpenCdk()
    {
        if (string.IsNullOrEmpty(cdk_input.text))
        {
            Hint("请正确填写序列号");
            return;
        }
        Cdk_Hint.SetActive(true);
    }

    public void Activate()
    {
        Cdk_Hint.SetActive(false);
        string timestamp = Tools.GetTimeStamp(true);
        string url = Constants.Activate;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("safekey", Tools.UserMd5(Constants.TKsecretid + timestamp));
        data.Add("timestamp", timestamp);
        data.Add("serialnumber", cdk_input.text);
        data.Add("account", Data.loginData.data.account);

        StartCoroutine(TalnoRex.WebTools.SendData(url, data, (string str) => {
            Debug.Log(str);
            var  jsonObj = JsonMapper.ToObject(str);
            var erro = int.Parse(jsonObj["errorinfo"]["errorid"].ToString());
            // Id 1 refreshes the cards and clears the input, and 13 and 14 have their own hints.
            // Any other id gets a generic retry hint.
            if (erro == 1)
            {
                LoadCard();
                cdk_input.text = "";
            }
            else if (erro == 13)
            {
                Hint("序列号错误");
            }
            else if (erro == 14)
            {
                Hint("序列号已被使用");
            }
            else
            {
                Hint("网络错误或序列号错误,请重试");
            }
        }));
    }

    private void Hint(string str)
    {
        HintShow.SetActive(true);
        Hint_Tex.text = str;
    }

    private void LoadCard()
    {
        // The list is redrawn only after GlobalDetection reports the reload done.
        GlobalDetection.Get.LoadCard(()=> {
            Hint("已解锁使用权限");
            ShowCard();
        });
    }



}
