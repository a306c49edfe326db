/*
 * Runs a memory round. One word element is loaded and a four-word card set is built around it.
 * Some of those words are then joined into a sentence that Chivox grades. MemoryImageGroupCtrl
 * highlights and voices each chosen card in turn, then sets its static isEnableRecord flag, which
 * OnRecordButtonClicked and card taps both check. Recording runs in sentence mode against the
 * joined text, and Callback turns the grade into stars, gold and a scoreList entry before showing
 * the next button. LoadWords supplies the extra words when fewer than four are known, drawing on
 * the master word list or the book's word list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenraRa;
using UnityEngine.UI;

//记忆游戏
public class MemoryGameCtrl : GameModule
{
    public MemoryImageGroupCtrl MIGCtrl;     //图片组的父节点
    public StarGroupCtrl starGroupCtrl;      //星星组的父节点
    public string sentence;                  //句子
    public GameObject recordButton;
    public GameObject stopButton;
    public GameObject modelButton;
    public GameObject replayButton;

    /// <summary>
    /// Reset to 0 when recording starts.
    /// </summary>
    private float recordTime;

    private bool isRcord;
    /// <summary>
    /// Set on the first record click, it blocks further recordings for the rest of the question.
    /// </summary>
    private bool isClick;
    private List<string> wordsList = new List<string>();
    private List<string> sentList;
    //数据----------
    private string id;

    /// <summary>
    /// Recording length in seconds handed to RecordTools and Chivox.
    /// </summary>
    private float recordSentTime = 0f;

    public override void Start()
    {
        // StartGame runs only after the explanation coroutine finishes.
        StartCoroutine(PlayGameExplain(!Data.isPlayed, () =>
        {
            base.Start();
            StartGame();
            gameTopBar.SetTitle("");
        }));
    }

    void Update()
    {
       
    }

    void Test()
    {
        Singleton<FenraRa.AiEngineManager>.Instance.Init();
        wordsList.Add("fetch");
        wordsList.Add("flew");
        wordsList.Add("sixth");
        wordsList.Add("tenth");
    }

    /// <summary>
    /// Loads a sprite from Resources under Images/ by word, e.g. Images/flew.
    /// </summary>
    public static Sprite GetSprite(string word)
    {
        return Resources.Load<Sprite>("Images/" + word);
    }

    /// <summary>
    /// Loads a clip from Resources under Word/Audio/ by word.
    /// </summary>
    public static AudioClip GetAudioClip(string word)
    {
        return Resources.Load<AudioClip>("Word/Audio/" + word);
    }

    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
        Init();
    }

    //加载单词
    public override void LoadQuestion()
    {
        base.LoadQuestion();
        // Only the first element of a one-element request is used as the question.
        element = SetRunElementList(ElementType.Word, 1)[0];

        // words_unit is still empty here, so the next assignment always copies
        // Data.runData.wordList; the copy keeps the padding added by LoadWords out of that shared
        // list.
        List<string> words_unit = new List<string>();

        word = element.id;

        //本次测试所学
        words_unit = words_unit.Count == 0 ? new List<string>(Data.runData.wordList) : words_unit;

        foreach (var item in Data.runData.wordList)
        {
            Debug.Log("单词： " + item);
        }

        // Fewer than four known words are padded from the master list by 4 - Count, e.g. 1 known
        // word gets 3 more; otherwise a random run of four is taken from the shuffled words.
        if (words_unit.Count < 4)
        {
            wordsList = LoadWords.LoadRandomWordsInUnit(words_unit, 4 - words_unit.Count, word);
            Debug.Log("少于四个单词");
        }
        else
        {
            words_unit = Tools.GetRandomList(words_unit);
            wordsList = Tools.GetRandomList(words_unit.GetRange(Random.Range(0, words_unit.Count - 4), 4));
        }

        // The target word is written into one slot if the chosen four leave it out.
        if (!wordsList.Contains(word))
        {
            int selectIndex = Random.Range(0, 3);
            wordsList[selectIndex] = word;
        }
        Debug.Log("传入的单词" + word);
        foreach (var item in wordsList)
        {
            Debug.Log("单词列表：" + item);
        }
    }
    void Init()
    {
        nextButton.gameObject.SetActive(false);

        // sentence is cleared first because GetSentence appends to this field rather than to a
        // local string.
        sentence = "";
        List<string> speakWords = GetRandomWords(wordsList);
        sentence = GetSentence(speakWords);
        Chivox.SentText = sentence;

        // The card group gets all four words to show and the chosen words to play in order.
        MIGCtrl.Init(wordsList, speakWords);
        starGroupCtrl.Init();
    }


    //生成需要跟读的单词
    private List<string> GetRandomWords(List<string> words)
    {
        List<string> speakWords = new List<string>(); ;
        Tools.GetRandomList(words);
        int count = Random.Range(2, 3);
        speakWords = words.GetRange(0, count);
        // GetRange returns a new list, so forcing the target word into a random slot leaves
        // wordsList unchanged.
        if (!speakWords.Contains(word))
        {
            speakWords[Random.Range(0, count)] = word;
        }
        return speakWords;
    }

    //生成需要跟读的句子
    private string GetSentence(List<string> words)
    {
        // Each word is followed by a space, so "flew" and "tenth" give "flew tenth ".
        foreach (string str in words)
        {
            sentence += str + " ";
        }
        return sentence;
    }

    public void OnRecordButtonClicked()
    {
        // Recording starts only after the cards have been played and only once per question.
        if (MemoryImageGroupCtrl.isEnableRecord && isClick==false)
        {
            // Without a microphone a dialog is shown and nothing else changes, so the player can
            // click again after connecting one.
            if (Microphone.devices.Length == 0)
            {
                CoreEngine.Get.ConfirmDialog("未检测到麦克风，请连接麦克风", () =>
                {
                    CoreEngine.Get.confirmDialog.SetActive(false);
                }, () =>
                {

                });
                return;
            }
            else
            {
                recordButton.SetActive(false);
                stopButton.SetActive(true);
                recordTime = 0;
                isRcord = true;
                isClick = true;
                CoreEngine.Get.voiceModule.IsCalculating = true;
                CoreEngine.Get.voiceModule.isClick = true;

                // recordSentTime starts at 0, so the first recording always gets 10 seconds; any
                // value under 2 is raised to 10.
                if ( recordSentTime < 2)
                {
                    recordSentTime = 10;
                }

                // The timer gets the duration, the pie chart on the stop button's parent, and the
                // voice module's stop handler as its action.
                RecordTools.SetTime(recordSentTime, stopButton.transform.parent.GetComponent<CP.ProChart.PieChart>(), new System.Action(CoreEngine.Get.voiceModule.onStopButtonClicked));
                // Sentence mode grades the whole joined text rather than a single word.
                Chivox.StartRecord(sentence, FenraRa.AiEngine.RecordType.SENTENCE, recordSentTime);

                nextButton.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator CloseTime(float time)
    {
        yield return new WaitForSeconds(time);
        isClick = false;
    }


    public override void Callback()
    {
        base.Callback();
        // StarsCtrl plays the star sound and returns the count, which is added to the student's
        // total.
        Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
        Data.runTaskData.runScore += Chivox.WordGrade;
        UpdateGold(true);
        if (element != null)
            element.score = Chivox.WordGrade;
        scoreList.Add(Chivox.WordGrade);
        // The next button appears only after a grade has arrived.
        nextButton.gameObject.SetActive(true);
        Debug.Log("回调函数123456");
    }
  
}

/// <summary>
/// 图片组
/// </summary>
public class MemoryImageGroupCtrl : MonoBehaviour
{
    /// <summary>
    /// Rebuilt on every Init from the MemoryItemImageCtrl children, in child order.
    /// </summary>
    private List<Transform> imageList = new List<Transform>();
    private AudioController audioController;

    /// <summary>
    /// Static, so it is shared with MemoryGameCtrl and every card: it is false while the cards are
    /// being played and true afterwards.
    /// </summary>
    public static bool isEnableRecord;

    // Use this for initialization
    void Start()
    {
        // The word-sound player is found on the CoreEngine object.
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void Init(List<string> words, List<string> speakWords)
    {
        imageList.Clear();
        foreach (var item in GetComponentsInChildren<MemoryItemImageCtrl>())
        {
            imageList.Add(item.transform);
        }
        // Recording and card taps stay disabled until ListenWords finishes.
        isEnableRecord = false;
        if (words.Count != 0)
        {
            if (imageList.Count != 0)
            {
                // Word i goes to card i.
                for (int i = 0; i < words.Count; i++)
                {
                    imageList[i].GetComponent<MemoryItemImageCtrl>().Init(words[i]);
                }
            }
            if (speakWords.Count != 0)
            {
                // With no words to speak the sequence never runs, so isEnableRecord stays false.
                StartCoroutine(ListenWords(speakWords));
            }
        }
    }

    IEnumerator ListenWords(List<string> words)
    {
        // Recording unlocks after a 1-second wait plus 2 seconds per matched card; two words, each
        // on one card, take about 5 seconds.
        yield return new WaitForSeconds(1f);
        foreach (var word in words)
        {
            foreach (var image in imageList)
            {
                // Matching by name works because MemoryItemImageCtrl.Init renames each card to its
                // word.
                if (image.name == word)
                {
                    image.GetComponent<MemoryItemImageCtrl>().ShowMask();
                    audioController.PlayWordSound(word);
                    yield return new WaitForSeconds(2f);
                    image.GetComponent<MemoryItemImageCtrl>().HideMask();
                }
            }
        }
        isEnableRecord = true;
    }
}

/// <summary>
/// 图片组的图片
/// </summary>
public class MemoryItemImageCtrl : MonoBehaviour
{
    /// <summary>
    /// Both are looked up in Init, so ShowMask, HideMask and PointDown need Init to have run first.
    /// </summary>
    Transform mask;
    Image image;
    bool isShowMask;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(string word)
    {
        // Expects a child named Image that has its own child named Mask.
        image = transform.Find("Image").GetComponent<Image>();
        mask = image.transform.Find("Mask");
        mask.gameObject.SetActive(false);
        // The card's name becomes its word, which ListenWords and PointDown rely on.
        transform.name = word;
        image.sprite = Tools.LoadWordSprite(word);
    }

    public void ShowMask()
    {
        mask.gameObject.SetActive(true);
        // Marks the card as played; HideMask does not clear the mark.
        isShowMask = true;
    }

    public void HideMask()
    {
        mask.gameObject.SetActive(false);
    }

    public void PointDown()
    {
        if (MemoryImageGroupCtrl.isEnableRecord)
        {
            // Plays the card's word through CoreEngine, and shows the mask again only on cards
            // that were highlighted during playback.
            GameObject.Find("CoreEngine").SendMessage("PlayWordSound", transform.name);
            if (isShowMask == true)
            {
                mask.gameObject.SetActive(true);
            }
        }
    }

}


/// <summary>
/// Static helpers that add extra words to the given list and return that same list.
/// </summary>
public class LoadWords
{
    //加载随机单词 (完整词库)
    public static List<string> LoadRandomWordsInUnit(List<string> words, int count, string limitWord)
    {
        //加载随机学校词库单词。
        words = LoadRandomWordsInMasterList(words, count, limitWord);
        //设置单词列表随机化。
        return Tools.GetRandomList(words);
    }

    static List<string> LoadRandomWordsInMasterList(List<string> words, int count, string limitWord)
    {
        // Copies the master list so the removals below leave Data.masterWords unchanged.
        List<WordData.WordObj> all = new List<WordData.WordObj>(Data.masterWords.wordlist);

        // Words already in the set are removed so they cannot be added a second time.
        foreach (string word in words)
        {
            if (all.Contains(Data.FindMasterWord(word)))
            {
                all.Remove(Data.FindMasterWord(word));
            }
        }
        //不同的单词。
        all = Tools.GetRandomList(all);

        int randomId = Random.Range(0, all.Count - 4);

        for (int i = 0; i < count; i++)
        {
            words.Add(all[++randomId].word);
        }
        return words;
    }

    //选择指定数量的随机单词（仅限书本中的单词）。
    public static List<string> LoadRandomWordsInDictionary(List<string> words, int count, string limitWord)
    {
        // Without book data the list comes back unchanged.
        if (Data.bookWordData != null)
        {
            List<string> otherWords = new List<string>();

            //游戏数据外其它书本单词。
            foreach (string otherWord in Data.bookWordData.book.words)
            {
                // Only book words not already in the set are candidates.
                if (!words.Contains(otherWord))
                    otherWords.Add(otherWord);
            }

            //本题组外的单词。
            if (otherWords.Count > 0)
            {
                otherWords = Tools.GetRandomList(otherWords);

                // Words are added only when there are enough candidates; asking for 3 with only 2
                // available adds nothing.
                if (count <= otherWords.Count)
                {
                    //不同的单词。
                    foreach (int id in Tools.CreateRandom(count, otherWords.Count))
                        words.Add(otherWords[id]);
                }
            }
        }
        // Returns the same list it was given, grown by count words or unchanged.
        return words;
    }
}
