/*
 * Runs a card-matching round. LoadQuestion picks four words, builds two cards for each and places
 * them into the grid panel in the order given by numList. Each card tap adds that card to
 * pictuerManagerList and schedules WordCard two seconds later. WordCard compares the first two
 * entries, either marks a match as done or flips both cards back, and then clears the list. When
 * every card is marked done, the next button appears and the answer counts as correct.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 越造越有趣的世界，互动游戏
/// </summary>
public class Touchcardmatch : GameModule
{
    public PictuerManager pictuerManager;//卡牌图片
    public GridLayoutGroup wordCardPanel;//用于存放结束所有收集的单词
    public List<PictuerManager> pictuerManagerList;//存储翻牌的卡牌 最多存两个用于比较
    public List<PictuerManager> pictuerManagers;
    private List<string> wordList;
    private List<int> numList;

    public override void Start()
    {
        base.Start();
        gameTopBar.SetTitle("");
        pictuerManagerList = new List<PictuerManager>();
        pictuerManagers = new List<PictuerManager>();
        StartGame();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
    }

    public override void EndGame()
    {
        base.EndGame();
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();
        element = SetRunElementList(ElementType.Word, 1)[0];
        nextButton.gameObject.SetActive(false);
        // Four words: the current element's id first, then three others drawn from all words.
        wordList = CreateRandomWord(4, GetAllWords());
        //创建卡牌
        for (int i = 0; i < wordList.Count; i++)
        {
            PictuerManager tem = GameObject.Instantiate(pictuerManager);
            tem.word = wordList[i];
            tem.isSoure = false;
            pictuerManagers.Add(tem);
            tem = GameObject.Instantiate(pictuerManager);
            tem.word = wordList[i];
            tem.isSoure = true;
            pictuerManagers.Add(tem);
        }

        // Cards are parented to the grid in numList's order, and each reparented card becomes the
        // last child, so this order sets their places in the layout. Activating them only after
        // word and isSoure are set lets their OnEnable see those values.
        numList = Tools.CreateRandom(pictuerManagers.Count, pictuerManagers.Count);
        for (int i = 0; i < numList.Count; i++)
        {
            PictuerManager tem = pictuerManagers[numList[i]];
            tem.transform.parent = wordCardPanel.transform;
            tem.gameObject.SetActive(true);
        }
    }

    public void WordCardClick()
    {
        // Each tap schedules its own check. With taps at 0 s and 1 s, the check at 2 s already
        // sees both cards and clears the list, and the check at 3 s finds fewer than two and does
        // nothing.
        Invoke("WordCard", 2f);
    }

    void WordCard()
    {
        if (pictuerManagerList.Count >= 2)
        {
            if (pictuerManagerList[0].word.Equals(pictuerManagerList[1].word))
            {
                pictuerManagerList[0].isOK = true;
                pictuerManagerList[1].isOK = true;
                // The list is cleared before returning so the next two taps are accepted; the
                // round completes only once every card in pictuerManagers is marked.
                for (int i = 0; i < pictuerManagers.Count; i++)
                {
                    if (!pictuerManagers[i].isOK)
                    {
                        pictuerManagerList.Clear();
                        return;
                    }
                }
                nextButton.SetActive(true);
                answerIsCorrect = true;
            }
            else
            {
                // The words differ, so both cards turn back over after ReturnClick's half-second
                // delay.
                pictuerManagerList[0].ReturnClick();
                pictuerManagerList[1].ReturnClick();
            }
            pictuerManagerList.Clear();
        }
    }

    /// <summary>
    /// 生成一批随机的单词列表。
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public List<string> CreateRandomWord(int number, List<string> wordList)
    {
        List<string> words = new List<string>();
        words.Add(element.id);
        // The loop ends only once number distinct words are collected, so wordList must hold at
        // least number - 1 distinct words other than element.id. Contains keeps repeats out.
        while (words.Count < number)
        {
            int ranNum = Random.Range(0, wordList.Count);
            if (!words.Contains(wordList[ranNum]))
            {
                words.Add(wordList[ranNum]);
            }
        }
        return words;
    }

    public override void onOkButtonClicked()
    {
        base.onOkButtonClicked();
    }

    public override void onNextButtonClicked()
    {
        // Next is ignored while the voice module is still scoring.
        if (CoreEngine.Get.voiceModule.IsCalculating) return;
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

    public override void Callback()
    {
        base.Callback();
        nextButton.gameObject.SetActive(true);
        // The element's score is taken from the latest Chivox word grade.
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
