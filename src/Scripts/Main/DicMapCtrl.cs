/*
 * Builds a level map of the current book's dictionary, one map slot for each group of ten words.
 * Start runs four steps in order: GetCount sets Count, GetIndexList picks which slots to use from
 * Count, InitBall hides every slot, and ShowBall turns on and numbers the chosen slots. ShowBall
 * then unlocks the first level that is not yet finished. While the scene runs, Update adds frame
 * time to the dictionary practice time, and the back button uploads that time.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class DicMapCtrl : MonoBehaviour
{
    public List<DicMapLevelItemCtrl> dicMapLevelItemCtrls = new List<DicMapLevelItemCtrl>();
    public List<DicMapLevelItemCtrl> showDicMapLevelItems = new List<DicMapLevelItemCtrl>();

    public List<int> indexList = new List<int>();

    public UnityEngine.UI.Text titleText;
    int Count;
    // Use this for initialization
    void Start()
    {
        titleText.text = "GALDARA dictionary " + Data.BookID;
        GetCount();
        GetIndexList();
        InitBall();
        ShowBall();
    }

    void Update()
    {
        Data.dicPracticeTime.dictionary.usetime += Time.deltaTime;
    }

    /// <summary>
    /// Count is the word count divided by ten and rounded up, so 23 words give 3 levels.
    /// </summary>
    public void GetCount()
    {
        int count = Data.bookWordData.book.words.Count;
        if (count % 10 > 0) Count = count / 10 + 1;
        else Count = count / 10;
    }
    public void GetIndexList()
    {
        // When slots are plentiful, every other slot is used, then the last one: 12 slots and 4
        // levels give 0, 2, 4, 11.
        if ((dicMapLevelItemCtrls.Count / 2) > Count)
        {
            int num = 0;
            for (int i = 0; i < Count - 1; i++)
            {
                indexList.Add(num);
                num += 2;
            }
            indexList.Add(dicMapLevelItemCtrls.Count - 1);
        }
        else
        {
            // Otherwise the random picks are sorted with the last slot added, and the first entry
            // is forced to slot 0, so the path always runs from the first slot to the last.
            indexList = Tools.CreateRandom(Count - 1, dicMapLevelItemCtrls.Count - 1);
            indexList.Add(dicMapLevelItemCtrls.Count - 1);
            indexList.Sort();
            indexList[0] = 0;
        }
    }

    public void ShowBall()
    {
        for (int i = 0; i < indexList.Count; i++)
        {
            dicMapLevelItemCtrls[indexList[i]].gameObject.SetActive(true);
            showDicMapLevelItems.Add(dicMapLevelItemCtrls[indexList[i]]);

            dicMapLevelItemCtrls[indexList[i]].Init(i);
        }

        // If every level is finished, index stays 0 and the first level is unlocked again.
        int index = 0;

        for (int i = 0; i < showDicMapLevelItems.Count; i++)
        {
            if (!showDicMapLevelItems[i].IsOver())
            {
                index = i;
                break;
            }
        }
        showDicMapLevelItems[index].Deblock();
    }

    public void InitBall()
    {
        foreach (var item in dicMapLevelItemCtrls)
        {
            item.gameObject.SetActive(false);
        }
    }

    public void OnClickBackButton()
    {
        // BackAppMain is given as both callback arguments.
        StartCoroutine(WebData.UpPracticeTime(Data.dicPracticeTime, Director.InType.Dictionary, BackAppMain, BackAppMain));

    }

    void BackAppMain()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("App");
    }
}
