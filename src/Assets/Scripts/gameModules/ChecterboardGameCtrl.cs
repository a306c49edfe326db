/*
 * Runs a five-sentence board game. Each spin of the turntable uses the preset step count for the
 * current sentence, plays the spin, number and car sounds, moves the role that many squares and
 * raises a record panel showing the sentence. The player records it through the voice module.
 * Callback then colours the scored words and either asks for a retry or saves the score, stars,
 * gold and progress. HideRecordPanel then lowers the panel and moves to the next sentence or
 * finishes the game. The flags isNext, isRotate and isRecord gate the spin and record buttons, and
 * elementIndex ties the spin, the move and the scoring together.
 */
using static FenraRa.AiEngine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class ChecterboardGameCtrl : GameModule {
    /// <summary>
    /// 人物移动控制
    /// </summary>
    public RoleMoveCtrl roleMoveCtrl;

    /// <summary>
    /// 指定位置数组
    /// </summary>
    public int[] randArray;

    /// <summary>
    /// 转盘
    /// </summary>
    public Transform turntable;

    /// <summary>
    /// 句子
    /// </summary>
    public Text sentText;

    /// <summary>
    /// 评分星星
    /// </summary>
    public StarGroupCtrl starGroupCtrl;

    /// <summary>
    /// 录音评分
    /// </summary>
    public RecordPanelCtrl recordPanelCtrl;


    /// <summary>
    /// 词库
    /// </summary>
    List<ElementData> elementDatas = new List<ElementData>();
    /// <summary>
    /// 句子集合
    /// </summary>
    List<SentenceData.SentenceObj> sentenceObjs = new List<SentenceData.SentenceObj>();
    /// <summary>
    /// 当前数
    /// </summary>
    private int elementIndex;
    /// <summary>
    /// 当前句子
    /// </summary>
    private ElementData elementData;
    /// <summary>
    /// Holds the sentence that is displayed and sent for scoring; NextElement replaces it.
    /// </summary>
    private SentenceData.SentenceObj sentenceObj = null;

    /// <summary>
    /// 下一题标志
    /// </summary>
    bool isNext = true;

    /// <summary>
    /// 是否开始录音
    /// </summary>
    bool isRecord = false;
    /// <summary>
    /// 是否开始转盘
    /// </summary>
    bool isRotate = false;
    /// <summary>
    /// 当前记录板
    /// </summary>
    Transform currentRecordPanel;

    #region Audio
    /// <summary>
    /// 转盘声音
    /// </summary>
    public AudioClip turnAudio;
    /// <summary>
    /// 车子移动声音
    /// </summary>
    public AudioClip carAudio;
    /// <summary>
    /// 数字声音
    /// </summary>
    public List<AudioClip> numAudio;
    /// <summary>
    /// 通关声音
    /// </summary>
    public AudioClip finishAudio;
    #endregion
    public override void Start()
    {
        purdahCtrl.Open(() =>
        {
            StartCoroutine(PlayGameExplain(!Data.isPlayed, () =>
            {
            }));
        });
        base.Start();
        StartGame();
        gameTopBar.SetTitle("");
    }
    public override void Update()
    {
        base.Update();
    }
    #region GameMethod
    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
    }

    /// <summary>
    /// 初始化
    /// </summary>
	private void Init()
    {
    }

    #endregion

    /// <summary>
    /// 加载
    /// </summary>
	public override void LoadQuestion()
    {
        base.LoadQuestion();
        ///转盘监听事件
        turntable.GetComponent<Button>().onClick.RemoveAllListeners();
        // Listeners are cleared just before this line, so repeated LoadQuestion calls leave a
        // single spin handler.
        turntable.GetComponent<Button>().onClick.AddListener(() =>
        {
            // isNext is false after a failed attempt, which blocks spinning during a retry.
            // isRotate blocks a second spin while one is still in progress.
            if (isNext)
            {
                // afg counts scoring attempts for a sentence, so a new spin starts the count
                // again.
                afg = 0;
                if (!isStartGame)
                {
                    isStartGame = true;
                }
                if (!isRotate)
                {
                    RotateTurnTable();
                    isRotate = true;
                }
            }
        });
        //隐藏得星
        starGroupCtrl.gameObject.SetActive(false);
        //添加录音监听事件
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // isRecord allows one recording per attempt. It is reset when the panel finishes
            // rising or after a failed score.
            if (!isRecord)
            {
                recordPanelCtrl.ShowTryAgainObj(false);
                CoreEngine.Get.voiceModule.onRecordButtonClicked(RecordType.SENTENCE);
                isRecord = true;
            }
        });
        /*移动初始化*/
        roleMoveCtrl.Init();
        /*方格指定*/
        randArray = Tools.Rand(5, roleMoveCtrl.GetMaxStepNum(), 6);
        // sentenceObjs is built from these elements and is read by the same index in NextElement.
        elementDatas = SetRunElementList(ElementType.Sentence, 5, null);
        /*生成句子列表*/
        sentenceObjs = GetSentenceDataList(elementDatas);
        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
    }

    /// <summary>
    /// 切换到指定句子
    /// </summary>
    protected override void NextElement(int num)
    {
        base.NextElement(num);
        elementData = elementDatas[num];
        sentenceObj = sentenceObjs[num];
    }

    /// <summary>
    /// 转盘转动
    /// </summary>
    public void RotateTurnTable()
    {
        starGroupCtrl.Init();
        currentRecordPanel?.gameObject.SetActive(false);
        // Each step adds 60 degrees on top of a full turn. For example, a step value of 3 gives
        // 360 + 60 + 60 = 480 degrees, and a value of 1 gives 360.
        float angle = 360 + (randArray[elementIndex] - 2) * 60 + 60;
        soundPlayer.PlaySound(turnAudio);
        var seq = DOTween.Sequence();
        // The spin lasts exactly as long as the turn sound, and the drive starts only after it
        // ends.
        seq.Append(turntable.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, angle), turnAudio.length, RotateMode.FastBeyond360));
        seq.AppendCallback(() =>
        {
            StartCoroutine(StartDrieve());
        });
    }

    /// <summary>
    /// 开始行驶
    /// </summary>
	private IEnumerator StartDrieve()
    {
        soundPlayer.PlaySound(numAudio[randArray[elementIndex] - 1]);

        // Waits for the spoken step number to finish before starting the car sound.
        yield return new WaitForSeconds(numAudio[randArray[elementIndex] - 1].length);

        soundPlayer.SetLoop(false);

        soundPlayer.PlaySound(carAudio);

        /*移动到几步*/
        roleMoveCtrl.MoveRole(randArray[elementIndex], null, (tf) =>
        {
            // The move callback passes the square's transform; it is kept so the next spin can
            // hide it.
            soundPlayer.Stop();
            soundPlayer.SetLoop(false);

            currentRecordPanel = tf;
            /*移动板子*/
            recordPanelCtrl.MoveUp(1, () =>
            {
                isRecord = false;
            });
            // The index is advanced as soon as the move ends. Callback and HideRecordPanel
            // therefore see the next sentence's index; after the first sentence it is already 1.
            elementIndex++;
            sentText.text = sentenceObj.sentence;
            Chivox.SentText = sentenceObj.sentence;
            Chivox.SentenceID = sentenceObj.id;
            turntable.GetComponent<RectTransform>().Rotate(Vector3.zero);
        });
    }

    /// <summary>
    /// 得分回调
    /// </summary>
    public override void Callback()
    {
        base.Callback();

        // afg is incremented before the pass check, so it counts this attempt.
        afg++;
        starGroupCtrl.gameObject.SetActive(true);

        //显示评测的句子
        ChangeText();

        // A grade below 20 triggers a retry on the first or second attempt. For example, a grade
        // of 15 with afg at 3 is accepted anyway.
        if (Chivox.WordGrade < 20 && afg < 3)
        {//分数不达标
            isNext = false;
            starGroupCtrl.gameObject.SetActive(false);
            recordPanelCtrl.ShowTryAgainObj(true);
            isRecord = false;            
        }
        else
        {
            isNext = true;
            StartCoroutine(HideRecordPanel());
            // Adds the stars returned for this grade to the student's star total.
            Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
            Data.runTaskData.runScore += Chivox.WordGrade;
            // The id check prevents a duplicate-key exception when the same sentence is saved
            // again.
            if (!Data.runData.sentenceDict.ContainsKey(sentenceObj.id))
            {
                Data.runData.sentenceDict.Add(sentenceObj.id, sentenceObj);
            }        
            UpdateGold(true);

            if (element != null)
                element.score = Chivox.WordGrade;
            if (elementData != null)
                elementData.score = Chivox.WordGrade;
            // Overwrites an existing slot, or appends when the list is not yet long enough.
            if (elementIndex < scoreList.Count)
                scoreList[elementIndex] = Chivox.WordGrade;
            else
                scoreList.Add(Chivox.WordGrade);
            // The schedule receives the full score list only once every sentence has been scored.
            if (elementIndex >= elementDatas.Count)
                gameTopBar.SetSchedule(elementDatas.Count, scoreList);
            
        }

    }

    /// <summary>
    /// 显示评测的句子
    /// </summary>
	private void ChangeText()
    {
        // Walks the sentence and matches the scored words in order, colouring each match and
        // copying any other characters unchanged. For example, "Hi, Tom." with scored words [hi,
        // tom]: "Hi" matches at 0, the comma and space fail against "tom" and are copied, "Tom"
        // matches at 4, and "." is copied.
        if (Chivox.Charalist != null && Chivox.Charalist.Count > 0)
        {
            StringBuilder b = new StringBuilder();
            List<WordBankData.WordBankObj.CharaObj> temp = new List<WordBankData.WordBankObj.CharaObj>();
            temp.AddRange(Chivox.Charalist);
            string str = sentenceObj.sentence;
            for (int i = 0; i < str.Length; i++)
            {
                if (temp.Count > 0)
                {
                    try
                    {
                        // ToCharArray throws when fewer characters remain than the word's length.
                        // The catch then rebuilds the text from the scored words alone, joined
                        // without spaces.
                        char[] ss = str.ToCharArray(i, temp[0].chara.Length);
                        string sss = string.Join("", ss);
                        if (JudeStr(sss, temp[0].chara))
                        {
                            b.Append(SetTextColor(sss, temp[0].score));
                            //记得计数
                            i += temp[0].chara.Length - 1;
                            temp.RemoveAt(0);
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        Debug.Log("匹配失败");
                        Debug.Log(str);
                        Debug.Log(temp[0].chara);
                        sentText.text = "";
                        foreach (var item in Chivox.Charalist)
                        {
                            sentText.text += SetTextColor(item.chara, item.score);
                        }
                        return;
                    }
                }
                b.Append(str[i]);
            }
            sentText.text = b.ToString();
        }
    }

    /// <summary>
    /// 去除特殊字符后的字符串是否相同
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="s2"></param>
    /// <returns></returns>
    private bool JudeStr(string s1, string s2)
    {
        // Lowercases both strings and strips everything except letters and digits, so "Tom."
        // matches "tom".
        return (Regex.Replace(s1.ToLower(), @"[^a-zA-Z0-9]", "").Trim().Equals(
            Regex.Replace(s2.ToLower(), @"[^a-zA-Z0-9]", "").Trim()));
    }

    /// <summary>
    /// 根据评分 出现不同颜色
    /// </summary>
    /// <param name="str"></param>
    /// <param name="score"></param>
    /// <returns></returns>
    string SetTextColor(string str, int score)
    {
        // A score of -1 leaves the word uncoloured. Otherwise the word is green at or above the
        // high threshold, red below the low threshold, and orange in between.
        if (score == -1)
            return str;
        if (score >= Constants.wordScoreHigh)
            return "<color=#33ff33>" + str + "</color>";
        else if (score < Constants.wordScoreLow)
            return "<color=#ff0033>" + str + "</color>";
        else
            return "<color=#ff6600>" + str + "</color>";
    }

    /// <summary>
    /// 隐藏记录板子
    /// </summary>
    IEnumerator HideRecordPanel()
    {
        // Plays back the recording and waits two seconds before lowering the panel.
        Chivox.StartPlayback();
        yield return new WaitForSeconds(2f);
        // Clearing isRotate allows the next spin. It is set to true again below once all sentences
        // are done, to block further spins.
        isRotate = false;
        recordPanelCtrl.MoveDown(1, () =>
        {
            starGroupCtrl.gameObject.SetActive(false);
            // elementIndex was already advanced after the move, so this compares the count of
            // sentences played with the total.
            if (elementIndex < elementDatas.Count)
            {
                NextElement(elementIndex);
            }
            else
            {
                soundPlayer.PlaySound(finishAudio);
                StartCoroutine(NextGame(2));
                isRotate = true;
            }
        });
    }
}
