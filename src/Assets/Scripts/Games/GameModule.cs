/*
 * Base MonoBehaviour for the game scenes. Start builds the top bar, assigns itself to
 * Director.game, resets the timers and picks the next button's icon. After that, Update adds frame
 * time to the run total and to the book or dictionary practice time, but only while aff is false.
 * The pause, continue, score-panel close and quit handlers toggle aff and save or restore
 * Time.timeScale through prevTimeScale, so a pause has to come before the matching resume.
 * Subclasses override the question, start and answer hooks and use the shared helpers that pick
 * elements by score and look up sentence text. Ending a run moves Director to the next element,
 * loads a result scene, or reports class progress through TKData_Sent and WebData.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TalnoRex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#endregion

public class GameModule : MonoBehaviour
{
    #region Component

    public Transform bannerCorrect;
    public Transform bannerWrong;
    public GameObject nextButton;
    public GameObject clearBlocker;

    public AudioClip seCorrect;
    public AudioClip seWrong;
    public AudioClip gameExplain;
    public AudioClip winClip;
    public AudioClip buttonClip;

    #endregion

    #region private fileds

    /// <summary>
    /// Set by onCorrectAnswer and onWrongAnswer before the banner tween starts, so a FlagDone
    /// override that runs when the tween completes can read which answer it followed.
    /// </summary>
    protected bool answerIsCorrect;
    protected ElementData element;
    protected string word;
    protected ParagraphData.ParagraphObj paragraph;
    protected DialogueObj dialogue;
    protected GameTopBarCtrl gameTopBar;
    protected ExplainTopBarCtrl explainTopBar;

    protected GameObject confirmDialog;
    protected AudioController soundPlayer;
    /// <summary>
    /// True while paused, after EndGame and after the next button is pressed; while it is true
    /// Update stops counting time, and IsPaused exposes it.
    /// </summary>
    protected bool aff;
    /// <summary>
    /// Only read in this class: when true, FlagEnterExit skips the banner animation entirely.
    /// </summary>
    protected bool inAnimation;
    private GameScorePanelCtrl gameScorePanelCtrl;

    /// <summary>
    /// Static, so it is shared by every GameModule; Start resets it to 0 and Update then copies
    /// Data.runData.totalTime into it on each counted frame.
    /// </summary>
    protected static float useTime;
    public PurdahCtrl purdahCtrl;
    protected bool isStartGame;

    protected int afg; // adjust for rules

    /// <summary>
    /// Scratch list that SetRunElementList fills, shuffles and sorts before copying a prefix out.
    /// </summary>
    protected List<ElementData> elementDataList = new List<ElementData>();

    /// <summary>
    /// Cleared in Start; NextElement passes it to the top bar's SetSchedule, which colours each
    /// finished step by the score at the same index.
    /// </summary>
    public List<float> scoreList = new List<float>();
    /// <summary>
    /// The time scale in force before a pause; continue, score-panel close and quit write it back
    /// to Time.timeScale.
    /// </summary>
    internal float prevTimeScale = 1f;

    private int count = 5;
    public bool IsPaused { get { return aff; } }

    #endregion

    #region private methodS

    public virtual void Start()
    {
        // Time.timeScale is global and survives scene loads, so a scene entered after a pause
        // would otherwise start frozen.
        Time.timeScale = 1f;
        // CreateGameBar must run before UpdateProgressBar, which dereferences gameTopBar without a
        // null check.
        CreateGameBar();
        UpdateGold(false);
        UpdateProgressBar();
        // In class mode the bar is hidden, and Update does not count time in class mode either.
        if (Director.inType == Director.InType.Class)
            gameTopBar.gameObject.SetActive(false);
        scoreList.Clear();

        // The AudioController is found lazily on the object named Constants.objGameController;
        // later handlers repeat this lookup or assume it is already set.
        if (soundPlayer == null)
            soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();

        buttonClip = Resources.Load<AudioClip>(Constants.pathAudioRes + "buttonClicked");

        Director.game = this;
        useTime = 0;
        afg = 0;

       

        if (nextButton != null)
        {
            // An empty Director.runGames means no game follows, which is the same case in which
            // onNextButtonClicked leaves for a result scene, so the button shows the finish icon.
            if (Director.runGames.Count == 0)
            {
                nextButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("FinishIcon");
            }
            else
            {
                nextButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("NextIcon");
            }
        }
    }

    public IEnumerator PlayGameExplain(bool play, Action action = null)
    {
        // isStartGame stays false while the explanation clip plays and for one extra second. For a
        // 4.5 s clip the wait is 5.5 s of scaled time, so a pause at timeScale 0 stretches it.
        // When play is false or there is no clip, the flag flips back at once.
        isStartGame = false;
        if (play)
            if (gameExplain != null)
            {
                if (soundPlayer == null)
                    soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();

                soundPlayer.PlaySound(gameExplain);
                yield return new WaitForSeconds(gameExplain.length + 1f);
            }

        isStartGame = true;
        if (action != null)
            action();
    }

    public virtual void StartGame()
    {
        // Clearing aff lets Update resume timing. clearBlocker must be assigned here, because this
        // line dereferences it without the null check that AddGold uses.
        aff = false;
        clearBlocker.SetActive(false);
    }

    public virtual void LoadQuestion()
    {
        // Returns early when Director.element is null; the per-type cases do nothing here, so
        // overriding games supply the actual loading.
        element = Director.element;
        if (element == null) return;
        switch (element.type)
        {
            case ElementType.Word:
                break;
            case ElementType.Sentence:
                break;
            case ElementType.Dialogue:
                break;
            case ElementType.Paragraph:
                break;
            case ElementType.Problem:
                break;
        }
    }

    public virtual void LoadQuestion_Explain() { }

    #region  处理解码内容
    /// <summary>
    /// 获取文字列表
    /// </summary>
    /// <param name="contentList"></param>
    /// <returns></returns>
    public virtual List<string> GetWordList_Explain(List<string> contentList)
    {
        // Keeps entries that name neither an .mp3 nor a .png, trimmed. For ["cat", "cat.png",
        // "cat.mp3", " dog "] it returns ["cat", "dog"].
        var list = new List<string>();
        foreach (var item in contentList)
        {
            if (!item.Contains(".mp3") && !item.Contains(".png"))
            {
                list.Add(item.Trim());
            }
        }

        return list;
    }

    /// <summary>
    /// 获取图片列表
    /// </summary>
    /// <param name="contentList"></param>
    /// <returns></returns>
    public virtual List<string> GetWordImageList_Explain(List<string> contentList)
    {
        // Returns the trimmed names of .png entries with every ".png" removed; for ["cat",
        // "cat.png"] that is ["cat"].
        var list = new List<string>();
        foreach (var item in contentList)
        {
            if (item.Contains(".png"))
                list.Add(item.Replace(".png", "").Trim());
        }

        return list;
    }

    /// <summary>
    /// 获取音频列表
    /// </summary>
    /// <param name="contentList"></param>
    /// <returns></returns>
    public virtual List<string> GetWordAudioList_Explain(List<string> contentList)
    {
        // Same pattern for audio: "cat.mp3" becomes "cat", and entries without ".mp3" are skipped.
        var list = new List<string>();
        foreach (var item in contentList)
        {
            if (item.Contains(".mp3"))
                list.Add(item.Replace(".mp3", "").Trim());
        }

        return list;
    }
    #endregion

    public virtual void onPauseButtonClicked()
    {
        // When CoreEngine.Get exists, a pause is ignored while voiceModule.isClick is true
        // (recording in progress). Without CoreEngine the pause happens with no click sound.
        if(CoreEngine.Get != null)
        {
            if (!CoreEngine.Get.voiceModule.isClick)  //判断录音是否进行中
            {
                Debug.Log("游戏暂停！");
                if (soundPlayer == null)
                    soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();
                soundPlayer.PlaySound(buttonClip);
                aff = true;
                // The current scale is stored before it is set to 0, so continue can restore
                // whatever speed was running. EndGame then shows the score panel as the pause
                // screen.
                prevTimeScale = Time.timeScale;
                Time.timeScale = 0;
                EndGame();
            }
        }
        else
        {
            aff = true;
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0;
            EndGame();
        }

    }
    public virtual void onExplainPauseButtonClicked()
    {
        // Class-mode pause. It needs CoreEngine.Get and soundPlayer already set (CreateExplainBar
        // sets the latter), and it opens the explain bar's pause menu instead of the score panel.
        if (!CoreEngine.Get.voiceModule.isClick)  //判断录音是否进行中
        {
            soundPlayer.PlaySound(buttonClip);
            aff = true;
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0;
            explainTopBar.ShowPauseMenu(true);
        }
    }

    public virtual void onContinueButtonClicked()
    {
        soundPlayer.PlaySound(buttonClip);
        aff = false;
        Time.timeScale = prevTimeScale;

        // ExplainManage.inExplain decides which bar's pause menu to close, matching the bar that
        // was opened.
        if (!ExplainManage.inExplain)
        {
            gameTopBar.ShowPauseMenu(false);
        }
        else
        {
            explainTopBar.ShowPauseMenu(false);
        }
    }

    public virtual void onOkButtonClicked() { }

    /// <summary>
    /// Latch against repeated taps on the next button; it is set on the first tap and cleared
    /// inside the curtain's Close callback.
    /// </summary>
    bool IsClick;
    public virtual void onNextButtonClicked()
    {
        if (IsClick) return;
        IsClick = true;
        soundPlayer.PlaySound(buttonClip);
        aff = true;
        // Only Book and Dictionary modes navigate from here.
        if (Director.inType == Director.InType.Book || Director.inType == Director.InType.Dictionary)
        {
            if (Director.runGames.Count != 0)
            {
                // With games still queued, Director advances to the next element once the curtain
                // has closed.
                purdahCtrl?.Close(() =>
                {
                    IsClick = false;
                    Director.NextElement();
                });
            }
            else
            {
                purdahCtrl?.Close(() =>
                {
                    IsClick = false;
                    //游戏结束时保存全部数据
                    Data.runTaskData.endTime = DateTime.Now.ToFileTimeUtc();
                    if (TKData.IsPhonics )
                    {
                        if (Data.runData.NowTask.Study.HasP)
                        {
                            SceneManager.LoadScene("PhonicsPGame");
                            return;
                        }
                    }

                    SceneManager.LoadScene("GameResult");
                });
            }
        }
    }

    public virtual void onCorrectAnswer()
    {
        answerIsCorrect = true;
        soundPlayer.PlaySound(seCorrect);
        // Slides the correct banner in and out; the same slide is used for the wrong banner below.
        FlagEnterExit(bannerCorrect);
    }

    public virtual void onWrongAnswer()
    {
        answerIsCorrect = false;
        soundPlayer.PlaySound(seWrong);
        FlagEnterExit(bannerWrong);
    }

    public virtual void FlagDone()
    {

    }

    public virtual void EndGame()
    {
        // Shows the score panel and refreshes the gold text without sound; aff stays true until a
        // continue or close handler clears it.
        CreateScorePanel();
        UpdateGold(false);
        aff = true;
    }

    public void UpWebData(Action action = null)
    {
        // The Book and Dictionary branches differ only in the isEnd value sent: "1" when
        // Data.student.Book(Data.BookID) is non-null, "0" otherwise. Class mode sends nothing
        // here.
        if (Data.student.Book(Data.BookID) != null)
        {
            Debug.Log("-----------TestUpdateTime1-----------------");
            switch (Director.inType)
            {
                case Director.InType.Book:
                    TKData_Sent.Get.BookData.Setdata("isEnd", "1");
                    TKData_Sent.Get.BookData.Setdata("starCount", Data.student.starCount.ToString());

                    StartCoroutine(TKData_Sent.Get.BookData.DataSent());
                    StartCoroutine(WebData.UpPracticeTime<UpdateData.UpBookPracticeTime>(Data.bookPracticeTime,
                        Director.InType.Book));
                    break;
                case Director.InType.Dictionary:
                    TKData_Sent.Get.DictData.Setdata("starCount", Data.student.starCount.ToString());
                    TKData_Sent.Get.DictData.Setdata("isEnd", "1");
                    StartCoroutine(TKData_Sent.Get.DictData.DataSent());
                    StartCoroutine(WebData.UpPracticeTime<UpdateData.UpDicPracticeTime>(Data.dicPracticeTime,
                        Director.InType.Dictionary));
                    break;
            }
        }
        else
        {
            Debug.Log("-----------TestUpdateTime2-----------------");
            switch (Director.inType)
            {
                case Director.InType.Book:
                    TKData_Sent.Get.BookData.Setdata("isEnd", "0");
                    TKData_Sent.Get.BookData.Setdata("starCount", Data.student.starCount.ToString());
                    StartCoroutine(TKData_Sent.Get.BookData.DataSent());
                    StartCoroutine(WebData.UpPracticeTime<UpdateData.UpBookPracticeTime>(Data.bookPracticeTime,
                        Director.InType.Book));
                    break;
                case Director.InType.Dictionary:
                    TKData_Sent.Get.DictData.Setdata("starCount", Data.student.starCount.ToString());
                    TKData_Sent.Get.DictData.Setdata("isEnd", "0");
                    StartCoroutine(TKData_Sent.Get.DictData.DataSent());
                    StartCoroutine(WebData.UpPracticeTime<UpdateData.UpDicPracticeTime>(Data.dicPracticeTime,
                        Director.InType.Dictionary));
                    break;
                case Director.InType.Class:
                    break;
            }
        }

        // These coroutines run side by side; action waits only for UpdateIpaScores to succeed, not
        // for DataSent or the practice-time uploads.
        StartCoroutine(WebData.SaveIpaScores());
        UpdateScore(() =>
        {
            action?.Invoke();
        });
    }

    private void UpdateScore(Action action = null)
    {
        // On a false result it calls itself with the same action, so the upload is repeated until
        // it succeeds. This code sets no retry limit and no delay between attempts.
        StartCoroutine(WebData.UpdateIpaScores(b =>
        {
            if (b)
            {
                action?.Invoke();
            }
            else
            {
                UpdateScore(action);
            }
        }));
    }

    #region 游戏通用组件创建

    public void CreateScorePanel()
    {
        string pPath = Constants.pathPrefabRes + "ScorePanel";

        // The panel is instantiated under "Canvas" only once and then reactivated; Init and all
        // the setters run on every call.
        if (gameScorePanelCtrl == null)
        {
            gameScorePanelCtrl = Instantiate(Resources.Load<GameScorePanelCtrl>(pPath),
                GameObject.Find("Canvas").transform);
            gameScorePanelCtrl.gameObject.SetActive(true);
        }
        else
        {
            gameScorePanelCtrl.gameObject.SetActive(true);
        }

        gameScorePanelCtrl.Init();
        gameScorePanelCtrl.SetScore(Data.runTaskData.runScore);
        gameScorePanelCtrl.SetCountText(Data.runData.wordList.Count, Data.runData.sentenceDict.Count);
        // The three arguments are total time divided by 3600, total time divided by 60, and total
        // time modulo 60. For 3725 s they are about 1.03, 62.08 and 5, so the second argument
        // counts all minutes rather than the minutes within the hour.
        gameScorePanelCtrl.SetTimeText(Data.runData.totalTime / 3600, Data.runData.totalTime / 60,
            Data.runData.totalTime % 60);
        gameScorePanelCtrl.SetIpas(Data.GetIpaListByScore());
    }

    public void OnCloseScorePanle()
    {
        // Undoes the pause: clears aff and restores the saved time scale.
        soundPlayer.PlaySound(buttonClip);
        aff = false;
        Time.timeScale = prevTimeScale;
    }


    public void onQuitButtonClicked()
    {
        // Quit goes straight to ConfirmSwitch without showing the confirm dialog.
        onConfirmYesClicked();
    }

    public void onPlayExplainButtonClicked()
    {
        soundPlayer.PlaySound(gameExplain);
    }

    private void onConfirmYesClicked()
    {
        ConfirmSwitch();
    }

    private void onConfirmNoClicked()
    {
        confirmDialog.SetActive(false);
    }


    private void ConfirmSwitch()
    {
        // The time scale is restored before Director.QuitGame so that the next scene does not
        // inherit timeScale 0.
        Data.task = null;
        aff = false;
        Time.timeScale = prevTimeScale;
        Director.QuitGame();
    }
    #endregion

    public virtual void Update()
    {
        if (Director.inType != Director.InType.Class)
        {
            // Unpaused frames add deltaTime to the run total and mirror it into useTime. Paused
            // frames run at timeScale 0 and have a deltaTime of 0 anyway.
            if (aff == false)
            {
                var data = Data.runData;

                useTime = data.totalTime += Time.deltaTime;
                Timer();
                UpdateTime();
            }
        }
        
    }

    protected void Timer()
    {
        // Adds frame time to the practice record of the current mode. The null checks skip modes
        // whose record was never created, and other modes add nothing.
        switch (Director.inType)
        {
            case Director.InType.Book:
                if (Data.bookPracticeTime != null)
                    Data.bookPracticeTime.book.usetime += Time.deltaTime;
                break;
            case Director.InType.Dictionary:
                if (Data.dicPracticeTime != null)
                    Data.dicPracticeTime.dictionary.usetime += Time.deltaTime;
                break;
        }
    }


    protected float GetPracticeTime()
    {
        var practiceTime = 0f;

        // Returns 0 outside Book and Dictionary. In those two modes the matching practice-time
        // object must exist, because it is read without a check.
        switch (Director.inType)
        {
            case Director.InType.Book:
                practiceTime = Data.bookPracticeTime.book.usetime;
                break;
            case Director.InType.Dictionary:
                practiceTime = Data.dicPracticeTime.dictionary.usetime;
                break;
        }

        return practiceTime;
    }

    protected void UpdateTime()
    {
        // The bar is rebuilt if it has been destroyed, so the timer text always has a target.
        if (gameTopBar == null)
        {
            CreateGameBar();
        }

       
        {
            if (gameTopBar.timerText)
            {
                var minute = Mathf.Floor(Data.runData.totalTime / 60);
                // Rounding can turn a remainder such as 59.7 into "60". Ceil then moves the minute
                // up, so 59.7 s shows "01:00" instead of "00:60". 125.4 s shows "02:05", and 3725
                // s shows "62:05" because hours are folded into minutes.
                var second = (Data.runData.totalTime % 60).ToString("00");

                if (second == "60")
                {
                    minute = Mathf.Ceil(Data.runData.totalTime / 60);
                    second = "00";
                }

                var minuteString = minute.ToString("00");

                //游戏需求只保留分秒
                gameTopBar.timerText.text = minuteString + ":" + second;
            }
        }
    }

    protected void UpdateProgressBar()
    {
        // Only hides the slider; gameTopBar must already exist.
        gameTopBar.progressSlider.gameObject.SetActive(false);
    }

    protected void UpdateGold(bool isplay = true)
    {
        // Shows Data.student._starCount; isplay decides whether the bar plays its sound.
        if (gameTopBar != null)
            gameTopBar.UpdateGold(Data.student._starCount.ToString(), isplay);
    }

    protected void FlagEnterExit(Transform pTransform)
    {
        if (!inAnimation)
        {
            // Moves the banner to world x 0 in 0.5 s, holds it for 1 s, moves it to x -600 in 0.5
            // s and waits 0.5 s. FlagDone runs after these 2.5 s.
            var s = DOTween.Sequence();
            s.Append(pTransform.DOMoveX(0, 0.5f));
            s.AppendInterval(1f);
            s.Append(pTransform.DOMoveX(-600, 0.5f));
            s.AppendInterval(0.5f);
            s.Play().OnComplete(FlagDone);
        }
    }

    protected void CreateGameBar()
    {
        if (gameTopBar == null)
        {
            // Parented under "Canvas/BG" with worldPositionStays false so the prefab's layout is
            // kept. Being last sibling draws it above that node's other children.
            var pCanvas = GameObject.Find("Canvas/BG");
            var pPath = Constants.pathPrefabRes + "GameTopBar";
            gameTopBar = Instantiate(Resources.Load<GameTopBarCtrl>(pPath));
            gameTopBar.gameObject.transform.SetParent(pCanvas.transform, false);
            gameTopBar.gameObject.transform.SetAsLastSibling();
            gameTopBar.Init();
            gameTopBar.transform.SetAsLastSibling();
        }
    }

    public void CreateExplainBar()
    {
        if (gameTopBar != null)
        {
            // The game bar is hidden so that only the explain bar is visible in class mode.
            gameTopBar.gameObject.SetActive(false);
        }

        if (explainTopBar == null)
        {
            var pCanvas = GameObject.Find("Canvas");
            var pPath = Constants.pathPrefabRes + "ExplainTopBar";
            explainTopBar = Instantiate(Resources.Load<ExplainTopBarCtrl>(pPath));
            explainTopBar.gameObject.transform.SetParent(pCanvas.transform, false);
            explainTopBar.gameObject.transform.SetAsLastSibling();
            explainTopBar.Init();
            explainTopBar.transform.SetAsLastSibling();

            //配置点击按钮声音
            buttonClip = Resources.Load<AudioClip>(Constants.pathAudioRes + "buttonClicked");
            if (soundPlayer == null)
                soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();

            explainTopBar.goldText.text = Data.interactiveClass.starCount.ToString();
            // The icon is hidden when the active scene's name is listed in Director.WordGames or
            // Director.SentenceGames.
            if(Director.WordGames.Contains(SceneManager.GetActiveScene().name) || Director.SentenceGames.Contains(SceneManager.GetActiveScene().name))
            {
                explainTopBar.iconObj.SetActive(false);
            }
        }
    }

    protected virtual void NextElement(int num)
    {
        // num is the count of finished steps; the top bar grades those steps by scoreList and
        // marks step num as the current one.
        gameTopBar.SetSchedule(num, scoreList);
    }

    private ExplainBoard CreateExplainBoard()
    {
        // Creates a new inactive board under "Canvas" on every call and returns it.
        var pCanvas = GameObject.Find("Canvas");
        var pPath = Constants.pathPrefabRes + "ExplainBoard";
        var pObject = Instantiate(Resources.Load<ExplainBoard>(pPath));
        pObject.gameObject.transform.SetParent(pCanvas.transform, false);
        pObject.gameObject.transform.SetAsLastSibling();
        pObject.gameObject.SetActive(false);

        return pObject;
    }

    private void ConfirmDialog(string pMessage, UnityAction onConfirmYesClicked, UnityAction onConfirmNoClicked,
        bool cancelEnabled = true)
    {
        // The dialog is built under "Canvas" only once. Each call sets the message, shows or hides
        // the No button by cancelEnabled, and adds the given listeners to both buttons.
        if (confirmDialog == null)
        {
            var pCanvas = GameObject.Find("Canvas");
            var pPath = Constants.pathPrefabRes + "ConfirmGroup";
            confirmDialog = Instantiate(Resources.Load<GameObject>(pPath));
            confirmDialog.gameObject.transform.SetParent(pCanvas.transform, false);
            confirmDialog.gameObject.transform.SetAsLastSibling();
        }

        confirmDialog.gameObject.SetActive(true);
        confirmDialog.transform.Find("ConfirmDialog/DetailsText").GetComponent<Text>().text = pMessage;

        var noButton = confirmDialog.transform.Find("ConfirmDialog/NoButton").gameObject;
        noButton.SetActive(cancelEnabled);
        noButton.GetComponent<Button>().onClick.AddListener(onConfirmNoClicked);
        confirmDialog.transform.Find("ConfirmDialog/YesButton").GetComponent<Button>().onClick
            .AddListener(onConfirmYesClicked);
    }

    public virtual void onResultsGot() { }

    #endregion

    public virtual void Callback() { }

    #region 题干元素数据
    /// <summary>
    /// 根据要求，获取文字数据
    /// </summary>
    /// <param name="elementType"></param>
    /// <param name="count"></param>
    /// <param name="limitElement"></param>
    /// <returns></returns>
    public List<ElementData> SetRunElementList(ElementType elementType, int count, ElementData limitElement = null)
    {
        // Word and Sentence use the run task's whole list, or a copy without items whose id equals
        // limitElement.id. Dialogue ignores limitElement, and Paragraph and Problem leave the list
        // empty.
        elementDataList.Clear();
        List<ElementData> preRunElementList = new List<ElementData>();

        switch (elementType)
        {
            case ElementType.Word:
                if (limitElement == null)
                    elementDataList = Data.runTaskData.wordElementList;
                else
                {
                    foreach (var item in Data.runTaskData.wordElementList)
                    {
                        if (item.id != limitElement.id)
                        {
                            elementDataList.Add(item);
                        }
                    }
                }
                break;
            case ElementType.Sentence:
                if (limitElement == null)
                    elementDataList = Data.runTaskData.sentenceElementList;
                else
                {
                    foreach (var item in Data.runTaskData.sentenceElementList)
                    {
                        if (item.id != limitElement.id)
                        {
                            elementDataList.Add(item);
                        }
                    }
                }
                break;
            case ElementType.Dialogue:
                elementDataList = Data.runTaskData.dialogueElementList;
                break;
            case ElementType.Paragraph:
                break;
            case ElementType.Problem:
                break;
        }
        Debug.Log(elementDataList.Count);

        // Shuffling before the ascending sort by score leaves elements with equal scores in random
        // order, so the lowest-scored items come first without a fixed order among ties.
        elementDataList = Tools.GetRandomList(elementDataList);

        //排序
        elementDataList.Sort((e1, e2) =>
        {
            return e1.score.CompareTo(e2.score);
        });
       
        // Takes the first count items. With scores [0.9, 0.2, 0.5, 0.2] and count 2, it returns
        // the two 0.2 elements; a count larger than the list returns everything.
        if (count <= elementDataList.Count)
        {
            preRunElementList.AddRange(elementDataList.GetRange(0,count));
        }
        else
        {
            preRunElementList.AddRange(elementDataList);
        }

        Debug.Log(preRunElementList.Count);
        
        return preRunElementList;
    }
    #endregion

    /// <summary>
    /// 获取页面所有单词
    /// </summary>
    /// <returns></returns>
    public List<string> GetAllWords()
    {
        List<string> wordList = new List<string>();
        // Ids come back in the order of the run task's word list.
        foreach (var item in Data.runTaskData.wordElementList)
        {
            wordList.Add(item.id);
        }

        return wordList;
    }

    /// <summary>
    /// 获取当前句子内容
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetSentenceContent(string id)
    {
        string content = "";
        // A book ID containing "TKP" reads the text from phonicsData.GetDataInPC(id).data; any
        // other book reads it from masterSentences.
        if (Data.BookID.Contains("TKP"))
        {
            Debug.Log("id: " + id);
            content = Data.phonicsData.GetDataInPC(id).data;
        }
        else
            content = Data.masterSentences.Sentence(id).sentence;
        return content;
    }

    /// <summary>
    /// 获取当前对话内容
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public DialogueObj GetDialogueContent(string id)
    {
        return Data.masterDialogues.Dialogue(id);
    }

    /// <summary>
    /// 根据ID获取句子对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SentenceData.SentenceObj GetSentenceData(string id)
    {
        return Data.masterSentences.Sentence(id);
    }

    /// <summary>
    /// 获取所有句子对象
    /// </summary>
    /// <returns></returns>
    public List<SentenceData.SentenceObj> GetSentenceDataList()
    {
        List<SentenceData.SentenceObj> preSenenceList = new List<SentenceData.SentenceObj>();
        // Always looks each id up in masterSentences, even for "TKP" books, unlike the overload
        // below.
        foreach (var item in Data.runTaskData.sentenceElementList)
        {
            preSenenceList.Add(Data.masterSentences.Sentence(item.id));
        }
        return preSenenceList;
    }

    public List<SentenceData.SentenceObj> GetSentenceDataList(List<ElementData> elements)
    {
        
        List<SentenceData.SentenceObj> preSenenceList = new List<SentenceData.SentenceObj>();

        // In "TKP" books each phonics entry is wrapped in a new SentenceObj with only id and
        // sentence set.
        if (Data.BookID.Contains("TKP"))
        {
            foreach (var item in elements)
            {
                var obj = Data.phonicsData.GetDataInPC(item.id);
                preSenenceList.Add(new SentenceData.SentenceObj() { id = obj.id, sentence = obj.data });
            }
        }
        else
        {
            foreach (var item in elements)
            {
                preSenenceList.Add(Data.masterSentences.Sentence(item.id));
            }
        }
        return preSenenceList;
    }

    protected virtual void OnDisable() { }
    protected virtual IEnumerator NextGame(float t = 2f)
    {
        // Waits t seconds of scaled time, then plays the win clip and shows the next button
        // together with its parent.
        yield return new WaitForSeconds(t);
        soundPlayer.PlaySound(winClip);
        nextButton.transform.parent.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// 退出课堂
    /// </summary>
    public void ExplainQuit()
    {
        // Completing a class resets the schedule to "1" and 0 and sends isEnd "1". GameResult is
        // loaded only in the UpdateInteractiveClasses callback, after inExplain is cleared and the
        // time scale is reset to 1.
        Data.interactiveClass.isEnd = true;
        Data.interactiveClass.schedule = "1";
        Data.interactiveClass.schedulePer = 0;
        TKData_Sent.Get.ClassData.Setdata("schedule", Data.interactiveClass.schedule);
        TKData_Sent.Get.ClassData.Setdata("schedulePer", Data.interactiveClass.schedulePer.ToString());
        TKData_Sent.Get.ClassData.Setdata("isEnd", "1");
        TKData_Sent.Get.ClassData.Setdata("starCount", Data.interactiveClass.starCount.ToString());
        StartCoroutine(TKData_Sent.Get.ClassData.DataSent());
        StartCoroutine(WebData.UpdateInteractiveClasses("true", Data.interactiveClass.schedule, Data.interactiveClass.schedulePer.ToString(), () =>
        {
            ExplainManage.inExplain = false;
            Time.timeScale = 1;
            //游戏结束时保存全部数据
            Data.runTaskData.endTime = DateTime.Now.ToFileTimeUtc();
            SceneManager.LoadScene("GameResult");
        }));
    }

    //课堂模式下退出 QuitButton
    public void onExplainQuitButton()
    {
        // For any page other than "TL" or null, progress is saved before quitting. schedulePer is
        // the item's index divided by the list count, so index 3 of 12 gives 0.25. isEnd is sent
        // as "0".
        if(ExplainManage.explainItem.page != "TL" && ExplainManage.explainItem.page != null)
        {
            Data.interactiveClass.isEnd = true;
            Data.interactiveClass.schedule = ExplainManage.explainItem.page;
            var per = (float)ExplainManage.explainDataObj.explainobjlist.IndexOf(ExplainManage.explainItem)/(float)ExplainManage.explainDataObj.explainobjlist.Count;
            Data.interactiveClass.schedulePer = per;
            TKData_Sent.Get.ClassData.Setdata("schedule", Data.interactiveClass.schedule);
            TKData_Sent.Get.ClassData.Setdata("schedulePer", Data.interactiveClass.schedulePer.ToString());
            TKData_Sent.Get.ClassData.Setdata("isEnd", "0");
            TKData_Sent.Get.ClassData.Setdata("starCount", Data.interactiveClass.starCount.ToString());
            StartCoroutine(TKData_Sent.Get.ClassData.DataSent());
            StartCoroutine(WebData.UpdateInteractiveClasses("false", ExplainManage.explainItem.page, per.ToString(), () =>
            {
                ExplainManage.Quit();
            }));
           
        }
        else
        {
            ExplainManage.Quit();
        }
    }


    #region 课堂通用功能
    public IEnumerator AddGold(int Gold,string nextPage)
    {
        // The blocker stops input during the 3 s of scaled time in which SetGold is shown.
        // starCount is increased only after that wait, and then the class moves to nextPage.
        if(clearBlocker)    clearBlocker.SetActive(true);
        explainTopBar.SetGold(Gold);
        yield return new WaitForSeconds(3);
        Data.interactiveClass.starCount += Gold;
        if (clearBlocker) clearBlocker.SetActive(false);
        ExplainManage.NextExplain(nextPage,false);
    }

    public IEnumerator AddGold(int Gold, Action action = null)
    {
        // Same flow as the overload above, but it ends by invoking action instead of moving to a
        // page.
        if (clearBlocker) clearBlocker.SetActive(true);
        explainTopBar.SetGold(Gold);
        yield return new WaitForSeconds(3);
        Data.interactiveClass.starCount += Gold;
        if (clearBlocker) clearBlocker.SetActive(false);
        action?.Invoke();
    }
    #endregion
}
