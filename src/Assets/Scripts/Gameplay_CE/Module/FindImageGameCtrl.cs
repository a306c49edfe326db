/*
 * Runs a word-to-picture round for each word loaded by LoadQuestion. For each target word it shows
 * the word and deals twelve picture buttons drawn from the target and the other word ids in
 * elementDatas. It counts taps on buttons whose name matches the word. The third correct tap flips
 * the last picture and hands the word to the voice module for recording. The scoring Callback then
 * asks for a retry or records stars, gold and score, and NextGroup slides the pictures out before
 * NextElement deals the next word.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
///  看单词找图片游戏
/// </summary>
public class FindImageGameCtrl : GameModule
{
    public AudioClip hideImageClip;
    public AudioClip moveImageGroupClip;
    public Transform voiceModule;
    /// <summary>
    /// 星星预制体
    /// </summary>
    public StarGroupCtrl starGroupCtrl;
    /// <summary>
    /// 进度控制器
    /// </summary>
    public FindImageGame_ScheduleCtrl scheduleCtrl;
    /// <summary>
    /// 图片组控制器
    /// </summary>
    public FindImageGame_ImageGroupCtrl imageGroupCtrl;
    /// <summary>
    /// 当前Element列表
    /// </summary>
    private List<ElementData> elementDatas;
    /// <summary>
    /// 所有的元素
    /// </summary>
    private List<ElementData> allElementDatas;
    /// <summary>
    /// elementData角标
    /// </summary>
    private int elementIndex;
    /// <summary>
    /// 图片查找数量
    /// </summary>
    private int findCount;

    /// <summary>
    /// Last correctly tapped picture whose flip may still be running; the next tap calls
    /// HideWordImage() on it first, and the flip's completion callback clears it.
    /// </summary>
    private Transform clickTf;
    /// <summary>
    /// 是否允许点击
    /// </summary>
    private bool allowClick = true;

    public Text wordText;
    /// <summary>
    /// 其他物体
    /// </summary>
    public GameObject otherObjs;
    /// <summary>
    /// 单词
    /// </summary>
    public static string nowWord;
    /// <summary>
    /// 提示界面
    /// </summary>
    public GameObject tryAgainObj;

    /// <summary>
    /// 游戏启动
    /// </summary>
    public override void Start()
    {
        // Kept hidden until the picture group has finished entering in Init, and hidden again in
        // NextGroup before the group leaves.
        otherObjs.SetActive(false);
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

    /// <summary>
    /// 游戏开始
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
    }
    /// <summary>
    /// 题目数据加载
    /// </summary>
    public override void LoadQuestion()
    {
        base.LoadQuestion();
        // One progress slot per word, matching the count requested on the next line.
        gameTopBar.InitSchedule(5);
        allElementDatas = SetRunElementList(ElementType.Word, 5);
        // elementIndex is still 0 here, so the first word is dealt.
        NextElement(elementIndex);
    }
    /// <summary>
    /// 游戏初始化
    /// </summary>
    private void Init()
    {
        // afg counts recording attempts for this word; Callback only offers retries while it is
        // below 3, so it must restart at 0 for every word.
        afg = 0;
        tryAgainObj.SetActive(false);
        correctTfs.Clear();
        scheduleCtrl.Init();
        // Three correct taps finish a word, so the count restarts here.
        findCount = 0;
        List<string> words = new List<string>();
        List<string> ids = new List<string>();
        foreach (var item in elementDatas)
        {
            ids.Add(item.id);
        }
        word = element.id;
        wordText.text = word;
        nowWord = word;
        // Each of the twelve random values picks an id through item % 4, e.g. 9 maps to ids[1];
        // the target id sits last in ids because NextElement appends it after the other elements.
        var range = Tools.CreateRandom(12, 12);
        foreach (var item in range)
        {
            words.Add(ids[item % 4]);
        }
        imageGroupCtrl.Init(words, seWrong, seCorrect);
        // The word is spoken and the word panel shown only after the entry animation completes.
        imageGroupCtrl.GoIn(()=> {
            soundPlayer.PlayWordSound(word);
            otherObjs.SetActive(true);
        });             
    }
    protected override void NextElement(int num)
    {
        base.NextElement(num);
        starGroupCtrl.Init();
        starGroupCtrl.gameObject.SetActive(false);
        // The other words are requested with the current element passed in, then the target itself
        // is appended as the last id.
        elementDatas = SetRunElementList(ElementType.Word, 3, allElementDatas[num]);
        elementDatas.Add(allElementDatas[num]);
        element = allElementDatas[num];
        Init();
        // Advanced after Init, so afterwards it equals the number of words dealt, which NextGroup
        // compares with allElementDatas.Count.
        elementIndex++;
    }
    public override void Update()
    {
        base.Update();
        // A press in the shared voice module dismisses the retry prompt.
        if (CoreEngine.Get.voiceModule.isClick)
        {
            if (tryAgainObj.activeSelf)
                tryAgainObj.SetActive(false);
        }
    }

    /// <summary>
    /// 图片按键被点击
    /// </summary>
    public void OnImageButtonClicked()
    {
        // The first tap marks the game as started even when allowClick then makes it return.
        if (!isStartGame)
        {
            isStartGame = true;
        }
        if (!allowClick)
            return;
        var current = EventSystem.current.currentSelectedGameObject;
        if (clickTf != null)
        {
            clickTf.GetComponent<FindImageGame_ImageItemCtrl>().HideWordImage();
            clickTf = null;
        }
        // Buttons are matched by GameObject name against the current word.
        if (word == current.name)
        {
            clickTf = current.transform;
            // Disabling the button stops the same picture from being counted twice.
            current.GetComponent<Button>().interactable = false;
            ++findCount;
            // Progress is findCount over three, e.g. two finds give 0.67.
            scheduleCtrl.SetSchedule((float)findCount / 3);
            // On the third find, recording is prepared only after the flip coroutine completes.
            if (findCount == 3)
            {
                //翻转图片
                StartCoroutine(current.GetComponent<FindImageGame_ImageItemCtrl>().HideWordImage(true, () => {
                    clickTf = null;
                    ReadyRecord();
                }));
            }
            else
            {
                StartCoroutine(current.GetComponent<FindImageGame_ImageItemCtrl>().HideWordImage(true, () => {
                    clickTf = null;
                }));
            }

        }
        else
        {
            // A wrong pick runs the flip with false and changes no counters.
            StartCoroutine(current.GetComponent<FindImageGame_ImageItemCtrl>().HideWordImage(false));
        }
    }
    /// <summary>
    /// 游戏回调
    /// </summary>
    public override void Callback()
    {
        base.Callback();
        afg++;
        // afg is 1, 2, 3 on successive attempts, so a grade under 20 shows the prompt and returns
        // only on the first two; the third attempt is scored whatever its grade.
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            tryAgainObj.SetActive(true);
            AudioController.Instance?.PlaySound(Resources.Load<AudioClip>("Audio/please try again"));

            return;
        }
        // Sends the voice module behind its siblings again, undoing the SetAsLastSibling in
        // ReadyRecord.
        voiceModule.SetAsFirstSibling();
        starGroupCtrl.gameObject.SetActive(true);
        //星星数量控制
        Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
        Data.runTaskData.runScore += Chivox.WordGrade;
        //金币控制
        UpdateGold(true);
        // Chivox.SentText was set to the current word in ReadyRecord.
        Data.runData.wordList.Add(Chivox.SentText);
        if (element != null)
            element.score = Chivox.WordGrade;
        //添加分数到列表
        if (elementIndex < scoreList.Count)
        {
            // Overwrites the slot at elementIndex when the list already reaches it, otherwise the
            // grade is appended.
            scoreList[elementIndex] = Chivox.WordGrade;
        }
        else
        {
            scoreList.Add(Chivox.WordGrade);
        }
        StartCoroutine(NextGroup());
    }

    /// <summary>
    /// 准备做录入
    /// </summary>
    private void ReadyRecord()
    {
        Chivox.SentText = word;
        // The last sibling draws on top in the UI, so the voice module covers the pictures while
        // the word is assessed.
        voiceModule.SetAsLastSibling();
        scheduleCtrl.gameObject.SetActive(false);
    }

    /// <summary>
    /// 切换图片组
    /// </summary>
    private IEnumerator NextGroup()
    {
        yield return new WaitForSeconds(1);
        // elementIndex equals the number of words dealt, so reaching the list size means the last
        // word has just been scored.
        if (elementIndex >= allElementDatas.Count)
        {
            StartCoroutine(NextGame(2));
        }
        else
        {
            otherObjs.SetActive(false);
            // The next word is dealt only once the current group has finished leaving.
            imageGroupCtrl.GoOut(()=> {
                NextElement(elementIndex);
            });
        }
    }
    #region GameLogic
    public List<Transform> correctTfs = new List<Transform>();
    #endregion
}
