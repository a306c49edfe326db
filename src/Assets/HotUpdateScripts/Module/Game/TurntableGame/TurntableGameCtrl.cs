/*
 * Runs a spin-the-wheel speaking round. Word pictures sit on the wheel slots, and a tap spins the
 * wheel to a preset slot so the child can say the chosen word for a speech score. Start hides the
 * slots, then opens the curtain, plays the explanation and calls StartGame. StartGame loads the
 * words, caps the round count and builds randArray, which holds one target slot per round.
 * OnClickTurntable spins only while isPause is true and binds the record button when the rotation
 * ends. Callback scores the attempt, and two seconds later NextElement either ends the game or
 * sets isPause again for the next spin.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurntableGameCtrl : GameModule
{

    #region 成员变量
    /// <summary>
    /// 转盘物体
    /// </summary>
    public RectTransform turntable = null;
    /// <summary>
    /// 转盘组件
    /// </summary>
    public TurntableCtrl turntableCtrl = null;
    /// <summary>
    /// 转盘按钮组件
    /// </summary>
    public Button turnButton = null;
    /// <summary>
    /// 说话组件
    /// </summary>
    public RecordPanelCtrl recordPanelCtrl = null;
    /// <summary>
    /// 五角星
    /// </summary>
    public StarGroupCtrl starGroupCtrl = null;
    /// <summary>
    /// InitTurntable indexes itemTransforms with the same i as this list, so it must not hold more
    /// entries than there are slots.
    /// </summary>
    public List<ElementData> elementDatas = new List<ElementData>();

    /// <summary>
    /// 当前单词
    /// </summary>
    private int elementIndex = 0;

    /// <summary>
    /// 当前单词
    /// </summary>
    public ElementData elementData = null;

    /// <summary>
    /// 随机数组，指向的单词
    /// </summary>
    public List<int> randArray = null;

    /// <summary>
    /// 转盘
    /// </summary>
    public Transform roolPanel = null;

    /// <summary>
    /// 初动速度
    /// </summary>
    private float initSpeed = 0;

    /// <summary>
    /// 间隔
    /// </summary>
    private float delta = 0.5f;

    /// <summary>
    /// 暂停
    /// </summary>
    private bool isPause = true;

    /// <summary>
    /// 预设物
    /// </summary>
    public List<Transform> itemTransforms = new List<Transform>();

    /// <summary>
    /// 正在操作物
    /// </summary>
    public Text recordText = null;

    /// <summary>
    /// 单词数量
    /// </summary>
    private int COUNT = 0;

    /// <summary>
    /// 转盘转动声音
    /// </summary>
    public AudioClip turnTableClip = null;

    /// <summary>
    /// 遮罩
    /// </summary>
    public GameObject maskImage = null;

    /// <summary>
    /// 开始答题，为true时麦克风不显示“再说一次”
    /// </summary>
    private bool isRecord = false;

    #endregion

    #region  模块开始与更新

    public override void Start()
    {
        // Slots stay hidden until InitTurntable shows one per loaded word, so any slot without a
        // word stays invisible.
        foreach (Transform transform in itemTransforms)
        {
            transform.gameObject.SetActive(false);
        }
        purdahCtrl.Open(() =>
        {
            // The game itself starts only from this callback, which runs after the curtain opens
            // and the explanation coroutine finishes.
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
    }

    #endregion

    #region   委托 重写

    /// <summary>
    /// 开始游戏
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
        // Caps the number of spins at five: with 8 words there are 5 rounds, and with 3 words
        // there are 3.
        COUNT = Mathf.Min(elementDatas.Count, 5);
        gameTopBar.InitSchedule(COUNT);
        gameTopBar.SetSchedule(0, scoreList);
        turntable.GetComponent<Button>().onClick.AddListener(delegate
        {
            if (!isStartGame)
            {
                isStartGame = true;
            }            
            OnClickTurntable();
        });
        // Each entry picks the target slot for one round and is read as randArray[elementIndex -
        // 1].
        randArray = Tools.CreateRandom(Mathf.Min(elementDatas.Count, 5), Mathf.Min(elementDatas.Count, itemTransforms.Count));
    }

    /// <summary>
    /// 读取问题
    /// </summary>
    public override void LoadQuestion()
    {
        base.LoadQuestion();
        recordText.text = "";
        elementDatas = SetRunElementList(ElementType.Word, itemTransforms.Count);
        InitTurntable();
        gameTopBar.SetSchedule(elementIndex, scoreList);
        // elementIndex becomes 1 here, so the first spin reads randArray[0]. After round k,
        // NextElement sees elementIndex == k.
        elementIndex++;
        starGroupCtrl.gameObject.SetActive(false);
    }

    /// <summary>
    /// 下一个元素
    /// </summary>
    protected override void NextElement(int num)
    {
        base.NextElement(num);
        gameTopBar.SetSchedule(elementIndex, scoreList);
        // With COUNT 5, the fifth word's NextElement sees 5 >= 5 and ends the game; earlier words
        // fall through and elementIndex is incremented below.
        if (elementIndex >= COUNT)
        {            
            StartCoroutine(NextGame(2));            
        }
        else
        {
            // Setting isPause back to true is what lets the next tap spin. The record panel
            // shrinks first, then the stars are hidden and recording is unlocked.
            isPause = true;
            recordPanelCtrl.LocalScale(Vector3.zero, 0.5F, () => {
                starGroupCtrl.gameObject.SetActive(false);
                isRecord = false;
            });
        }
        elementIndex++;
    }

    /// <summary>
    /// 回调
    /// </summary>
    public override void Callback()
    {
        base.Callback();

        // afg counts the attempts at this word. A grade below 20 asks for a retry on the first two
        // attempts only; for grades 10, 15 and 12 the third attempt is scored with 12.
        afg++;
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            recordPanelCtrl.ShowTryAgainObj(true);
            isRecord = false;
            return;
        }
        starGroupCtrl.gameObject.SetActive(true);
        // The star count grows by the number that StarsCtrl returns for this grade.
        Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);

        Data.runTaskData.runScore += Chivox.WordGrade;

        UpdateGold(true);

        Data.runData.wordList.Add(Chivox.SentText);
        Chivox.StartPlayback();
        if(element != null)
        {
            element.score = Chivox.WordGrade;
        }
        // The score is written into the slot at elementIndex if that slot exists, and appended
        // otherwise.
        if (elementIndex < scoreList.Count)
        {
            scoreList[elementIndex] = Chivox.WordGrade;
        }
        else
        {
            scoreList.Add(Chivox.WordGrade);
        }
        // The two-second wait in onNext gives the playback started above time to run before the
        // next round.
        StartCoroutine(onNext());        
    }

    #endregion

    #region   游戏功能

    /// <summary>
    /// 初始化转盘信息
    /// </summary>
    public void InitTurntable()
    {
        // Resets the attempt counter and the rotation of roolPanel before the slots are filled.
        afg = 0;
        roolPanel.eulerAngles = Vector3.zero;        
        for (int i = 0; i < elementDatas.Count; i++)
        {
            itemTransforms[i].gameObject.SetActive(true);
            itemTransforms[i].GetComponent<Image>().sprite = Tools.LoadWordSprite(elementDatas[i].id);
            itemTransforms[i].Find("Text").GetComponent<Text>().text = elementDatas[i].id;
        }
    }

    /// <summary>
    /// 点击转盘
    /// </summary>
    public void OnClickTurntable()
    {
        if (!isStartGame)
        {
            isStartGame = true;
        }
        // While the wheel spins or a word is open, isPause is false, so extra taps are ignored
        // until NextElement sets it again.
        if (isPause)
        {
            isPause = false;
            Debug.Log("[elementIndex]-->" + elementIndex);
            int index = elementIndex - 1;
            // Uses integer division. With 8 slots, 360/8 = 45 and 45/2 = 22, so a randArray value
            // of 3 gives 360 + 2*45 + 44 = 494 degrees.
            float angle = 360 + (randArray[index] - 1) * (360 / itemTransforms.Count) + 2 * (360 / itemTransforms.Count / 2);
            Debug.Log("[randArray[elementIndex]]-->" + randArray[index]);
            Debug.Log("[angle]-->" + angle);
            // The word comes from randArray[index] itself, while the angle above uses
            // randArray[index] - 1.
            element = elementDatas[randArray[index]];

            soundPlayer.PlaySound(turnTableClip);
            Sequence sequence = DOTween.Sequence();
            // The spin lasts exactly as long as the sound clip. FastBeyond360 lets the target go
            // past a full turn instead of taking the short way.
            sequence.Append(turntable.DORotate(new Vector3(0, 0, angle), turnTableClip.length, RotateMode.FastBeyond360));
            sequence.AppendCallback(() =>
            {
                Chivox.SentText = element.id;
                recordText.text = element.id;
                maskImage.SetActive(false);

                // Removing the old listeners stops handlers from earlier rounds from piling up on
                // the shared record button.
                CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
                CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // isRecord blocks repeated presses until Callback asks for a retry or
                    // NextElement clears it.
                    if (!isRecord)
                    {
                        CoreEngine.Get.voiceModule.onRecordButtonClicked();
                        recordPanelCtrl.ShowTryAgainObj(false);
                        recordText.gameObject.SetActive(true);
                        isRecord = true;
                    }                    
                });
                starGroupCtrl.Init();
                recordPanelCtrl.LocalScale(Vector3.one, 0.5F, null);
            });
        }
    }

    /// <summary>
    /// 获得指向物
    /// </summary>
    public void GetPointedWord(float angle)
    {
        // With 8 slots, each half-slot spans 360/16 = 22 degrees. An angle of 100 gives consult 4,
        // and an angle of -100 gives consult 4 with isMinus set.
        element = elementDatas[GetTurntableIndex((int)Mathf.Abs(angle) / (360 / (itemTransforms.Count * 2)), angle < 0)];
        SetRecordContent();
    }

    /// <summary>
    /// 转盘转动到答案
    /// </summary>
    /// <returns></returns>
    public int GetTurntableIndex(int consult, bool isMinus)
    {
        bool b = true;
        int result = 0;
        // A consult of 0 falls in the first half-slot and maps straight to index 0.
        if (consult == 0)
        {
            return result;
        }
        if (isMinus)
        {
            if (isMinus == b)
            {
                // Negative angles count back from the end: with 8 slots and consult 4, the result
                // is 16 - 1 - 4 = 11, and 11/2 = 5.
                result = itemTransforms.Count * 2 - 1 - consult;
            }
        }
        else
        {
            // For a positive angle with consult 4, the result is 5, and 5/2 = 2.
            result = consult + 1;
        }
        Debug.Log("index" + result / 2);
        // Halving works because each slot covers two half-slots.
        return result / 2;
    }

    /// <summary>
    /// 设置麦克风
    /// </summary>
    public void SetRecordContent()
    {
        Chivox.SentText = element.id;
        recordText.text = element.id;
    }

    #endregion

    #region   协程


    /// <summary>
    /// 缓冲2秒
    /// </summary>
    private IEnumerator onNext()
    {
        yield return new WaitForSeconds(2f);
        NextElement(elementIndex);
        // afg is cleared only after NextElement has run, so the next word starts with fresh
        // attempts.
        afg = 0;
    }

    #endregion

    #region    点击事件

    /// <summary>
    /// 缩放麦克风
    /// </summary>
    public void MoveVoiceModuleScale(Vector2 vector2)
    {
        Sequence sequence = DOTween.Sequence();
        // Scales the voice module over 0.1 seconds. The sequence is not kept, so it cannot be
        // stopped from here.
        sequence.Append(CoreEngine.Get.voiceModule.GetComponent<RectTransform>().DOScale(vector2, 0.1f));
    }

    #endregion
}
