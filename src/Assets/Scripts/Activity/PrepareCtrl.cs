/*
 * Runs the preparation screen where a learner listens to and records each word, sentence,
 * paragraph and dialogue line of the current book unit or dictionary before the game starts. Start
 * reads the student's progress and calls Init, which picks the book or dictionary layout and fills
 * the scroll lists by cloning hidden template items, each wired to a click handler. A click sets
 * isRecord, plays the item's audio in a coroutine, then StartRecord moves the voice module into
 * that item; Callback clears isRecord, marks the item learned and moves the module back. The item,
 * tab, back and start handlers are ignored while isRecord is true, so only one recording runs at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FenraRa;
using static FenraRa.AiEngine;
using new_Engine;
using DG.Tweening;
using ICSharpCode.SharpZipLib.Zip;
using iTextSharp.text.pdf;
using TalnoRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PrepareCtrl : GameModule
{
    public GameObject       bookPrepare;        // 课本预备界面
    public GameObject       dictionaryPrepare;  // 字典预备界面
    public VoiceModule      voiceModule;        // 录音控制器
    /// <summary>
    /// Reassigned in Init to one of TkAWordImagePrefab, TKPWrodImagePrefab or TkWordImagePrefab
    /// depending on the book ID, so it must be set before any book word list is built.
    /// </summary>
    public Transform        bookWordImagePrefab;        // 绘本单词UI预制体
    public Transform        sententImagePrefab;         // 课文句子UI预制体
    public Transform        dialogueImagePrefab;        // 对话句子UI预制体
    public Transform        dictionaryWordImagePrefab;  // 词典单词UI预制体
    /// <summary>
    /// Set by every item click handler before the record coroutine starts; StartRecord and Callback
    /// both read it, so it must point at the item being recorded.
    /// </summary>
    public PrepareItemCtrl  nowPrepareItem;             // 记录当前UI项
    public Transform        voiceModuleArea;            // 录音控制器区域

    public Button               backButton;
    public BookWordData.UnitWordStruct bookWordData;

    private     BookWordData.UnitWordStruct dictionaryWordData;
    /// <summary>
    /// True from an item click until Callback runs; blocks further item clicks, tab switches, the
    /// back button and the start button during that span.
    /// </summary>
    private     bool isRecord;
    public StudentData.BookObj bookObj;
    public StudentData.DictionaryObj dictionaryObj;
    // 阅读界面
    public ScrollRect ReadingScollRect;
    // 对话界面
    public GameObject dialoguePanel;
    // 阅读图片按键
    public Button readingButton;
    // 对话图片按键
    public Button dialogueButton;
    public Sprite readingButtonSimpleSprite;    // 阅读图片简单底色按键
    public Sprite readingButtonSelectSprite;    // 阅读图片选中底色按键
    public Sprite dialogueButtonSimpleSprite;   // 对话图片简单底色按键
    public Sprite dialogueButtonSelectSprite;   // 对话图片选中底色按键
    // 是否在对话当中
    bool isDialogue;

        /// <summary>
        /// Elapsed practice seconds, refreshed every frame in Update from GetPracticeTime.
        /// </summary>
        public float preparaTime;
    public int second;
    public int minute;
    public int allTime;

    /// <summary>
    /// Task data, assigned only when TKData.State is not Init; a non-null value selects the task
    /// lists in Init and the task game start in OnRunGameClick.
    /// </summary>
    private TaskData NowData;
    public GameObject BeginGameBtn;
    /// <summary>
    /// Set by the task item handlers to the id of the word, sentence or paragraph being recorded.
    /// </summary>
    private string NowWord;
    /// <summary>
    /// Set by the task item handlers to the kind of item being recorded.
    /// </summary>
    private StudyData.StudyState NowState;
    public GameObject TKWords;
    public GameObject TKAWords;
    public GameObject TKPWords;
    public Transform TkAWordImagePrefab;
    public Transform TKPWrodImagePrefab;
    public Transform TkWordImagePrefab;

    void Start()
    {
          //读取当前学生课本的完成信息
        bookObj = Data.student.Book(Data.BookID);
        dictionaryObj = Data.student.Dictionary(Data.BookID);
        // Restores normal time scale; the record coroutines wait with WaitForSeconds, which runs
        // on scaled time and would not finish at a scale of zero.
        Time.timeScale = 1;
        preparaTime = 0;
        base.Start();

        // Any exception while building the lists is caught here, so the top bar and back button
        // below are still set up even when Init fails.
        try
        {
            Init();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            string hint = "课本资源加载失败，请重新下载课本尝试";
            // ErroNum counts earlier load failures; from the second failure on, the hint changes
            // to the resource update message.
            if (GlobalDetection.Get.ErroNum >= 2)
            {
                hint = "课本资源可能正在更新中，请稍后尝试";
            }
            // On confirm, the cached asset bundle is deleted so it is downloaded again:
            // Data.BookAbName when AssetbundleManager.BookName is empty, otherwise BookName plus
            // ".ab" after InitReviewBook; then the failure count rises and the app returns to the
            // App scene.
            GlobalDetection.Get.ErroHint(hint, "确定","",() =>
            {
                //发生异常需要删除当前AB包，并且重新下载
                if (string.IsNullOrEmpty(AssetbundleManager.BookName))
                {
                    string filePath = Path.Combine(Constants.SavePath, Data.BookAbName);
                    if (File.Exists(filePath))
                        File.Delete(filePath);
                }
                else
                {
                    AssetbundleManager.InitReviewBook();
                    string filePath = Path.Combine(Constants.SavePath, AssetbundleManager.BookName + ".ab");
                    if (File.Exists(filePath))
                        File.Delete(filePath);
                        
                }
                GlobalDetection.Get.ErroNum++;
                Data.FinishStudy();
                SceneManager.LoadScene("App");
            },null);
        }

        // 关闭游戏界面的按键和文本
        gameTopBar.goldText.transform.parent.gameObject.SetActive(false);
        gameTopBar.playExplainButton.gameObject.SetActive(false);
        gameTopBar.pauseButton.gameObject.SetActive(false);
        gameTopBar.InitSchedule(0);
        gameTopBar.SetTitle("Talky English " + Data.BookID);
        // Titles read fixed character positions of the book ID; for example an ID of "TKA12" gives
        // "TKA B1 U2", and "TKP3x" gives "TK Phonics 3". Other IDs keep the generic title set
        // above.
        if (Data.BookID.Contains("TKA"))
            gameTopBar.SetTitle($"TKA B{Data.BookID[3]} U{Data.BookID[4]}");
        else if (Data.BookID.Contains("TKP"))
            gameTopBar.SetTitle($"TK Phonics {Data.BookID[3]}");

        // Back does nothing while recording. In book mode, scores are uploaded first when the
        // student has a record for this book, then practice time, and only then ExitPrepare; in
        // dictionary mode only the score upload runs before leaving.
        backButton.onClick.AddListener (() =>
        {
            if (!isRecord)
            {
                // 如果是在课本就执行课本的返回
                switch (Director.inType)
                {
                    case Director.InType.Book:
                        if (Data.student.Book(Data.BookID)!=null)
                        {
                            Debug.Log("上传分数");
                            UpdateScore(() =>
                            {
                                Debug.Log("上传时间");
                                StartCoroutine(WebData.UpPracticeTime<UpdateData.UpBookPracticeTime>(Data.bookPracticeTime, Director.InType.Book, () =>
                                {
                                    ExitPrepare();
                                }));
                                
                            });
                        }
                        else
                        {
                            StartCoroutine(WebData.UpPracticeTime<UpdateData.UpBookPracticeTime>(Data.bookPracticeTime, Director.InType.Book, () =>
                            {
                                ExitPrepare();
                            }));
                        }
                        
                        break;
                    case Director.InType.Dictionary:
                        if (Data.student.Book(Data.BookID) != null)
                        {
                            Debug.Log("上传分数");
                            UpdateScore(() =>
                            {
                                ExitPrepare();
                            });
                        }
                        else
                        {
                            ExitPrepare();
                        }
                        break;
                }
                
            }
        });
    }

    /// <summary>
    /// Task flows (TKData.State not Init) always return to the TalnoRex main scene; otherwise book
    /// mode finishes the study and loads App, and dictionary mode loads DictionaryMap.
    /// </summary>
    void ExitPrepare()
    {
        if (TKData.State != TKState.Init)
        {
            TKSceneManager.Get.LoadTalnoRexMain();
            return;
        }
        switch (Director.inType)
        {
            case Director.InType.Book:
                Data.FinishStudy();
                SceneManager.LoadScene("App");
                break;
            case Director.InType.Dictionary:
                SceneManager.LoadScene("DictionaryMap");
                break;
        }
    }
    
    /// <summary>
    /// Starts the upload again each time the result is false, so action runs only after an upload
    /// reports success.
    /// </summary>
    void UpdateScore(Action action = null)
    {
        StartCoroutine(WebData.UpdateIpaScores((b) =>
        {
            if (b)
            {
                action?.Invoke() ;
            }
            else
            {
                UpdateScore(action);
            }
        }));
    }
    
    /// <summary>
    /// Timer runs first each frame, then the practice time is split for display; for example 125.7
    /// seconds gives allTime 125, minute 2, second 5 and the text "02:05".
    /// </summary>
    void Update()
    {
        Timer();

        //课本做题的进度
        preparaTime = GetPracticeTime();
        allTime = (int)preparaTime;
        second = (int)preparaTime % 60;
        minute = (int)(preparaTime / 60);
        gameTopBar.timerText.text = minute.ToString("00")+":"+second.ToString("00");
        
    }

    #region Book


    public void Init()
    {
        // Templates are hidden so only their clones appear in the lists; they stay in place as
        // sources for Instantiate and give each clone its parent.
        sententImagePrefab.gameObject.SetActive(false);
        dictionaryWordImagePrefab.gameObject.SetActive(false);
        dialogueImagePrefab.gameObject.SetActive(false);
        bookWordData = Data.bookWordData.book;
        // NowData stays null outside task flows, which sends the book path to IniBook instead of
        // InitADBook.
        if (TKData.State != TKState.Init)
            NowData = Data.runData.NowTask;

        // 根据需要预览界面
        switch (Director.inType)
        {
            case Director.InType.Book:
                bookPrepare.SetActive(true);
                dictionaryPrepare.SetActive(false);
                //切换界面的预制体
                if (Data.BookID.Contains("TKA"))
                {
                    TKAWords.SetActive(true);
                    TKWords.SetActive(false);
                    TKPWords.SetActive(false);
                    bookWordImagePrefab = TkAWordImagePrefab;
                }
                else if (Data.BookID.Contains("TKP"))
                {
                    TKAWords.SetActive(false);
                    TKWords.SetActive(false);
                    TKPWords.SetActive(true);
                    bookWordImagePrefab = TKPWrodImagePrefab;
                }
                else
                {
                    TKAWords.SetActive(false);
                    TKWords.SetActive(true);
                    TKPWords.SetActive(false);
                    bookWordImagePrefab = TkWordImagePrefab;
                }

                bookWordImagePrefab.gameObject.SetActive(false);
                // Task data fills the lists with the task's items and stored scores; otherwise the
                // unit data fills them with a score of 0.
                if (NowData != null)
                    InitADBook();
                else
                    IniBook();
                break;
            case Director.InType.Dictionary:
                dictionaryPrepare.SetActive(true);
                bookPrepare.SetActive(false);
                InitDictionary();
                break;
            default:
                Debug.Log("default");
                break;
        }
    }

    /// <summary>
    /// Builds the book lists from the task: one item per task word, one per sentence, an optional
    /// paragraph item, and dialogue lines behind a second tab.
    /// </summary>
    void InitADBook()
    {
        bookWordImagePrefab.gameObject.SetActive(false);
        foreach (var item in NowData.Study.Words)
        {
            Transform tf = Instantiate(bookWordImagePrefab,bookWordImagePrefab.parent);
            tf.gameObject.SetActive(true);
            tf.GetComponent<PrepareItemCtrl>().InitWord(item.id,item.score);
            // Each closure captures its own tf and item from this iteration. When the item has no
            // audio, OnClickItem reaches StartRecord before this handler returns, so NowState and
            // NowWord are assigned after recording has begun.
            tf.GetComponent<Button>().onClick.AddListener (() =>
            {
                if (!isRecord)
                {
                    isRecord = true;
                    nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                    StartCoroutine(OnClickItem(RecordType.WORD));
                    NowState = StudyData.StudyState.word;
                    NowWord = item.id;
                    Chivox.SentText = item.id;
                }
            });
        }
        // Numbers the sentence items from 1, and the paragraph item takes the next number after
        // the last sentence.
        int i = 0;

        string sens = "";
        List<AudioClip> audioClips = new List<AudioClip>();
        foreach (var item in NowData.Study.Sentences)
        {
            i++;
            Transform tf = Instantiate(sententImagePrefab,sententImagePrefab.parent);
            tf.gameObject.SetActive(true);
            string sent = BookTool.GetSents(item.id);
            // Only phonics books collect the sentence texts, one per line, and their audio clips
            // for the paragraph item.
            if (TKData.IsPhonics)
            {
                sens += sent + "\n";
                audioClips.Add(Tools.LoadPAudio(item.id, false));
            }
            tf.GetComponent<PrepareItemCtrl>().InitSentence(i,item.id,sent,"sentence",item.score);
            tf.GetComponent<Button>().onClick.AddListener (() =>
            {
                if (!isRecord)
                {
                    isRecord = true;
                    nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                    Chivox.SentText = sent;
                    Chivox.SentenceID = item.id;
                    StartCoroutine(OnClickItem(RecordType.SENTENCE));
                    NowState = StudyData.StudyState.sentence;
                    NowWord = item.id;
                }
            });
            LayoutRebuilder.ForceRebuildLayoutImmediate(tf.GetComponent<RectTransform>());
        }

        // The paragraph item uses the collected text and clips; outside phonics books both are
        // empty, so the item shows no text and OnPClick goes straight to recording.
        if (NowData.Study.HasP)
        {
            i++;
            Transform tf = Instantiate(sententImagePrefab,sententImagePrefab.parent);
            tf.gameObject.SetActive(true);
            tf.GetComponent<PrepareItemCtrl>().InitPsentence(i,sens,NowData.Study.Pdata.score);
            tf.GetComponent<Button>().onClick.AddListener (() =>
            {
                if (!isRecord)
                {
                    isRecord = true;
                    nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                    Chivox.SentText = sens;
                    Chivox.SentenceID = NowData.Study.Pdata.id;
                    NowState = StudyData.StudyState.paragraph;
                    NowWord = NowData.Study.Pdata.id;
                    StartCoroutine(OnPClick(audioClips));
                }
            });
            LayoutRebuilder.ForceRebuildLayoutImmediate(tf.GetComponent<RectTransform>());
        }
        // Forces the sentence list layout to update now so the scroll content size includes the
        // new children.
        LayoutRebuilder.ForceRebuildLayoutImmediate(sententImagePrefab.parent.GetComponent<RectTransform>());

        // A null or empty dialogue list hides the dialogue tab and panel; otherwise both tabs are
        // wired and the dialogue lines are built.
        if (NowData.Study.Dialogues!=null)
        {
            if (NowData.Study.Dialogues.Count>0)
            {
                readingButton.GetComponent<Image>().sprite = readingButtonSelectSprite;
                // Removing listeners first means each tab button holds only the handler added
                // here.
                readingButton.onClick.RemoveAllListeners();
                readingButton.onClick.AddListener(() =>
                {
                    if (!isRecord)
                    {
                        soundPlayer.PlaySound(buttonClip);
                        readingButton.GetComponent<Image>().sprite = readingButtonSelectSprite;
                        dialogueButton.GetComponent<Image>().sprite = dialogueButtonSimpleSprite;
                        dialoguePanel.gameObject.SetActive(false);
                        dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(false);
                        isDialogue = false;
                    }
                });
                
                dialogueButton.gameObject.SetActive(true);
                dialogueButton.GetComponent<Image>().sprite = dialogueButtonSimpleSprite;
                // The dialogue panel stays active while its lines are built and is hidden again
                // after the loop, leaving the reading tab selected.
                dialoguePanel.gameObject.SetActive(true);
                dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(true);
                dialogueButton.onClick.RemoveAllListeners();
                dialogueButton.onClick.AddListener(() =>
                {
                    if (!isRecord)
                    {
                        isDialogue = true;
                        soundPlayer.PlaySound(buttonClip);
                        readingButton.GetComponent<Image>().sprite = readingButtonSimpleSprite;
                        dialogueButton.GetComponent<Image>().sprite = dialogueButtonSelectSprite;
                        dialoguePanel.gameObject.SetActive(true);
                        dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(true);
                    }
                });
                // The line counter restarts at 0 here, so dialogue items are numbered separately
                // from the sentence items.
                DialogueObj[] dialogues = new DialogueObj[2];
                i = 0;
                foreach (var item in NowData.Study.Dialogues)
                {
                    DialogueObj dialogue = GetDialogueContent(item.id);

                    // The first 8 characters of the dialogue id are kept and the rest is read as a
                    // number that counts up per line; for example "ABCDEFGH03" with three lines
                    // gives ids ending 03, 04 and 05. An id shorter than 8 characters or with a
                    // non-numeric tail throws, which the try in Start catches.
                    string head = item.id.Substring(0, 8);
                    int ti = int.Parse (item.id.Substring(8));

                    foreach (var a in dialogue.lines)
                    {
                        i++;
                        string sentenceID = head + ti.ToString("00");

                        Transform tf = Instantiate(dialogueImagePrefab, dialogueImagePrefab.parent);
                        tf.gameObject.SetActive(true);
                        string sent = a.line;
                        tf.GetComponent<PrepareItemCtrl>().InitSentence(i, sentenceID, sent, "dialogue",0);
                        ti++;
                        tf.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            if (!isRecord)
                            {
                                isRecord = true;
                                nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                                Chivox.SentText = sent;
                                Chivox.SentenceID = sentenceID;
                                StartCoroutine(OnClickItem(RecordType.SENTENCE));
                                NowState = StudyData.StudyState.dialogues;
                            }
                        });
                        LayoutRebuilder.ForceRebuildLayoutImmediate(tf.GetComponent<RectTransform>());
                    }
                    LayoutRebuilder.ForceRebuildLayoutImmediate(sententImagePrefab.parent.GetComponent<RectTransform>());
                }
                // Hides the dialogue panel once filled so the screen opens on the reading tab.
                dialoguePanel.gameObject.SetActive(false);
                dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(false);
            }
            else
            {
                dialogueButton.gameObject.SetActive(false);
                dialoguePanel.gameObject.SetActive(false);
                dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(false);
            }
        }
        else
        {
            dialogueButton.gameObject.SetActive(false);
            dialoguePanel.gameObject.SetActive(false);
            dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(false);
        }
        
    }
    
    /// <summary>
    /// Builds dictionary word items from the task's words with their stored scores, using the same
    /// record flow as the other word lists.
    /// </summary>
    void InitADDict()
    {
        foreach (var item in NowData.Study.Words)
        {
            Transform tf = Instantiate(dictionaryWordImagePrefab,dictionaryWordImagePrefab.parent);
            tf.gameObject.SetActive(true);
            tf.GetComponent<PrepareItemCtrl>().InitWord(item.id, item.score);
            tf.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!isRecord)
                {
                    isRecord = true;
                    nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                    Chivox.SentText = item.id;
                    StartCoroutine(OnClickItem(RecordType.WORD));
                }
            });
        }

    }

    //读课本
    public void IniBook()
    {



        // Words and sentences come from the unit data and start with a score of 0.
        foreach (var item in bookWordData.words)
        {
            Transform tf = Instantiate(bookWordImagePrefab,bookWordImagePrefab.parent);
            tf.gameObject.SetActive(true);
            tf.GetComponent<PrepareItemCtrl>().InitWord(item,0);
            tf.GetComponent<Button>().onClick.AddListener (() =>
            {
                if (!isRecord)
                {
                    isRecord = true;
                    nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                    Chivox.SentText = item;
                    StartCoroutine(OnClickItem(RecordType.WORD));
                }
            });
        }

        int i = 0;
        foreach (var item in bookWordData.sentences)
        {
            i++;
            Transform tf = Instantiate(sententImagePrefab,sententImagePrefab.parent);
            tf.gameObject.SetActive(true);
            // Sentence text is looked up by sentence id; the id is kept as Chivox.SentenceID for
            // the recording.
            string sent = GetSentenceContent(item);
            tf.GetComponent<PrepareItemCtrl>().InitSentence(i,item,sent,"sentence", 0);
            tf.GetComponent<Button>().onClick.AddListener (() =>
            {
                if (!isRecord)
                {
                    isRecord = true;
                    nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                    Chivox.SentText = sent;
                    Chivox.SentenceID = item;
                    StartCoroutine(OnClickItem(RecordType.SENTENCE));
                }
            });
            LayoutRebuilder.ForceRebuildLayoutImmediate(tf.GetComponent<RectTransform>());
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(sententImagePrefab.parent.GetComponent<RectTransform>());

        // 如果绘本单元没有对话
        if (bookWordData.dialogueids == null)
        {
            dialogueButton.gameObject.SetActive(false);
            dialoguePanel.gameObject.SetActive(false);
            dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(false);
            return;
        }
        if (bookWordData.dialogueids.Count == 0)
        {
            dialogueButton.gameObject.SetActive(false);
            dialoguePanel.gameObject.SetActive(false);
            dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(false);
            return;
        }

        readingButton.GetComponent<Image>().sprite = readingButtonSelectSprite;
        readingButton.onClick.RemoveAllListeners();
        // Unlike the task path, switching tabs here also shows or hides ReadingScollRect and its
        // scrollbar.
        readingButton.onClick.AddListener(() =>
        {
            if (!isRecord)
            {
                soundPlayer.PlaySound(buttonClip);
                readingButton.GetComponent<Image>().sprite = readingButtonSelectSprite;
                dialogueButton.GetComponent<Image>().sprite = dialogueButtonSimpleSprite;
                dialoguePanel.gameObject.SetActive(false);
                dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(false);

                ReadingScollRect.gameObject.SetActive(true);
                ReadingScollRect.verticalScrollbar.gameObject.SetActive(true);
                isDialogue = false;
            }
        });
        
        dialogueButton.gameObject.SetActive(true);
        dialogueButton.GetComponent<Image>().sprite = dialogueButtonSimpleSprite;
        dialoguePanel.gameObject.SetActive(true);
        dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(true);
        dialogueButton.onClick.RemoveAllListeners();
        dialogueButton.onClick.AddListener(() =>
        {
            if (!isRecord)
            {
                isDialogue = true;
                soundPlayer.PlaySound(buttonClip);
                readingButton.GetComponent<Image>().sprite = readingButtonSimpleSprite;
                dialogueButton.GetComponent<Image>().sprite = dialogueButtonSelectSprite;
                dialoguePanel.gameObject.SetActive(true);
                dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(true);

                ReadingScollRect.gameObject.SetActive(false);
                ReadingScollRect.verticalScrollbar.gameObject.SetActive(false);
            }
        });
        DialogueObj[] dialogues = new DialogueObj[2];
        i = 0;
        // Dialogue line ids are built the same way as in InitADBook: an 8-character head plus a
        // two-digit counter that rises with each line.
        foreach (var item in bookWordData.dialogueids)
        {
            DialogueObj dialogue = GetDialogueContent(item);

            string head = item.Substring(0, 8);
            int ti = int.Parse (item.Substring(8));

            foreach (var a in dialogue.lines)
            {
                i++;
                string sentenceID = head + ti.ToString("00");

                Transform tf = Instantiate(dialogueImagePrefab, dialogueImagePrefab.parent);
                tf.gameObject.SetActive(true);
                string sent = a.line;
                tf.GetComponent<PrepareItemCtrl>().InitSentence(i, sentenceID, sent, "dialogue",0);
                ti++;
                tf.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (!isRecord)
                    {
                        isRecord = true;
                        nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                        Chivox.SentText = sent;
                        Chivox.SentenceID = sentenceID;
                        StartCoroutine(OnClickItem(RecordType.SENTENCE));
                    }
                });
                LayoutRebuilder.ForceRebuildLayoutImmediate(tf.GetComponent<RectTransform>());
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(sententImagePrefab.parent.GetComponent<RectTransform>());
        }
        // Hides the dialogue panel once filled so the screen opens on the reading tab.
        dialoguePanel.gameObject.SetActive(false);
        dialoguePanel.GetComponent<ScrollRect>().verticalScrollbar.gameObject.SetActive(false);
    }

    // 读词典
    public void InitDictionary()
    {
        // Dictionary words start with a score of 0 and are recorded as single words.
        dictionaryWordData = Data.dictionaryWordData.book;
        foreach (var item in dictionaryWordData.words)
        {
            Transform tf = Instantiate(dictionaryWordImagePrefab,dictionaryWordImagePrefab.parent);
            tf.gameObject.SetActive(true);
            tf.GetComponent<PrepareItemCtrl>().InitWord(item,0);
            tf.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!isRecord)
                {
                    isRecord = true;
                    nowPrepareItem = tf.GetComponent<PrepareItemCtrl>();
                    Chivox.SentText = item;
                    StartCoroutine(OnClickItem(RecordType.WORD));
                }
            });
        }
    }

    #endregion

    #region Record

    /// <summary>
    /// 当点击到单元格
    /// </summary>
    /// <param name="recordType"></param>
    /// <returns></returns>
    IEnumerator OnClickItem(RecordType recordType)
    {
        // The voice module is hidden while the item's sample audio plays, then recording starts
        // after the clip's length; an item with no clip starts recording at once.
        voiceModule.gameObject.SetActive(false);
        AudioClip audioClip = nowPrepareItem.GetAudioClip();
        if (audioClip != null)
        {
            soundPlayer.PlaySound(audioClip);
            yield return new WaitForSeconds(audioClip.length);
        }
        StartRecord(recordType);
    }

    /// <summary>
    /// 当点击到P句
    /// </summary>
    /// <param name="clips"></param>
    /// <returns></returns>
    IEnumerator OnPClick(List<AudioClip> clips)
    {
        // Plays the collected sentence clips one after another, waiting each clip's length, then
        // starts a paragraph recording; with no clips recording starts at once.
        voiceModule.gameObject.SetActive(false);
        if (clips.Count > 0)
        {
            foreach (var item in clips)
            {
                soundPlayer.PlaySound(item);
                yield return new WaitForSeconds(item.length);
            }
        }

        StartRecord(RecordType.PARAGRAPH);
    }

    public void StartRecord(RecordType recordType)
    {
        // Moving the voice module under the item's record area shows the recorder inside the
        // selected item.
        voiceModule.gameObject.SetActive(true);
        voiceModule.transform.SetParent(nowPrepareItem.GetRecordArea());
        // Overwrites any Chivox.SentText set by the click handler with the item's own content.
        Chivox.SentText = nowPrepareItem.GetContent();
        voiceModule.onRecordButtonClicked (recordType);

    }

    /// <summary>
    /// Clears isRecord so other items can be chosen, marks the current item learned, shows its
    /// grade from Chivox.WordGrade, and moves the voice module back to its holding area.
    /// </summary>
    public override void Callback()
    {
        base.Callback();

        isRecord = false;
        nowPrepareItem.isLearned = true;
        nowPrepareItem.SetScoreEmoji(Chivox.WordGrade);
        voiceModule.transform.SetParent(voiceModuleArea);
    }
    #endregion


    /// <summary>
    /// Ignored while recording. Book mode stamps the start time, then task data starts the task
    /// game; otherwise the game starts with isHaveDialogue set by whether the dialogue panel is
    /// open at the moment of the click.
    /// </summary>
    public void OnRunGameClick()
    {
        if (isRecord)
        {
            return;
        }
        soundPlayer.PlaySound(buttonClip);

        switch (Director.inType)
        {
            case Director.InType.Book:
                TKData_Sent.Get.BookData.Setdata("startTime", Tools.GetTimeStamp(true));
                if (NowData != null)
                {
                    Director.StartGameRun();
                }
                else if (dialoguePanel.activeSelf)
                {
                    Director.isHaveDialogue = true;
                    Director.StartRun();
                }
                else
                {
                    Director.isHaveDialogue = false;
                    Director.StartRun();
                }
                break;
            case Director.InType.Dictionary:
                // Dictionary mode stamps its own start time before starting the dictionary run.
                TKData_Sent.Get.DictData.Setdata("startTime", Tools.GetTimeStamp(true));
                Director.StartDicRun();
                break;
        }
    }

    public override void onContinueButtonClicked()
    {
        base.onContinueButtonClicked();
    }

    public override void onPauseButtonClicked()
    {
        base.onPauseButtonClicked();
    }
    
    /// <summary>
    /// Resets the inherited useTime counter when this component is disabled.
    /// </summary>
    protected override void OnDisable() {
        useTime=0;
    }
}
