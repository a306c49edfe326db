/*
 * Runs a balloon word-picking round. LoadQuestion picks one target word, shows it on the word
 * card, and builds a three-word list made of the target plus two other words. It then starts
 * CreateMole, which reveals balloons one at a time. Each balloon slot comes from moleList and each
 * word position from timeList, and each balloon's button is wired to the correct or wrong handler
 * by comparing its word with the target. Callback shows the next button and copies the speech
 * grade onto the element.
 */
using static FenraRa.AiEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Balloon : GameModule
{
    #region Define

    public WordCard wordCard;
    public BalloonMove[] balloons;
    List<string> wordList;
    List<int> moleList;
    List<int> timeList;


    public override void Start()
    {
        base.Start();
        gameTopBar.SetTitle("");
        StartGame();
    }
    public override void Update()
    {
        base.Update();
    }
    #endregion

    #region GameMethod

    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
    }

    public override void EndGame()
    {
        base.EndGame();

    }

    #endregion
    public override void LoadQuestion()
    {
        base.LoadQuestion();
        // element must be set before CreateRandomWord runs, because that method seeds its result
        // with element.id.
        element = SetRunElementList(ElementType.Word, 1)[0];
        wordCard.LoadWord(element.id);
        nextButton.gameObject.SetActive(false);
        wordList = CreateRandomWord(3, Data.runData.wordList);
        // CreateMole reads moleList[i] as an index into balloons and timeList[i] as an index into
        // wordList for i from 0 to 2, so both lists need three entries that are valid for those
        // collections.
        moleList = Tools.CreateRandom(3, 4);
        timeList = Tools.CreateRandom(3, 3);
        StartCoroutine(CreateMole());
    }
    IEnumerator CreateMole()
    {
        for (int i = 0; i < wordList.Count; i++)
        {
            var item = balloons[moleList[i]];
            // The word is assigned before SetActive, so BalloonMove.OnEnable writes this word to
            // the balloon's label when it appears.
            item.word = wordList[timeList[i]];
            item.gameObject.SetActive(true);
            // Lifts the balloon 80 units above its anchored y over half a second.
            item.transform.DOLocalMoveY(item.GetComponent<RectTransform>().anchoredPosition3D.y + 80, 0.5f);
            // The handler is fixed at reveal time: only the balloon holding the target id reports
            // a correct answer.
            if (item.word.Equals(element.id))
                item.GetComponent<Button>().onClick.AddListener(() => onCorrectAnswer());
            else
                item.GetComponent<Button>().onClick.AddListener(() => onWrongAnswer());
            // Reveals are staggered, so three balloons take about a second and a half in total.
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// The result always starts with the target. Random indices are then drawn and skipped when
    /// already present, until number distinct words are held. For example, with number 3 and a list
    /// {a, b, target}, the result is target followed by a and b in random order.
    /// </summary>
    public List<string> CreateRandomWord(int number, List<string> wordList)
    {
        List<string> temp = new List<string>();
        temp.Add(element.id);
        while (temp.Count < number)
        {
            int index = UnityEngine.Random.Range(0, wordList.Count);
            if (!temp.Contains(wordList[index]))
                temp.Add(wordList[index]);
        }
        return temp;
    }

    #region buttonEvent

    public override void onOkButtonClicked()
    {
        base.onOkButtonClicked();

    }

    public override void onNextButtonClicked()
    {
        // Next is ignored while the voice module is still computing a score.
        if (!CoreEngine.Get.voiceModule.IsCalculating)
            base.onNextButtonClicked();
    }

    public void JudgeAnswer(string answer)
    {
        onWrongAnswer();
    }
    public override void FlagDone()
    {
        base.FlagDone();
        EndGame();
    }
    #endregion

    public override void Callback()
    {
        base.Callback();
        nextButton.gameObject.SetActive(true);
        // The grade from the last speech assessment becomes this element's score.
        element.score = Chivox.WordGrade;
    }

    public override void onPauseButtonClicked()
    {
        base.onPauseButtonClicked();
    }
    public override void onContinueButtonClicked()
    {
        base.onContinueButtonClicked();
    }
    public override void onCorrectAnswer()
    {
        base.onCorrectAnswer();
    }
    public override void onWrongAnswer()
    {
        base.onWrongAnswer();

    }
    public override void onResultsGot()
    {
        base.onResultsGot();
    }
}
