/*
 * Runs a sentence fill-in game. Each sentence loaded by LoadQuestion gets at most one blank, shown
 * as a TextMesh Pro link, in each full group of eight words, or in the whole sentence when it has
 * eight or fewer. Draggable cards hold the blanked words plus up to two other word ids and are
 * scattered over the node slots. OBTENORSentenceGameManager holds the shared state: residueCount
 * is set to the number of blanks, and when it reaches zero its action, wired to ReadyRecord in
 * StartGame, removes the cards and arms the record button. The scoring Callback then asks for a
 * retry or scores, replays the sentence and moves the panel out before the next sentence comes in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System;
using System.Collections.Generic;
using static FenraRa.AiEngine;
using TMPro.Examples;

public class OBTENORCompleteGameCtrl : GameModule
{
    /// <summary>
    /// 单例
    /// </summary>
    private static OBTENORCompleteGameCtrl instance;
    /// <summary>
    /// Static access used by the drag cards; it holds whichever instance was enabled most recently,
    /// set in OnEnable.
    /// </summary>
    public static OBTENORCompleteGameCtrl Instance
    {
        set { instance = value; }
        get { return instance; }
    }

    /// <summary>
    /// 元素数据列表
    /// </summary>
    private List<ElementData> elementDatas = new List<ElementData>();
    /// <summary>
    /// 句子数据
    /// </summary>
    private List<SentenceData.SentenceObj> sentenceObjs = new List<SentenceData.SentenceObj>();
    /// <summary>
    /// 句子列表的角标
    /// </summary>
    private int elementIndex;
    /// <summary>
    /// 元素数据
    /// </summary>
    private ElementData elementData;
    /// <summary>
    /// 句子数据
    /// </summary>
    private SentenceData.SentenceObj sentenceObj;
    /// <summary>
    /// 星星显示的组件
    /// </summary>
    public StarGroupCtrl starGroupCtrl;
    /// <summary>
    /// 播放按键
    /// </summary>
    public Button playButton;
    /// <summary>
    /// 词卡预制体
    /// </summary>
    public Transform wordPrefab;
    /// <summary>
    /// 答案列表
    /// </summary>
    private List<string> answerWords = new List<string>();
    /// <summary>
    /// 错误答案列表
    /// </summary>
    private List<string> wrongWords = new List<string>();
    /// <summary>
    /// 能被拖入的节点位置列表
    /// </summary>
    public List<Transform> nodes = new List<Transform>();
    /// <summary>
    /// 卡牌实例列表
    /// </summary>
    private List<GameObject> wordObjs = new List<GameObject>();
    /// <summary>
    /// 录音标签
    /// </summary>
    private bool isRecord;
    /// <summary>
    /// 内容
    /// </summary>
    public Transform contentPanel;
    /// <summary>
    /// 离场地点
    /// </summary>
    public Transform outPanel;
    /// <summary>
    /// 进场地点
    /// </summary>
    public Transform inPanel;
    /// <summary>
    /// 小张图
    /// </summary>
    public Sprite contentSpriteS;
    /// <summary>
    /// 大张图
    /// </summary>
    public Sprite contentSpriteB;
    /// <summary>
    /// 录音按键遮罩
    /// </summary>
    public GameObject recordButtonMask;
    /// <summary>
    /// 离场音效
    /// </summary>
    public AudioClip goOutClip;
    /// <summary>
    /// 进场音效
    /// </summary>
    public AudioClip goInClip;
    /// <summary>
    /// 错误提示
    /// </summary>
    public GameObject tryAgainObj;
    private void OnEnable()
    {
        Instance = this;
    }
    /// <summary>
    /// 设置游戏开始
    /// </summary>
    /// <param name="b"></param>
    public void SetStartGame(bool b)
    {
        // Called by a card when a drag begins.
        isStartGame = b;
    }
    /// <summary>
    /// 游戏启动
    /// </summary>
    public override void Start()
    {
        //关闭录音遮罩
        recordButtonMask.GetComponent<Image>().color = new Color(255, 255, 255, 0);
        //让遮帘打开
        purdahCtrl.Open(() => {
            //开启游戏讲解
            StartCoroutine(PlayGameExplain(!Data.isPlayed, () => {
                base.Start();//调用基类方法

                StartGame();
                gameTopBar.SetTitle("");
            }));
        });

    }
    public override void Update()
    {
        base.Update();
    }
    /// <summary>
    /// 游戏开始
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        // Loads the sentences and deals the first one; the manager's action then points at
        // ReadyRecord, so emptying residueCount starts the recording step.
        LoadQuestion();
        //添加录音按键回调
        OBTENORSentenceGameManager.action = ReadyRecord;
    }
    /// <summary>
    /// 题目数据加载
    /// </summary>
    public override void LoadQuestion()
    {
        base.LoadQuestion();
        elementDatas = SetRunElementList(ElementType.Sentence, 5);
        // sentenceObjs is later indexed in step with elementDatas, so both lists must hold
        // matching entries in the same order.
        sentenceObjs = GetSentenceDataList(elementDatas);
        // The progress bar gets one slot per loaded sentence.
        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
    }
    /// <summary>
    /// 游戏回调
    /// </summary>
    public override void Callback()
    {
        base.Callback();
        afg++;
        // afg is 1, 2, 3 on successive attempts, so a grade under 20 triggers the prompt only on
        // the first two; the third attempt is scored whatever its grade.
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            tryAgainObj.SetActive(true);
            AudioController.Instance?.PlaySound(Resources.Load<AudioClip>("Audio/please try again"));

            // Clearing isRecord lets the record button listener start another attempt.
            isRecord = false;
            return;
        }
        starGroupCtrl.gameObject.SetActive(true);
        //星星数量控制
        Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
        Data.runTaskData.runScore += Chivox.WordGrade;
        //添加记录句子
        if (!Data.runData.sentenceDict.ContainsKey(sentenceObj.id))
            Data.runData.sentenceDict.Add(sentenceObj.id, sentenceObj);
        //金币控制
        UpdateGold(true);
        //赋值分数
        if (element != null)
            element.score = Chivox.WordGrade;
        // Both the base element and the local elementData receive the grade.
        if (elementData != null)
            elementData.score = Chivox.WordGrade;
        // Masks the record button while the sentence replays and the panel changes.
        recordButtonMask.GetComponent<Image>().enabled = true;
        //添加分数到列表
        if (elementIndex < scoreList.Count)
        {
            scoreList[elementIndex] = Chivox.WordGrade;
        }
        else
        {
            scoreList.Add(Chivox.WordGrade);
        }
        // The whole sentence is replayed before moving on.
        StartCoroutine(PlaySentenceAudio(0, () =>
        {
            StartCoroutine(NextElement());
        }));
    }
    /// <summary>
    /// 下一个组件
    /// </summary>
    /// <returns></returns>
    IEnumerator NextElement()
    {
        yield return new WaitForSeconds(0.1f);
        // elementIndex counts sentences already dealt, so equality with the list size means the
        // last one is done.
        if (elementIndex >= elementDatas.Count)
        {
            gameTopBar.SetSchedule(elementDatas.Count, scoreList);
            StartCoroutine(NextGame(2));
        }
        else
        {
            soundPlayer.PlaySound(goOutClip);
            // The panel slides to outPanel; the next sentence's Init then slides it to inPanel.
            OBTENORSentenceGameManager.MoveTF(contentPanel, outPanel, () => {
                NextElement(elementIndex);
            });
        }
    }
    /// <summary>
    ///  切换到下一个
    /// </summary>
    /// <param name="num">已完成多少个</param>
    protected override void NextElement(int num)
    {
        // num only goes to the base; Init reads elementIndex directly, and elementIndex is
        // advanced afterwards, so Init always sees the sentence being dealt.
        base.NextElement(num);
        Init();
        elementIndex++;
    }
    /// <summary>
    /// 组件初始化
    /// </summary>
    private void Init()
    {
        tryAgainObj.SetActive(false);
        afg = 0;
        recordButtonMask.GetComponent<Image>().enabled = false;
        isRecord = false;
        playButton.gameObject.SetActive(true);
        starGroupCtrl.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);
        // elementIndex has not yet been incremented for this sentence, so it indexes the sentence
        // being dealt.
        elementData = elementDatas[elementIndex];
        sentenceObj = sentenceObjs[elementIndex];
        // Removing old listeners first leaves one replay handler per sentence rather than one more
        // per Init call.
        playButton.onClick.RemoveAllListeners();
        playButton.onClick.AddListener(() => {
            StartCoroutine(PlaySentenceAudio(0));
        });
        // SetContent must run before WordCards, since it fills the answerWords and wrongWords
        // lists that WordCards turns into cards.
        SetContent();
        soundPlayer.PlaySound(goInClip);
        // Cards are created only after the panel has arrived.
        OBTENORSentenceGameManager.MoveTF(contentPanel,inPanel,()=> {
            recordButtonMask.GetComponent<Image>().enabled = false;
            soundPlayer.PlaySentenceAudio(sentenceObj.id);
            WordCards();
        });
    }
    #region 加载题目

    /// <summary>
    ///  准备录音
    /// </summary>
    public void ReadyRecord()
    {
        // Runs when every blank is filled; the remaining cards, including any extra word cards,
        // are destroyed.
        if (wordObjs.Count != 0)
        {
            for (int i = 0; i < wordObjs.Count; i++)
            {
                Destroy(wordObjs[i]);
            }
            wordObjs.Clear();
        }
        CoreEngine.Get.voiceModule.isClick = false;
        Chivox.SentenceID = sentenceObj.id;//缓存ID
        Chivox.SentText = sentenceObj.sentence;//传词
        // Replacing every listener on the shared record button makes a press start a SENTENCE
        // recording for this game.
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            //设置评测
            if (!isRecord)
            {
                // isRecord blocks repeated presses from starting another recording until Callback
                // clears it for a retry or Init clears it for the next sentence.
                CoreEngine.Get.voiceModule.onRecordButtonClicked(RecordType.SENTENCE);
                isRecord = true;
                tryAgainObj.SetActive(false);
            }
        });
        // The replay button is hidden while recording is pending.
        playButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// 播放句子
    /// </summary>
    /// <param name="t">延时时间</param>
    /// <param name="action"></param>
    /// <returns></returns>
    IEnumerator PlaySentenceAudio(float t,Action action =null)
    {
        // When no clip loads, playback is skipped and only the t delay comes before the callback.
        var clip = Tools.LoadAudio(sentenceObj.id, "sentence");
        if (clip != null)
        {
            soundPlayer.PlaySound(clip);
            // Waiting the clip's length makes the callback follow the end of playback.
            yield return new WaitForSeconds(clip.length);
        }
        yield return new WaitForSeconds(t);
        if (action != null)
            action();
    }
    #endregion
    #region GameLogic
    /// <summary>
    ///  设置布局
    /// </summary>
    private void SetContent()
    {
        // Overrides the manager's default of four, so blanks are chosen per group of eight words.
        OBTENORSentenceGameManager.CountPerGroup = 8;
        // Both lists are cleared because GetSentenceGroup refills answerWords and then picks the
        // extra words from what is not in it.
        answerWords.Clear();
        wrongWords.Clear();
        Debug.Log("[sentence]-->" + sentenceObj.sentence);
        //设置单词组
        string[] words = sentenceObj.sentence.Split(' ');
        // Sentences of twenty or more words use the large background; SetNativeSize resizes the
        // panel to the chosen sprite.
        if(words.Length >= 20)
        {
            contentPanel.GetComponent<Image>().sprite = contentSpriteB;
            contentPanel.GetComponent<Image>().SetNativeSize();
        }
        else
        {
            contentPanel.GetComponent<Image>().sprite = contentSpriteS;
            contentPanel.GetComponent<Image>().SetNativeSize();
        }
        var wordLists = GetSentenceGroup(words);
        string str = "";
        // Groups are flattened back into one string with a space after every word, e.g. groups
        // ['I','run'] give 'I run '.
        foreach (var item in wordLists)
        {
            foreach (var item1 in item)
            {
                str += item1 + " ";
            }
        }
        OBTENORCompleteSentenceGame_TMP_TextSelector.Instance.Init(str);
        // One drop per blank: residueCount starts at the number of answers, and the manager fires
        // ReadyRecord when it reaches zero.
        OBTENORSentenceGameManager.residueCount = answerWords.Count;
    }

    /// <summary>
    /// 单词卡牌
    /// </summary>
    public void WordCards()
    {
        //隐藏预制体
        wordPrefab.gameObject.SetActive(false);
        //添加所有的索引，方便随机
        var listl = Tools.CreateRandom(answerWords.Count + wrongWords.Count, nodes.Count - 1);
        int[] intArray = listl.ToArray();
        //添加正确答案和错误答案
        List<string> words = new List<string>();
        words.AddRange(answerWords);
        words.AddRange(wrongWords);
        // Shuffled so answers and extra words are not placed in a fixed order.
        words = Tools.GetRandomList(words);
        //生成词卡
        for (int i = 0; i < words.Count; i++)
        {
            // Cards are clones of the hidden prefab; Init activates each clone and parents it to
            // its node.
            var tf = Instantiate(wordPrefab);
            tf.GetComponent<OBTENORCompleteGame_DragUICtrl>().Init(words[i], nodes[intArray[i]]);
            // Kept so ReadyRecord can destroy them.
            wordObjs.Add(tf.gameObject);
        }
    }

    /// <summary>
    /// 生成下划线字符串
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private string GetDownLine(int count)
    {
        // Builds a blank as wide as the hidden word, e.g. a count of 5 gives five underscores.
        string str = "";
        for (int i = 0; i < count; i++)
        {
            str += "_";
        }
        return str;
    }
    /// <summary>
    ///  划线规则
    /// </summary>
    /// <param name="words"></param>
    /// <returns></returns>
    private List<List<string>> GetSentenceGroup(string[] words)
    {
        List<List<string>> pairs = new List<List<string>>();
        // Eight words or fewer form a single group with one blank.
        if (words.Length <= OBTENORSentenceGameManager.CountPerGroup)
        {
            pairs.Add(GetWordGroup(words));
        }
        else
        {
            List<string> wordArry = new List<string>();
            int i = 0;
            int j = 0;
            // Integer division gives the number of full groups, e.g. 19 words in groups of 8 give
            // two groups, words 0–7 and 8–15, each blanked once.
            for (i = 0; i < words.Length / OBTENORSentenceGameManager.CountPerGroup; i++)
            {
                wordArry.Clear();
                int k = (OBTENORSentenceGameManager.CountPerGroup * i);
                // j ends one past the last word of the final full group, 16 in the example, which
                // is where the remainder starts.
                for (j = k; j < k + OBTENORSentenceGameManager.CountPerGroup; j++)
                {
                    wordArry.Add(words[j]);
                }
                pairs.Add(GetWordGroup(wordArry.ToArray()));
            }
            wordArry.Clear();
            // The remaining words, 16–18 in the example, are added as they are, without a blank.
            for (int y = j; y < words.Length; y++)
            {
                wordArry.Add(words[y]);
            }
            pairs.Add(wordArry);
        }
        //得到错误答案
        var randomWords = Tools.GetRandomList(Data.runTaskData.wordElementList);
        foreach (var item in randomWords)
        {
            if (!answerWords.Contains(item.id))
            {
                wrongWords.Add(item.id);
                if (wrongWords.Count >= 2)
                {
                    break;
                }
            }
        }
        return pairs;
    }

    /// <summary>
    /// 不同单词画下划线
    /// </summary>
    /// <param name="wordArray"></param>
    /// <returns></returns>
    private List<string> GetWordGroup(string[] wordArray)
    {
        // wordArrayCopy refers to the same array object as wordArray, so blanks are also written
        // into the caller's array.
        string[] wordArrayCopy = wordArray;
        Dictionary<int, string> d = new Dictionary<int, string>();
        for (int i = 0; i < wordArrayCopy.Length; i++)
        {
            // A word becomes a candidate by length, depending on whether its first and last
            // characters appear in Constants.alphabet after upper-casing.
            string s_head = wordArrayCopy[i][0].ToString();
            string s_foot = wordArrayCopy[i][wordArrayCopy[i].Length - 1].ToString();
            // With both ends in the alphabet, at least 4 characters are needed, and nothing is
            // stripped later.
            if (Constants.alphabet.Contains(s_head.ToUpper()) && Constants.alphabet.Contains(s_foot.ToUpper()))
            {
                if (wordArrayCopy[i].Length >= 4)
                {
                    d.Add(i, wordArrayCopy[i]);
                }
            }
            else if (!Constants.alphabet.Contains(s_head.ToUpper()) && !Constants.alphabet.Contains(s_foot.ToUpper()))
            {
                // With neither end in the alphabet, at least 6 characters are needed, since both
                // ends are stripped later and that leaves at least 4.
                if (wordArrayCopy[i].Length >= 6)
                {
                    d.Add(i, wordArrayCopy[i]);
                }
            }
            else
            {
                // With exactly one end outside, at least 5 characters are needed, e.g. a
                // six-character word qualifies and yields a five-character answer.
                if (wordArrayCopy[i].Length >= 5)
                {
                    d.Add(i, wordArrayCopy[i]);
                }
            }
        }
        if (d.Count != 0)
        {
            // Picks a candidate position; with a single candidate Range(0, 0) returns 0.
            int j = UnityEngine.Random.Range(0, d.Count-1);
            int m = 0;
            // Walks the dictionary, counting entries with m until it reaches position j.
            foreach (var item in d)
            {
                if (m == j)
                {
                    string s_word = item.Value;
                    string s_head = item.Value[0].ToString();
                    string s_foot = item.Value[item.Value.Length - 1].ToString();
                    // An end character outside the alphabet is cut from the answer and kept as
                    // plain text beside the link; an end inside the alphabet stays in the answer.
                    if (Constants.alphabet.Contains(s_head.ToUpper()))
                    {
                        s_head = "";
                    }
                    else
                    {
                        s_word = s_word.Remove(0, 1);
                    }
                    if (Constants.alphabet.Contains(s_foot.ToUpper()))
                    {
                        s_foot = "";
                    }
                    else
                    {
                        s_word = s_word.Remove(s_word.Length - 1);
                    }
                    // An answer already used in an earlier group is not blanked again, so this
                    // group is left without a blank.
                    if (!answerWords.Contains(s_word))
                    {
                        // The blank is a link whose id is the answer, wrapping underlined
                        // underscores of the answer's length, with any stripped end characters
                        // outside it.
                        wordArrayCopy[item.Key] = s_head + "<link=\"" + s_word + "\"><u>" + GetDownLine(s_word.Length) + "</u></link>" + s_foot;
                        answerWords.Add(s_word);
                    }
                    else
                    {
                        break;
                    }
                    break;
                }
                else
                {
                    m++;
                }
            }
        }
        else
        {
            // With no candidate, a random word is blanked whatever its length, using the same end
            // stripping.
            int j = UnityEngine.Random.Range(0, wordArrayCopy.Length - 1);
            string s_word = wordArrayCopy[j];
            string s_head = wordArrayCopy[j][0].ToString();
            string s_foot = wordArrayCopy[j][wordArrayCopy[j].Length - 1].ToString();
            if (Constants.alphabet.Contains(s_head.ToUpper()))
            {
                s_head = "";
            }
            else
            {
                s_word = s_word.Remove(0, 1);
            }
            if (Constants.alphabet.Contains(s_foot.ToUpper()))
            {
                s_foot = "";
            }
            else
            {
                s_word = s_word.Remove(s_word.Length - 1);
            }
   
            if (!answerWords.Contains(s_word))
            {
                wordArrayCopy[j] = s_head + "<link=\"" + s_word + "\"><u>" + GetDownLine(s_word.Length) + "</u></link>" + s_foot;
                answerWords.Add(s_word);
            }
        } 
        return new List<string>(wordArrayCopy);
    }
    #endregion
}
