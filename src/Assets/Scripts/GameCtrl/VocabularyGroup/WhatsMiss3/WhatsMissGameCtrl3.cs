/*
 * Runs a speaking round: pictures drop in, one is hidden, and the player records that word to be
 * scored. Start opens the curtain and the intro, then StartGame loads a question, either random
 * practice elements or a '|'-separated lesson list in Class mode. Init then passes the target word
 * and the shown words to imageGroupCtrl. Once the picture is hidden the record panel rises, and
 * Callback grades each recording with up to three tries. It then either ends the round or runs
 * OnNext, which clears the scene and loads the next word. elementIndex counts words already drawn
 * and decides when the round ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WhatsMissGameCtrl3 : GameModule
{
    /// <summary>
    /// 单词容器集合
    /// </summary>
    private List<string> wordsList = new List<string>();

    public WhatsMissImageGroupCtrl3 imageGroupCtrl;

    /// <summary>
    /// 星星集合
    /// </summary>
    public StarGroupCtrl starGroupCtr;

    #region 录音
    /// <summary>
    /// 展示
    /// </summary>
    public RecordPanelCtrl recordPanelCtrl;

    #endregion

    /// <summary>
    /// 备用图片容器集合
    /// </summary>
    private List<string> imagesList = new List<string>();

    /// <summary>
    /// 备用声音容器集合
    /// </summary>
    private List<string> audiosList = new List<string>();

    /// <summary>
    /// 授课单词列表
    /// </summary>
    private List<string> runWords = new List<string>();

    #region 练习
    /// <summary>
    /// 元素单词对应位置
    /// </summary>
    private int elementIndex = 0;

    /// <summary>
    /// 翻牌声音
    /// </summary>
    public AudioClip cardAudio;

    /// <summary>
    /// 单词元素容器
    /// </summary>
    private List<ElementData> elementDatas = new List<ElementData>();
    #endregion

    #region 授课
    /// <summary>
    /// 星星数量
    /// </summary>
    private int starCount_Explain = 0;
    #endregion

    public override void Start()
    {
        // In Class mode the lesson bar is created before the curtain opens.
        if (Director.inType == Director.InType.Class)
            CreateExplainBar();
        purdahCtrl.Open(() =>
        {
            // base.Start and StartGame run only from this callback, after the curtain and the
            // intro coroutine have finished.
            StartCoroutine(PlayGameExplain(!Data.isPlayed, () => {
                base.Start();
                StartGame();
                gameTopBar.SetTitle("");//游戏开始后关闭游戏标题
            }));
        });
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        // Once isClick is set, any try-again prompt still shown is hidden.
        if (CoreEngine.Get.voiceModule.isClick && recordPanelCtrl.GetStateTryAgainObj())
            recordPanelCtrl.ShowTryAgainObj(false);
    }

    private void Test()
    {
        Singleton<FenraRa.AiEngineManager>.Instance.Init();
        wordsList.Add("fetch");
        wordsList.Add("flew");
        wordsList.Add("sixth");
        wordsList.Add("tenth");
    }

    public override void StartGame()
    {
        base.StartGame();
        // A question must be loaded before Init, because Init reads word and wordsList.
        if (Director.inType == Director.InType.Class)
        {
            LoadQuestion_Explain();
        }
        else
        {
            LoadQuestion();
        }
        Init();
    }

    public override void LoadQuestion()
    {
        starGroupCtr.gameObject.SetActive(false);
        base.LoadQuestion();
        // Null lists make the image group key each picture and sound by its word.
        imagesList = null;
        audiosList = null;
        // The elements returned for a count of 5 become the round's questions, and the schedule
        // bar gets one slot per element.
        elementDatas = SetRunElementList(ElementType.Word, 5);
        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
    }


    public override void LoadQuestion_Explain()
    {
        starGroupCtr.gameObject.SetActive(false);
        base.LoadQuestion_Explain();
        // Lesson content is split on '|', and the word, image and audio lists are built from the
        // same pieces. RandomWordList_Explain later relies on these lists staying index-aligned.
        List<string> words = new List<string>(ExplainManage.explainItem.content.Split('|'));
        List<string> wordList = GetWordList_Explain(words);
        wordsList = wordList;
        imagesList = GetWordImageList_Explain(words);
        audiosList = GetWordAudioList_Explain(words);
        foreach (var item in wordsList)
        {
            // runWords is a copy, so drawing targets from it leaves wordsList intact for display.
            runWords.Add(item);
        }
        NextWord_Explain();
    }

    protected override void NextElement(int num)
    {
        base.NextElement(num);
        List<string> wordsList1 = new List<string>();
        // elementIndex points at the question to ask now and is advanced at the end.
        element = elementDatas[elementIndex];
        word = element.id;
        wordsList1 = GetAllWords();
        // With fewer than four candidates, 4 - count more words are taken from the dictionary.
        if (wordsList1.Count < 4)
        {
            wordsList = LoadWords.LoadRandomWordsInDictionary(wordsList1, 4 - wordsList1.Count, word);
            UnityEngine.Debug.Log("少于四个单词");
        }
        else
        {
            wordsList1 = Tools.GetRandomList(wordsList1);
            // Random.Range with int arguments excludes the upper bound. With 6 words the window
            // starts at 0 or 1; with exactly 4 words it is Range(0,0), which returns 0.
            wordsList = Tools.GetRandomList(wordsList1.GetRange(UnityEngine.Random.Range(0, wordsList1.Count - 4), 4));
        }
        if (!wordsList.Contains(word))
        {
            // Range(0, 3) yields 0, 1 or 2, so the target replaces one of the first three shown
            // words.
            int random = UnityEngine.Random.Range(0, 3);
            wordsList[random] = word;
        }
        UnityEngine.Debug.Log("传入的单词" + word);
        elementIndex++;
    }

    public void NextWord_Explain()
    {
        // The drawn word leaves the pool, so no lesson word is asked twice.
        word = runWords[UnityEngine.Random.Range(0, runWords.Count)];
        runWords.Remove(word);
        RandomWordList_Explain();
        // In Class mode elementIndex counts words drawn, and Callback ends the round once it
        // reaches wordsList.Count.
        elementIndex++;
    }

    /// <summary>
    /// 单词列表随机排序
    /// </summary>
    private void RandomWordList_Explain()
    {
        List<string> listWords = new List<string>();
        List<string> listImages = new List<string>();
        List<string> listAudios = new List<string>();

        foreach (string item in wordsList)
        {
            listWords.Add(item);
        }

        foreach (string item in imagesList)
        {
            listImages.Add(item);
        }
        foreach (string item in audiosList)
        {
            listAudios.Add(item);
        }
        // One index list reorders all three lists, so word i keeps its own image and audio. The
        // copies above prevent the writes in the loop from changing what is read.
        List<int> randomList = Tools.CreateRandom(wordsList.Count, wordsList.Count);
        for (int i = 0; i < randomList.Count; i++)
        {
            wordsList[i] = listWords[randomList[i]];
            imagesList[i] = listImages[randomList[i]];
            audiosList[i] = listAudios[randomList[i]];
        }
    }

    private void Init()
    {
        // afg counts recording attempts for the current word.
        afg = 0;
        nextButton.gameObject.SetActive(false);
        // SentText holds the word the recording is compared with, and Callback stores it with the
        // score.
        Chivox.SentText = word;
        recordPanelCtrl.sentText.text = word;
        recordPanelCtrl.sentText.gameObject.SetActive(false);
        //需要展示的单词，需要找到的单词，单词对应的图片，图片对应的音频，播放声音的回调
        imageGroupCtrl.Init(wordsList, word, imagesList, audiosList, () =>
        {             //音频GameCtrl播放，图片移动组件监听了停止播放音频，移动录音模块，停止播放的回调
            // Runs once the target picture is hidden: the record panel rises and isClick is
            // cleared. The second callback plays the card sound.
            recordPanelCtrl.MoveUp(1f, () =>
            {
                CoreEngine.Get.voiceModule.isClick = false;
            });
        }, () => { soundPlayer.PlaySound(cardAudio); });

        starGroupCtr.Init();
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
        afg++;

        // A grade under 20 allows a retry on the first two attempts, and the second failure also
        // shows the word. On the third attempt afg is 3, so the answer is accepted whatever the
        // grade.
        if ((int)Chivox.WordGrade < 20 && afg < 3)
        {
            recordPanelCtrl.ShowTryAgainObj(true);
            if (afg == 2)
            {
                recordPanelCtrl.sentText.gameObject.SetActive(true);
                recordPanelCtrl.sentText.text = Chivox.SentText;

            }
            CoreEngine.Get.voiceModule.isClick = false;
        }
        else
        {
            recordPanelCtrl.sentText.gameObject.SetActive(true);

            Debug.Log(Chivox.WordGrade);
            starGroupCtr.gameObject.SetActive(true);
            // StarsCtrl turns the grade into a star count, which is added to both the lesson total
            // and the displayed stars.
            int star = starGroupCtr.StarsCtrl(Chivox.WordGrade, true);
            starCount_Explain += star;
            if (Director.inType == Director.InType.Class)
            {
                Data.runTaskData.runScore += Chivox.WordGrade;
                Data.runTaskData.ElementData(Chivox.SentText, ElementType.Word).score = Chivox.WordGrade;
                // elementIndex was advanced when this word was drawn. With 4 lesson words the
                // fourth answer makes it 4, so gold is awarded instead of asking another word.
                if (elementIndex >= wordsList.Count)
                {
                    StartCoroutine(AddGold(starCount_Explain, ExplainManage.explainItem.P));
                }
                else
                {
                    StartCoroutine(OnNext());
                }
            }
            else
            {
                Data.student._starCount += star;
                Data.runTaskData.runScore += Chivox.WordGrade;
                UpdateGold(true);

                if (element != null)
                    element.score = Chivox.WordGrade;

                Data.runData.wordList.Add(Chivox.SentText);

                CoreEngine.Get.voiceModule.isClick = true;
                // NextElement has already advanced elementIndex, so after the first question the
                // score goes into slot 1 if it exists; otherwise it is appended.
                if (elementIndex < scoreList.Count)
                    scoreList[elementIndex] = Chivox.WordGrade;
                else
                    scoreList.Add(Chivox.WordGrade);

                // With 5 elements the fifth answer ends the round: the hidden picture is shown
                // again, the schedule gets all scores, and NextGame is started with 2.
                if (elementIndex >= elementDatas.Count)
                {
                    imageGroupCtrl.ShowImage();
                    gameTopBar.SetSchedule(elementDatas.Count, scoreList);
                    StartCoroutine(NextGame(2));
                }
                else
                {
                    StartCoroutine(OnNext());
                }
            }
        }

    }

    IEnumerator OnNext()
    {
        // The record button stays disabled until the next word is set up in the ClearScene
        // callback.
        CoreEngine.Get.voiceModule.recordButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        yield return new WaitForSeconds(2f);
        recordPanelCtrl.MoveDown(1f, () =>
        {
            starGroupCtr.gameObject.SetActive(false);
            CoreEngine.Get.voiceModule.isClick = false;
        });
        // Lowering the panel and clearing the scene start together. The next question loads only
        // after the last picture has left.
        imageGroupCtrl.ClearScene(() =>
        {

            if (Director.inType == Director.InType.Class)
            {
                NextWord_Explain();
                Init();
                CoreEngine.Get.voiceModule.recordButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
            else
            {
                NextElement(elementIndex);
                Init();
                CoreEngine.Get.voiceModule.recordButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
        });
    }
}
