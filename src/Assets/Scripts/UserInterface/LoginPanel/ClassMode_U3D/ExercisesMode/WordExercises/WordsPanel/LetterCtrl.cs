/*
 * Shows up to three stars for a word letter and an optional progress bar. Stars come from a count
 * or from a score, and the bar hides itself once progress reaches 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LetterCtrl : MonoBehaviour
{
    public List<Transform> stars = new List<Transform>();
    public Transform fulfillment;
    public Image fulfillmentImage;
    public Text  fulfillmentText;

    void Start()
    {
        ShowStarsByCount(0);
        fulfillment.gameObject.SetActive(false);
    }

    void Update()
    {

    }

    /// <summary>
    /// 显示完成度
    /// </summary>
    /// <param name="count"></param>
    public void ShowStarsByCount(int count)
    {
        foreach (Transform item in stars)
        {
            item.gameObject.SetActive(false);
        }
        // All stars are hidden first; a count above 3 leaves them all hidden.
        if (count <= 3)
        {
            for (int i = 0; i < count; i++)
            {
                stars[i].gameObject.SetActive(true);
            }
        }
    }

    public void ShowStarsByScore(float score)
    {
        // Score bands: 0 gives no stars, up to 40 gives 1, up to 85 gives 2, above 85 gives 3,
        // e.g. 50 gives 2.
        if (score == 0)
        {
            ShowStarsByCount(0);
        }
        else if (score <= 40)
        {
            ShowStarsByCount(1);
        }
        else if (score <= 85)
        {
            ShowStarsByCount(2);
        }
        else
        {
            ShowStarsByCount(3);
        }
    }

    /// <summary>
    /// 进度显示
    /// </summary>
    /// <param name="ful"></param>
    public void SetFulfillment(float ful)
    {
        fulfillment.gameObject.SetActive(true);
        fulfillmentImage.fillAmount = ful;
        // The text uses the raw product without rounding, e.g. 0.25 shows "Progress:25%".
        fulfillmentText.text = "Progress:" + ful*100 + "%";
        // Complete progress hides the whole bar after setting it to full.
        if (ful>=1)
        {
            fulfillmentImage.fillAmount = 1;
            fulfillmentText.text = "Progress:100%";
            fulfillment.gameObject.SetActive(false);
        }
    }
}
