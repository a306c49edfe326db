/*
 * Runs a sentence-building round. LoadQuestion asks the base module for sentence elements with a
 * count of 5, along with their sentence data. NextElement then shows the sentences one at a time,
 * filling both the question and answer controllers with the words in shuffled order. On OK,
 * OverGame joins the texts of the DragWordUI tiles under the question controller, compares the
 * result with the sentence and records a right or wrong answer. Two seconds later the next
 * sentence loads, or after the last one the schedule is filled with the scores and the next button
 * appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MSGameCtrl : GameModule
{
    public List<ElementData> elementDatas = new List<ElementData>();
    public List<SentenceData.SentenceObj> sentenceObjs = new List<SentenceData.SentenceObj>();
    public MSQuestionCtrl questionCtrl;
    public MSAnswerCtrl answerCtrl;

    /// <summary>
    /// Index of the next sentence to load; it also counts how many sentences have been shown.
    /// </summary>
    int elementIndex = 0;
    ElementData elementData;
    SentenceData.SentenceObj sentenceObj;
    public override void Start()
    {
        base.Start();
        gameTopBar.SetTitle("");
        StartGame();
    }


    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();
        elementDatas = SetRunElementList(ElementType.Sentence, 5);
        sentenceObjs = GetSentenceDataList(elementDatas);
        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
    }

    public void Init()
    {
        nextButton.gameObject.SetActive(false);
        questionCtrl.Clear();
        answerCtrl.Clear();
        // The question and answer controllers each get their own shuffle, because GetStringArray
        // is called separately for each.
        questionCtrl.Init(GetStringArray(sentenceObj.sentence), 0);
        answerCtrl.Init(GetStringArray(sentenceObj.sentence), 0);
    }

    protected override void NextElement(int num)
    {
        base.NextElement(num);
        elementData = elementDatas[num];
        sentenceObj = sentenceObjs[num];
        // Called with elementIndex, this leaves elementIndex at num + 1, pointing at the next
        // sentence. The coroutine compares it with the count to detect the end.
        elementIndex++;
        Init();
    }
    public static string[] GetStringArray(string str)
    {
        List<string> list = new List<string>();
        string[] b = null;
        if (str != null) b = str.Split(' ');
        foreach (var item in b)
        {
            list.Add(item);
        }
        // Returns the words in the order Tools.GetRandomList gives.
        return Tools.GetRandomList(list).ToArray();
    }


    public void OnClickPlayAudio()
    {
        soundPlayer.PlaySound(Tools.LoadAudio(elementData.id, "sentence"));
    }
    public override void onNextButtonClicked()
    {
        base.onNextButtonClicked();
    }

    public void OnBackCliced()
    {
        SceneManager.LoadScene("Test");
    }

    public override void onOkButtonClicked()
    {
        base.onOkButtonClicked();
        OverGame();
    }

    public void OverGame()
    {
        string str = "";
        if (questionCtrl.transform.GetComponentsInChildren<DragWordUI>().Length != 0)
        {
            foreach (DragWordUI item in questionCtrl.transform.GetComponentsInChildren<DragWordUI>())
            {
                // Texts are joined with no separator, so the match depends on each tile's text
                // carrying its own space, as AddWord's word-plus-space labels do.
                str += item.transform.Find("Text").GetComponent<Text>().text;
            }
        }
        JudgeAnswer(str);
    }

    public void JudgeAnswer(string str)
    {
        // Only whitespace at the two ends is ignored; case, punctuation and inner spacing must
        // match exactly.
        if (str.Trim() == sentenceObj.sentence.Trim())
        {
            onCorrectAnswer();
            StartCoroutine(NextElement());
        }
        else
        {
            onWrongAnswer();
            StartCoroutine(NextElement());
        }
    }

    /// <summary>
    /// This overload takes no argument. It waits 2 seconds after judging, then either shows the
    /// final schedule or loads the sentence at elementIndex.
    /// </summary>
    IEnumerator NextElement()
    {
        yield return new WaitForSeconds(2f);
        if (elementIndex >= elementDatas.Count)
        {
            gameTopBar.SetSchedule(elementDatas.Count, scoreList);
            nextButton.gameObject.SetActive(true);
        }
        else
        {
            NextElement(elementIndex);
        }
    }
}
