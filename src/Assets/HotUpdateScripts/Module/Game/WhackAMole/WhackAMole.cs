/*
 * Runs a whack-a-mole speaking game. A word card shows the target, moles pop up one by one
 * carrying candidate words, and hitting the right mole opens recording. In normal play,
 * LoadQuestion takes up to five words. In class mode, LoadQuestion_Explain takes the words from
 * ExplainManage content instead. Each round goes through NextElement or NextWord_Explain, then the
 * CreateMole coroutine, a mole click, the speech Callback, and finally onNext, which hides the
 * moles and starts the next round or ends the game. elementIndex, isChange and isRecord are shared
 * across these steps, and their order of updates decides which word comes next.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static ExplainManage;

public class WhackAMole : GameModule
{

    #region name  地鼠
    /// <summary>
    /// 图片
    /// </summary>
    private List<string> imageList = new List<string>();
    /// <summary>
    /// 声音
    /// </summary>
    private List<string> audioList = new List<string>();

    /// <summary>
    /// 单词卡
    /// </summary>
    public WordCard wordCard;
    /// <summary>
    /// 洞的数组<鼠洞>
    /// </summary>
    public Mole[] moles;
    /// <summary>
    /// 正确的鼠洞
    /// </summary>
    private Mole correctMole;
    /// <summary>
    /// 敲到的鼠洞
    /// </summary>
    public Mole hitMole;
    /// <summary>
    /// 正确声音
    /// </summary>
    public AudioClip correctAudio = null;
    /// <summary>
    /// 错误声音
    /// </summary>
    public AudioClip errorAudio = null;
    /// <summary>
    /// 随机读取的单词
    /// </summary>
    public List<string> wordList;
    /// <summary>
    /// 老鼠列表（是老鼠洞的索引
    /// </summary>
    public List<int> moleList;

    /// <summary>
    /// 出现鼠洞的时间差
    /// </summary>
    public List<int> timeList;
    /// <summary>
    /// 打分组件
    /// </summary>
    public StarGroupCtrl starGroupCtrl = null;

    /// <summary>
    /// 说话组件
    /// </summary>
    public RecordPanelCtrl recordPanelCtrl = null;

    /// <summary>
    /// 元素索引
    /// </summary>
    private int elementIndex = 0;

    /// <summary>
    /// 点击错误
    /// </summary>
    private bool isChange = false;

    /// <summary>
    /// 单词集合
    /// </summary>
    private List<ElementData> elementDatas = new List<ElementData>();

    /// <summary>
    /// 地鼠声音
    /// </summary>
    public AudioClip moleShowAudio = null;
    /// <summary>
    /// 开始答题，为true时麦克风不显示“再说一次”
    /// </summary>
    public bool isRecord = false;

    /// <summary>
    /// CreateMole toggles these by word count. If bg1 is unassigned, none of the three are touched.
    /// </summary>
    public GameObject bg1;
    public GameObject img1;
    public GameObject img2;

    #endregion
    #region   模块开始与更新

    // Start is called before the first frame update
    public override void Start()
    {
        // The same Class check later chooses the question source and the scoring path.
        if (Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }
        purdahCtrl.Open(() =>
        {
            StartCoroutine(PlayGameExplain(!Data.isPlayed, () =>
            {
                base.Start();
                StartGame();
                gameTopBar.SetTitle("");
            }));
        });        
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        // Hides the try-again hint as soon as the voice module reports a record click.
        if (CoreEngine.Get.voiceModule.isClick && recordPanelCtrl.GetStateTryAgainObj())
        {
            recordPanelCtrl.ShowTryAgainObj(false);
        }
    }

    #endregion

    #region   委托 重写
    /// <summary>
    /// 开始游戏
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        if (Director.inType == Director.InType.Class)
        {
            LoadQuestion_Explain();
        }
        else
        {
            LoadQuestion();
        }
    }

    public override void EndGame()
    {
        base.EndGame();
    }

    /// <summary>
    /// 读取问题
    /// </summary>
    public override void LoadQuestion()
    {
        base.LoadQuestion();
        starGroupCtrl.gameObject.SetActive(false);
        for (int i = 0; i < moles.Length; i++)
        {
            moles[i].gameObject.SetActive(false);
        }
        // Asks for up to five words, resets elementIndex and starts the first round with
        // NextElement(0).
        elementDatas = SetRunElementList(ElementType.Word, 5);
        elementIndex = 0;        
        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
        
    }

    /// <summary>
    /// 教研课读取的问题
    /// </summary>
    public override void LoadQuestion_Explain()
    {        
        base.LoadQuestion_Explain();
        for (int i = 0; i < moles.Length; i++)
        {
            moles[i].gameObject.SetActive(false);
        }
        //先分开内容
        List<string> list = new List<string>(ExplainManage.explainItem.content.Split('|'));
        //获得单词内容
        wordList = GetWordList_Explain(list);
        // NextWord_Explain reads wordList, imageList and audioList at the same elementIndex, so
        // all three need matching lengths.
        imageList = GetWordImageList_Explain(list);
        //获得音频内容
        audioList = GetWordAudioList_Explain(list);

        nextButton.gameObject.SetActive(false);
        NextWord_Explain();
    }

    #endregion

    #region   协程

    /// <summary>
    /// 创建地鼠
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateMole()
    {
        // The word text is set but kept hidden. Callback reveals it after the second low score as
        // a hint.
        recordPanelCtrl.sentText.text = word;
        recordPanelCtrl.sentText.gameObject.SetActive(false);
        if (bg1 != null)
        {
            // Five or more words show img1; fewer words show bg1 with img2.
            if (wordList.Count < 5)
            {
                bg1.SetActive(true);
                img1.SetActive(false);
                img2.SetActive(true);
            }
            else
            {
                bg1.SetActive(false);
                img1.SetActive(true);
                img2.SetActive(false);
            }
        }
        // Only the first mole click in a round counts; both click handlers check and set isChange.
        isChange = false;
        // Mole i shows wordList[timeList[i]] in hole moleList[i]. If timeList[0] is 2 and
        // wordList[2] is the target, correctMole becomes moles[moleList[0]].
        for (int j = 0; j < wordList.Count; j++)
        {
            if (wordList[timeList[j]].Trim() == word)
            {
                correctMole = moles[moleList[j]];
            }
        }
        for (int i = 0; i < wordList.Count; i++)
        {
            Mole mole = moles[moleList[i]];
            mole.gameObject.SetActive(true);
            // The pop-up sound plays only when nothing else is playing, so the moles' sounds do
            // not overlap.
            if (!soundPlayer.isPlaying)
            {
                soundPlayer.PlaySound(moleShowAudio);
            }
            mole.Init(wordList[timeList[i]]);
            // Moles are reused every round, so old handlers are removed before new ones are added.
            mole.GetComponent<Button>().onClick.RemoveAllListeners();
            if (mole.myWord.Equals(word))
            {
                mole.GetComponent<Button>().onClick.AddListener(() =>
                {                    
                    if (!isStartGame)
                    {
                        isStartGame = true;
                    }                    
                    if (!isChange)
                    {
                        soundPlayer.PlaySound(correctAudio);
                        correctMole.ShowResult(true);
                        // isChange now blocks any other mole. The record button is rebound to play
                        // the word audio first and only then start recording.
                        isChange = true;
                        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            // isRecord is set before the audio starts, so presses during playback
                            // are ignored. It is cleared by the MoveUp callback, by a retry in
                            // Callback, or by onNext.
                            if (!isRecord)
                            {
                                isRecord = true;
                                StartCoroutine(PlayAudio(Tools.LoadAudio(word, "word"), () =>
                                {
                                    CoreEngine.Get.voiceModule.onRecordButtonClicked();
                                    recordPanelCtrl.ShowTryAgainObj(false);
                                }));                                
                            }                            
                        });
                        recordPanelCtrl.MoveUp(1, () =>
                        {
                            isRecord = false;
                        });
                    }
                });
            }
            else
            {
                mole.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (!isChange)
                    {
                        StartCoroutine(PlayAudio(errorAudio));
                        mole.ShowResult(false);
                        correctMole.ShowResult(true);
                        isChange = true;
                        // Subtracting one cancels the increment at the end of CreateMole, so
                        // onNext asks the same word again.
                        elementIndex -= 1;
                        StartCoroutine(onNext());
                    }
                });
            }
            // Moles appear 0.5 seconds apart, so five take 2.5 seconds.
            yield return new WaitForSeconds(0.5f);
        }
        // elementIndex advances only after every mole has appeared, so it points past the current
        // word when Callback runs.
        elementIndex++;
    }

    private IEnumerator PlayAudio(AudioClip clip, System.Action action = null)
    {
        // With a null clip there is no sound and no wait, but the action still runs.
        if (clip != null)
        {
            soundPlayer.PlaySound(clip);
            yield return new WaitForSeconds(clip.length);
        }        
        action?.Invoke();
    }


    /// <summary>
    /// 隐藏地鼠
    /// </summary>
    /// <returns></returns>
    private IEnumerator HideMole(System.Action action)
    {
        for (int i = 0; i < wordList.Count; i++)
        {
            moles[moleList[i]].InHole();
        }
        // The one-second wait covers the 0.5-second sink tween in InHole before the next round
        // starts.
        yield return new WaitForSeconds(1f);
        action?.Invoke();
    }

    #endregion

    #region   游戏功能

    /// <summary>
    /// 创建随机单词
    /// </summary>
    public List<string> CreateRandomWord(int number, List<string> wordList)
    {
        // Asks for no more words than the pool holds.
        number = Mathf.Min(number, wordList.Count);
        List<string> randomWordList = new List<string>();
        // The target goes in first, and Contains then keeps later picks distinct from it and from
        // each other.
        randomWordList.Add(elementDatas[elementIndex].id);
        while (randomWordList.Count < number)
        {
            int random = Random.Range(0, wordList.Count);
            if (!randomWordList.Contains(wordList[random]))
            {
                randomWordList.Add(wordList[random]);
            }
        }
        return randomWordList;
    }

    /// <summary>
    /// 下一个ELEMENT
    /// </summary>
    /// <param name="num"></param>
    protected override void NextElement(int num)
    {
        base.NextElement(num);        
        afg = 0;
        element = elementDatas[elementIndex];
        starGroupCtrl.gameObject.SetActive(false);
        starGroupCtrl.Init();
        word = element.id;
        wordCard.gameObject.SetActive(true);
        wordCard.LoadWord(element.id);
        wordCard.PlayWordSound();
        Chivox.SentText = element.id;
        recordPanelCtrl.sentText.text = Chivox.SentText;
        recordPanelCtrl.sentText.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);
        wordList = CreateRandomWord(5, GetAllWords());
        // A pool of only 3 words gives a 3-word list, so 2 more are drawn from the dictionary to
        // fill five.
        if (wordList.Count < 5)
        {
            wordList = LoadWords.LoadRandomWordsInDictionary(wordList, 5 - wordList.Count, word);
        }
        // moleList sets which hole each mole uses, and timeList sets which word it shows.
        // CreateMole indexes both by i up to wordList.Count.
        moleList = Tools.CreateRandom(5, 5);
        timeList = Tools.CreateRandom(5, 5);
        StartCoroutine(CreateMole());        
    }

    private void NextWord_Explain()
    {
        afg = 0;
        // In class mode the target is the lesson word at elementIndex, and every lesson word
        // appears. The holes are fixed as 0..n-1, and only the word order is shuffled.
        word = wordList[elementIndex];
        starGroupCtrl.gameObject.SetActive(false);
        starGroupCtrl.Init();        
        wordCard.gameObject.SetActive(true);
        wordCard.LoadWord(word, imageList[elementIndex], audioList[elementIndex]);
        wordCard.PlayWordSound();
        Chivox.SentText = word;
        moleList.Clear();
        for (int i = 0; i < wordList.Count; i++)
        {
            moleList.Add(i);
        }
        timeList = Tools.CreateRandom(wordList.Count, wordList.Count);
        StartCoroutine(CreateMole());
        Debug.Log("索引：" + elementIndex + "  单词数量：" + wordList.Count);
    }

    /// <summary>
    /// 点击Start按钮
    /// </summary>
    public override void onOkButtonClicked()
    {
        base.onOkButtonClicked();
    }

    /// <summary>
    /// 当客户端被告知下一个按钮被点击
    /// </summary>
    public override void onNextButtonClicked()
    {
        base.onNextButtonClicked();
    }

    /// <summary>
    /// 判断答案
    /// </summary>
    /// <param name="answer"></param>
    public void JudgeAnswer(string answer)
    {
        onWrongAnswer();        
    }

    /// <summary>
    /// 结束游戏标志位完成
    /// </summary>
    public override void FlagDone()
    {
        base.FlagDone();
    }

    /// <summary>
    /// 回调
    /// </summary>
    public override void Callback()
    {
        base.Callback();

        afg++;
        // A grade below 20 asks for a retry on the first two attempts. The second failure also
        // reveals the word text, and the third attempt is scored whatever its grade.
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            recordPanelCtrl.ShowTryAgainObj(true);
            if (afg == 2)
            {
                recordPanelCtrl.sentText.text = Chivox.SentText;
                recordPanelCtrl.sentText.gameObject.SetActive(true);
            }
            isRecord = false;
            return;
        }
        starGroupCtrl.gameObject.SetActive(true);
        int star = starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
        // In class mode the score is stored on the element data. Once elementIndex reaches the
        // word count, for example 4 of 4 lesson words, AddGold runs instead of another round.
        if (Director.inType == Director.InType.Class)
        {
            Data.runTaskData.runScore += Chivox.WordGrade;
            Data.runTaskData.ElementData(word, ElementType.Word).score = Chivox.WordGrade;
            if (elementIndex >= wordList.Count)
            {
                StartCoroutine(AddGold(star, ExplainManage.explainItem.P));
            }
            else
            {
                StartCoroutine(onNext());
            }
        }
        else
        {
            // Both flags stay true so no recording starts until the MoveDown callback in onNext
            // clears them.
            isRecord = true;
            CoreEngine.Get.voiceModule.isClick = true;
            Data.student._starCount += star;

            Data.runTaskData.runScore += Chivox.WordGrade;

            UpdateGold(true);

            Data.runData.wordList.Add(Chivox.SentText);
            element.score = Chivox.WordGrade;
            // Because elementIndex has already advanced past this word, it gives the slot that is
            // overwritten or appended.
            if (elementIndex < scoreList.Count)
            {
                scoreList[elementIndex] = Chivox.WordGrade;
            }
            else
            {
                scoreList.Add(Chivox.WordGrade);
            }
            StartCoroutine(onNext());
        }
        
    }

    /// <summary>
    /// 等待语音播放完成，进入下一单词或结束游戏
    /// </summary>
    private IEnumerator onNext()
    {
        // The record button stays disabled through the wait and is enabled again once the panel
        // has moved down.
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(2);        
        recordPanelCtrl.MoveDown(1, () =>
        {
            CoreEngine.Get.voiceModule.isClick = false;
            CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = true;
            isRecord = false;
        });
        // Hiding the moles runs at the same time as the panel moving down, and the branch below
        // runs after the one-second hide.
        StartCoroutine(HideMole(() => 
        {
            if (Director.inType == Director.InType.Class)
            {
                NextWord_Explain();
            }
            else
            {
                // When the words run out, the schedule is filled to the full count before NextGame
                // is started.
                if (elementIndex >= elementDatas.Count)
                {
                    StartCoroutine(NextGame(2));
                    gameTopBar.SetSchedule(elementDatas.Count, scoreList);
                }
                else
                {
                    Debug.Log("next");
                    NextElement(elementIndex);
                }
            }            
        }));
    }

    /// <summary>
    /// 点击暂停按钮
    /// </summary>
    public override void onPauseButtonClicked()
    {
        base.onPauseButtonClicked();
    }

    /// <summary>
    /// 点击继续按钮时，客户端被告知
    /// </summary>
    public override void onContinueButtonClicked()
    {
        base.onContinueButtonClicked();
    }

    /// <summary>
    /// 答案正确
    /// </summary>
    public override void onCorrectAnswer()
    {
        base.onCorrectAnswer();
    }

    /// <summary>
    /// 答案错误
    /// </summary>
    public override void onWrongAnswer()
    {
        base.onWrongAnswer();
    }

    /// <summary>
    /// 结果已获得
    /// </summary>
    public override void onResultsGot()
    {
        base.onResultsGot();
    }

    #endregion

}
