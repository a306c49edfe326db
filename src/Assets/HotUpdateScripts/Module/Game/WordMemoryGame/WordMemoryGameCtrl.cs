/*
 * Runs a memory pairing game. Each word appears once as a picture card and once as a text card,
 * and the player flips cards to find pairs. The card controls set the static FirstImage and
 * SecondImage properties. Their setters compare the two words and raise static flags, which Update
 * reads on the next frame to play a sound or open recording. Callback scores the spoken word,
 * clears the selection and ends the game after five recorded words.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WordMemoryGameCtrl : GameModule
{

    #region 成员变量

    /// <summary>
    /// 词图组组件
    /// </summary>
    public WordMemoryItemGroupCtrl itemGroupCtrl = null;

    /// <summary>
    /// 打星组组件
    /// </summary>
    public StarGroupCtrl starGroupCtr = null;

    /// <summary>
    /// 说话组件
    /// </summary>
    public RecordPanelCtrl recordPanelCtrl = null;

    /// <summary>
    /// 卡片声音
    /// </summary>
    public AudioClip cardAudio = null;

    /// <summary>
    /// 词图词组
    /// </summary>
    private List<string> wordsList = new List<string>();

    /// <summary>
    /// 数据集
    /// </summary>
    private List<ElementData> elementDatas = new List<ElementData>();

    /// <summary>
    /// 是否准备录音
    /// </summary>
    private static bool isReadyRecord = false;
    /// <summary>
    /// These flags are static because the static setters below cannot reach instance members.
    /// Update polls them and clears them.
    /// </summary>
    private static bool isPlayTipAudio = false;

    /// <summary>
    /// 第一张图片
    /// </summary>
    private static WordMemoryItemImageCtrl firstImage = null;
    /// <summary>
    /// Any card can set this property, and the value is shared by every instance.
    /// </summary>
    public static WordMemoryItemImageCtrl FirstImage
    {
        get { return firstImage; }
        set
        {
            // Picking the already-open card again flips it back and clears the selection.
            if (firstImage == value)
            {
                firstImage.RotateImage();
                firstImage = null;
                return;
            }
            firstImage = value;
            firstImage.ShowImage();
        }
    }

    /// <summary>
    /// 第二张图片
    /// </summary>
    private static WordMemoryItemImageCtrl secondImage = null;
    public static WordMemoryItemImageCtrl SecondImage
    {
        get { return secondImage; }
        set
        {
            secondImage = value;
            // Matching words keep both cards face up with clicks disabled and flag recording.
            // Different words flip both cards back once the second card is shown, and clear the
            // selection.
            if (firstImage.GetWord() == secondImage.GetWord())
            {
                secondImage.ShowImage(() =>
                {
                    firstImage.isClick = false;
                    secondImage.isClick = false;
                    isReadyRecord = true;
                    secondImage.BonusPoint();
                });
            }
            else
            {
                secondImage.ShowImage(() =>
                {
                    firstImage.RotateImage();
                    secondImage.RotateImage();
                    isPlayTipAudio = true;
                    firstImage = null;
                    secondImage = null;
                });
            }
        }
    }

    /// <summary>
    /// 录音次数
    /// </summary>
    private int recordCount;
    #endregion

    #region   模块开始与更新

    public override void Start()
    {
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

    public override void Update()
    {
        base.Update();
        if(isReadyRecord == true)
        {
            // Resets the attempt counter and finds the element whose id equals the word on the
            // first card. It then enables the record button and raises the record panel.
            afg = 0;
            soundPlayer.PlaySound(seCorrect);
            isReadyRecord = false;
            element = elementDatas.Find((ElementData e) => { return e.id == FirstImage.GetWord(); });
            Chivox.SentText = element.id;
            CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = true;
            recordPanelCtrl.MoveUp(1, () => {
            });
        }
        else if(isPlayTipAudio == true)
        {
            isPlayTipAudio = false;
            soundPlayer.PlaySound(seWrong);
        }
        // Hides the try-again hint as soon as the voice module reports a record click.
        if (CoreEngine.Get.voiceModule.isClick && recordPanelCtrl.GetStateTryAgainObj())
        {
            recordPanelCtrl.ShowTryAgainObj(false);
        }
    }

    #endregion

    #region    委托 重写

    /// <summary>
    /// 开始游戏
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
        // Init must run after LoadQuestion because it deals the cards from elementDatas.
        Init();
    }

    /// <summary>
    /// 读取问题
    /// </summary>
    public override void LoadQuestion()
    {
        starGroupCtr.gameObject.SetActive(false);
        base.LoadQuestion();
        //① 从单词表中随机抽取词语
        elementDatas = SetRunElementList(ElementType.Word, 5);
        gameTopBar.InitSchedule(elementDatas.Count);
    }

    /// <summary>
    /// 下一个元素
    /// </summary>
    protected override void NextElement(int num)
    {
        base.NextElement(num);
    }

    private void Init()
    {
        starGroupCtr.Init();
        // The static fields outlive this instance, so they are reset for each new game.
        firstImage = null;
        secondImage = null;
        isReadyRecord = false;
        recordCount = 0;
        itemGroupCtrl.Init(elementDatas);
        gameTopBar.SetSchedule(recordCount, scoreList);
        isPlayTipAudio = false;
    }

    /// <summary>
    /// 标志位完成
    /// </summary>
    public override void FlagDone()
    {
        base.FlagDone();
        if (answerIsCorrect)
        {
            EndGame();
        }
    }

    /// <summary>
    /// 回调
    /// </summary>
    public override void Callback()
    {
        base.Callback();

        afg++;
        // A grade below 20 asks for a retry on the first two attempts, and the third attempt is
        // scored anyway.
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            recordPanelCtrl.ShowTryAgainObj(true);
            return;
        }
        Debug.Log(Chivox.WordGrade);
        #region 给星星 发声音 加金币 更新score

        starGroupCtr.gameObject.SetActive(true);
        // Each matched word adds five stars on top of the stars for its grade.
        Data.student._starCount += starGroupCtr.StarsCtrl(Chivox.WordGrade, true) + 5;

        Data.runTaskData.runScore += Chivox.WordGrade;
        Data.runData.wordList.Add(Chivox.SentText);
        UpdateGold(true);
        if(element != null)
        {
            element.score = Chivox.WordGrade;
        }
        scoreList.Add(Chivox.WordGrade);
        #endregion

        recordCount++;
        gameTopBar.SetSchedule(recordCount, scoreList);
        // Clearing the selection lets the next pair be picked. The record button stays disabled
        // until that pair matches.
        firstImage = null;
        secondImage = null;
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = false;
        // Five recorded words end the game, and the schedule is set to the full word count.
        if (recordCount >= 5)
        {
            gameTopBar.SetSchedule(elementDatas.Count, scoreList);
            StartCoroutine(NextGame(2));
            return;
        }
        StartCoroutine(OnNext());
    }

    /// <summary>
    /// 等待2秒，收起录音面板
    /// </summary>
    private IEnumerator OnNext()
    {
        yield return new WaitForSeconds(2);        
        recordPanelCtrl.MoveDown(1, () => {
            starGroupCtr.gameObject.SetActive(false);
        });
    }

    #endregion
}
