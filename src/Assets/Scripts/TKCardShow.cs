/*
 * Each time the component is enabled, it asks GlobalControl to refresh card data. It then lists
 * the user's cards under Box with name, end date, a due marker and remaining hours. Child 0 of Box
 * is left alone, and rows from index 1 onward are reused. A row is created from the card prefab
 * only when the box runs out, and leftover rows stay hidden. The layout is rebuilt at once so
 * sizes match the new rows.
 */
using LitJson;
using TalnoRex;
using UnityEngine;
using UnityEngine.UI;

public class TKCardShow : MonoBehaviour
{
    public GameObject card;
    public Transform Box;

    void OnEnable()
    {
        GlobalControl.Get.ReCardData(() =>
        {
            for (int i = 1; i < Box.childCount; i++)
            {
                Box.GetChild(i).gameObject.SetActive(false);
            }
            int index = 1;
            foreach (var data in TKData.Instance.UserData.card)
            {
                GameObject obj;
                if (Box.childCount == index)
                {
                    obj = Instantiate(card, Box);
                }
                else
                {
                    obj = Box.GetChild(index).gameObject;
                }
                obj.SetActive(true);
                obj.transform.GetChild(0).GetComponent<Text>().text = TKCardManager.Instance.GetName(data.id);
                obj.transform.GetChild(1).GetComponent<Text>().text = "截止日期：\n" + Tools.GetDateTime(data.endtime).Date.ToString();
                obj.transform.GetChild(2).gameObject.SetActive(TKCardManager.Instance.IsDue(data));
                // timeleft is in seconds and is shown as hours to two decimals: for example, 5400
                // shows as 1.50.
                obj.transform.GetChild(3).GetComponent<Text>().text = "剩余时间：" + (float.Parse(data.timeleft) / 3600).ToString("#0.00") + "小时";
                index++;
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(Box.GetComponent<RectTransform>());
        });
    }
}
