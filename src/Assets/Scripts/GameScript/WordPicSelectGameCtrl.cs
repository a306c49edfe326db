/*
 * Runs a picture-choice round for each word in a batch of up to five elements. NextElement builds
 * a set of four candidate words that always contains the target word. Init lays those words out as
 * pictures. A click sets the static CurrentImg, which scores the pick, and Update plays the
 * matching sound on the next frame. A correct pick unlocks recording, and Callback grades the
 * recording, adds stars and moves on through OnNext or ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenraRa;
using UnityEngine.UI;
using System.Linq;

public class WordPicSelectGameCtrl : GameModule
{
    public StarGroupCtrl starGroupCtr;

    public RecordPanelCtrl recordPanelCtrl;

    public RectTransform imageGroup;

    public List<WordPicSelectItemImageCtrl> itemImageList = new List<WordPicSelectItemImageCtrl>();

    private List<string> wordsList = new List<string>();

    private List<ElementData> elementDatas = new List<ElementData>();

    private int elementIndex = 0;

    public Text contentText;

    /// <summary>
    /// Bonus stars for the current word. Init resets this to 20, and each wrong picture costs 5.
    /// </summary>
    private static int starCount = 20;

    /// <summary>
    /// These static flags carry a pick from the CurrentImg setter to Update, which consumes and
    /// clears them.
    /// </summary>
    private static bool isReadyRecord = false;

    private static bool isPlayTipAudio = false;

    public static bool isAllowClicked = true;
    private static string content;
    private static WordPicSelectItemImageCtrl currentImg;

    /// <summary>
    /// Each wrong picture is penalised only the first time it is picked, because its wrongObj is
    /// then active. For example, picking the same wrong picture twice still leaves starCount at 15.
    /// A correct pick blocks all further clicks until Init runs again.
    /// </summary>
    public static WordPicSelectItemImageCtrl CurrentImg
    {
        set
        {

            currentImg = value;
            isPlayTipAudio = true;

            if (currentImg.GetContent() != content)
            {
                if (!currentImg.wrongObj.activeSelf)
                {
                    starCount -= 5;
                    currentImg.PointPenalty();
                    currentImg.SetAnswerTip(false);
                }
            }
            else
            {
                isReadyRecord = true;
                isAllowClicked = false;
                currentImg.SetAnswerTip(true);
            }
        }
    }

    /// <summary>
    /// The base Start and StartGame wait until the curtain has opened and the explanation has
    /// played. The explanation plays only when Data.isPlayed is false.
    /// </summary>
    public override void Start()
    {
        purdahCtrl.Open(delegate ()
        {
            StartCoroutine(PlayGameExplain(!Data.isPlayed, delegate ()
            {
                base.Start();
                StartGame();
                gameTopBar.SetTitle("");
            }));
        });
    }

    public override void Update()
    {
        base.Update();

        // Sounds and the record button are handled here, not in the setter, so the static setter
        // does not need the instance's soundPlayer.
        if (isPlayTipAudio)
        {
            isPlayTipAudio = false;

            if (isReadyRecord)
            {
                isReadyRecord = false;
                soundPlayer.PlaySound(seCorrect);
                CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = true;
                recordPanelCtrl.MoveUp(1f, delegate ()
                {

                });
            }
            else
            {
                soundPlayer.PlaySound(seWrong);
            }
        }
        // When the voice module reports a record click, any visible try-again prompt is hidden.
        if (CoreEngine.Get.voiceModule.isClick)
        {
            if (recordPanelCtrl.GetStateTryAgainObj() == true)
            {
                recordPanelCtrl.ShowTryAgainObj(false);
            }
        }
    }





    void Test()
    {
        AiEngineManager.Instance.Init();
        wordsList.Add("fetch");
        wordsList.Add("flew");
        wordsList.Add("sixth");
        wordsList.Add("tenth");
    }

    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
        Init();
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();

        starGroupCtr.gameObject.SetActive(false);
        // The element list may hold fewer than 5 items. The progress bar is sized to the actual
        // count.
        elementDatas = SetRunElementList(ElementType.Word, 5);
        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
    }

    /// <summary>
    /// This method uses the elementIndex field, not num, and increments it at the end. After the
    /// call, the field points to the next element.
    /// </summary>
    protected override void NextElement(int num)
    {
        base.NextElement(num);
        var list = new List<string>();
        element = elementDatas[elementIndex];
        word = element.id;
        list = GetAllWords();

        // With fewer than 4 words, LoadWords tops the list up from the unit, excluding the target
        // word.
        if (list.Count < 4)
        {
            wordsList = LoadWords.LoadRandomWordsInUnit(list, 4 - list.Count, word);
            Debug.Log("少于四个单词");
        }
        else
        {
            list = Tools.GetRandomList(list);
            // With enough words, a shuffled run of 4 is taken from a random start between 0 and
            // Count-5. For example, 10 words allow starts from 0 to 5. The run is then shuffled
            // again.
            wordsList = Tools.GetRandomList(list.GetRange(Random.Range(0, list.Count - 4), 4));
        }

        // If the target word is not among the four, it replaces the word in slot 0, 1 or 2.
        if (!wordsList.Contains(word))
        {
            int index = UnityEngine.Random.Range(0, 3);
            wordsList[index] = word;
        }

        Debug.Log("传入的单词" + word);
        elementIndex += 1;
    }

    /// <summary>
    /// afg counts recording attempts for the current word. It restarts at 0 here.
    /// </summary>
    private void Init()
    {
        afg = 0;
        nextButton.gameObject.SetActive(false);
        contentText.text = word;
        content = word;
        Chivox.SentText = word;
        // Recording stays disabled until Update sees a correct pick.
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = false;
        recordPanelCtrl.MoveDown(1f, delegate ()
        {

        });

        starGroupCtr.Init();
        starCount = 20;

        // Items beyond the number of words keep their previous content.
        for (int i = 0; i < itemImageList.Count; i++)
        {
            if (i < wordsList.Count)
            {
                itemImageList[i].Init(wordsList[i]);
            }
        }
        isAllowClicked = true;
    }

    public override void FlagDone()
    {
        base.FlagDone();

        if (answerIsCorrect)
        {
            EndGame();
        }
    }
    public override void Callback()
    {
        base.Callback();

        afg += 1;
        // Low grades get a retry only on the first two attempts. For example, grades of 10 and
        // then 15 each show the try-again prompt, and the third callback is scored whatever its
        // grade.
        if ((int)Chivox.WordGrade < 20 && afg < 3)
        {
            recordPanelCtrl.ShowTryAgainObj(true);
            return;
        }

        Debug.Log(Chivox.WordGrade);
        starGroupCtr.gameObject.SetActive(true);
        // Earned stars are the star widget's result for the grade plus whatever remains of the 20
        // bonus stars.
        Data.student._starCount += starGroupCtr.StarsCtrl(Chivox.WordGrade, true) + starCount;
        Data.runTaskData.runScore += Chivox.WordGrade;
        UpdateGold();

        if (element != null)
        {
            element.score = Chivox.WordGrade;
        }
        // elementIndex already points past the current element here, because NextElement advanced
        // it.
        if (elementIndex < scoreList.Count)
        {
            scoreList[elementIndex] = Chivox.WordGrade;
        }
        else
        {
            scoreList.Add(Chivox.WordGrade);
        }

        Data.runData.wordList.Add(Chivox.SentText);
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = false;

        // After the last element, elementIndex equals the element count. For example, it reaches 5
        // after the fifth of five elements.
        if (elementIndex >= elementDatas.Count)
        {
            gameTopBar.SetSchedule(elementDatas.Count, scoreList);
            //游戏结束
            StartCoroutine(NextGame(2f));

        }
        else
        {
            StartCoroutine(OnNext());
        }
    }

    /// <summary>
    /// The 2-second wait keeps the star result visible before the panel slides away and the next
    /// word loads.
    /// </summary>
    IEnumerator OnNext()
    {
        yield return new WaitForSeconds(2f);
        recordPanelCtrl.LocalMoveY(-700, 1f, delegate ()
        {
            starGroupCtr.gameObject.SetActive(false);
        });
        NextElement(elementIndex);
        Init();
    }
}
