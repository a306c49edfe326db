/*
 * Explain panel where the player finds every occurrence of a letter in a word. Init reads
 * word|letter from the item, wraps each character in a TextMeshPro link named by its index, and
 * counts case-insensitive matches as maxNum. onTextClicked gets the link id and link text. It
 * records correct taps by index and redraws found letters in colour. Once all are found, it shows
 * the next button and the score image.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FindWordAlphabet_Explain : ExplainPanel
{
    public TextMeshProUGUI text;

    public Image scoreImage;
    public GameObject nextButton;
    private Explain explain;
    private string word;
    private string letter;
    private List<string> strList;
    /// <summary>
    /// Example: word Banana with letter A gives 3. With no match it is 0, and the button never
    /// appears because no tap matches.
    /// </summary>
    private int maxNum;
    // Start is called before the first frame update
    void Start()
    {
        explain = CoreEngine.Get.gameObject.GetComponent<Explain>();
    }

    public void Init(ExplainItem explainItem)
    {
        if (explainItem != null)
        {
            nextButton.SetActive(false);
            scoreImage.gameObject.SetActive(false);

            string[] strs = explainItem.content.Split('|');
            word = strs[0].Trim();
            letter = strs[1].Trim().ToLower();

            text.text = "";
            maxNum = 0;
            for (int i=0;i< word.Length;i++)
            {
                text.text += "<link=\"" + i + "\">" + word[i].ToString() + "</link>";
                if (word[i].ToString().ToLower()==letter)
                {
                    maxNum += 1;
                }
            }
            strList = new List<string>();
        }
    }

    public override void VedioCallback()
    {

    }

    public void onTextClicked(string pId,string pLink, Vector3 pVector3)
    {
        if (pLink.ToLower() == letter)
        {
            // Tracking taps by index means tapping the same letter twice counts only once.
            if (!strList.Contains(pId))
            {
                strList.Add(pId);
            }

            text.text = "";
            for (int i = 0; i < word.Length; i++)
            {
                if (!strList.Contains(i.ToString()))
                {
                    text.text += "<link=\"" + i + "\">" + word[i].ToString() + "</link>";
                }
                else
                {
                    text.text += "<link=\"" + i + "\"><color=#CC5520>" + word[i].ToString() + "</color></link>";
                }
            }

            if (strList.Count >= maxNum)
            {
                nextButton.SetActive(true);
                scoreImage.gameObject.SetActive(true);
            }
        }
    }

    public void onNextButtonClicked()
    {
        // Moves to the P page of the item held by the Explain component.
        ExplainManage.NextExplain(explain.explainItem.P);
    }
}
