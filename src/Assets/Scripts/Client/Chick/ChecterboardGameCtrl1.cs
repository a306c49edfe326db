/*
 * A board game for reading sentences aloud: a turntable click rolls a dice animation, the role
 * walks that many nodes, and the current sentence is shown for recording and scoring. elementIndex
 * selects the step count and dice face, is advanced on arrival, and after scoring decides between
 * NextElement and the end of the game. isRotate, isNext and isRecord keep a spin, a move and a
 * recording from overlapping.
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

public class ChecterboardGameCtrl1 : GameModule
{
    public RoleMoveCtrl roleMoveCtrl;

    /// <summary>
    /// 前进步数数组
    /// </summary>
    #region
    public int[] randArray;
    #endregion

    public Transform turntable;

    /// <summary>
    /// 文字
    /// </summary>
    public Text sentText;

    /// <summary>
    /// 五角星动画脚本
    /// </summary>
    public StarGroupCtrl starGroupCtrl;

    public RecordPanelCtrl recordPanelCtrl;

    List<ElementData> elementDatas = new List<ElementData>();

    List<SentenceData.SentenceObj> sentenceObjs = new List<SentenceData.SentenceObj>();

    /// <summary>
    /// 元素索引
    /// </summary>
    private int elementIndex = 0;
    /// <summary>
    /// 单径数据
    /// </summary>
    private ElementData elementData;
    /// <summary>
    /// 句子数据
    /// </summary>
    private SentenceData.SentenceObj sentenceObj;

    private bool isRecord;

    private bool isRotate;
    /// <summary>
    /// 是否是进行下一个
    /// </summary>
    private bool isNext = true;
    /// <summary>
    /// 当前录音区域
    /// </summary>
    private Transform currentRecordPanel;

    /// <summary>
    /// 转盘的音频片段
    /// </summary>
    public AudioClip turnAudio;

    /// <summary>
    /// 汽车的音频片段
    /// </summary>
    public AudioClip carAudio;

    /// <summary>
    /// 数字
    /// </summary>
    public List<AudioClip> numAudio = new List<AudioClip>();


    /// <summary>
    /// 游戏结束的音频
    /// </summary>
    public AudioClip finishAudio;

    /// <summary>
    /// 色子动画脚本
    /// </summary>
    public RollDice rollDice;
    public override void Start()
    {
        // Setup waits until the curtain has opened and the explanation coroutine finishes; only
        // then do base.Start and StartGame run.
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

    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();

        LoadQuestion();

    }

    /// <summary>
    ///初始化数据
    /// </summary>
    void Init()
    {

    }

    /// <summary>
    ///加载试题
    /// </summary>
    public override void LoadQuestion()
    {
        base.LoadQuestion();

        turntable.GetComponent<Button>().onClick.AddListener(() =>
        {
            // A spin is accepted only when none is running and the last recording was scored; afg
            // is zeroed so each sentence starts a fresh attempt count.
            if (!isRotate && isNext)
            {
                afg = 0;
                RotateTurnTable();
                isRotate = true;

            }
        });

        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // isRecord blocks further clicks until the record panel has moved up again or Callback
            // asks for a retry.
            if (!isRecord)
            {


                recordPanelCtrl.ShowTryAgainObj(false);
                CoreEngine.Get.voiceModule.onRecordButtonClicked(RecordType.SENTENCE);
                isRecord = true;
            }
        });

        roleMoveCtrl.Init();
        // One step count per sentence, read by elementIndex; minus one, each value is also a dice
        // face index and a numAudio index, so it must be at least 1.
        randArray = Tools.Rand(5, roleMoveCtrl.GetMaxStepNum(), 6);

        elementDatas = SetRunElementList(ElementType.Sentence, 5, null);
        sentenceObjs = GetSentenceDataList(elementDatas);
        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
    }

    protected override void NextElement(int num)
    {
        base.NextElement(num);
        elementData = elementDatas[num];
        sentenceObj = sentenceObjs[num];

    }

    /// <summary>
    /// 测评回调
    /// </summary>
    public override void Callback()
    {
        base.Callback();
        afg++;
        ChangeText();
        // afg counts recordings of this sentence: a grade under 20 on the first or second try
        // shows the try-again prompt and re-enables recording without scoring, and the third try
        // is scored whatever its grade. Example: grades 10, 15, 12 give two retries, then 12 is
        // scored.
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            isNext = false;
            starGroupCtrl.gameObject.SetActive(false);
            recordPanelCtrl.ShowTryAgainObj(true);
            isRecord = false;
            return;
        }
        else
        {
            isNext = true;
            StartCoroutine(HideRecordPanel());
            starGroupCtrl.gameObject.SetActive(true);
        }

        Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade);
        Data.runTaskData.runScore += Chivox.WordGrade;


        // Each sentence id is stored once; a repeated id keeps the first object.
        if (!Data.runData.sentenceDict.ContainsKey(sentenceObj.id))
        {
            Data.runData.sentenceDict.Add(sentenceObj.id, sentenceObj);


        }

        UpdateGold(true);


        if (element != null)
        {
            element.score = Chivox.WordGrade;
        }

        if (elementData != null)
        {
            elementData.score = Chivox.WordGrade;
        }

        // elementIndex was advanced on arrival, so it is 1 for the first sentence; with an empty
        // scoreList the grade is appended, keeping scores in sentence order.
        if (elementIndex < scoreList.Count)
        {

            scoreList[elementIndex] = Chivox.WordGrade;
        }
        else
        {
            scoreList.Add(Chivox.WordGrade);
        }


        // Only after the last sentence does elementIndex reach elementDatas.Count, so the full
        // schedule is drawn once.
        if (elementIndex >= elementDatas.Count)
        {
            gameTopBar.SetSchedule(elementDatas.Count, scoreList);
        }

    }

    /// <summary>
    /// 改变对应的文字颜色
    /// </summary>
    private void ChangeText()
    {


        if (Chivox.Charalist != null && Chivox.Charalist.Count > 0)
        {
            StringBuilder s = new StringBuilder();

            List<WordBankData.WordBankObj.CharaObj> charaObjs = new List<WordBankData.WordBankObj.CharaObj>();
            charaObjs.AddRange(Chivox.Charalist);
            string sent = sentenceObj.sentence;
            for (int i = 0; i < sent.Length; i++)
            {
                if (charaObjs.Count > 0)
                {
                    try
                    {
                        char[] chars = sent.ToCharArray(i, charaObjs[0].chara.Length);
                        string s1 = string.Join("", chars);

                        if (JudeStr(s1, charaObjs[0].chara))
                        {

                            s.Append(SetTextColor(s1, charaObjs[0].score));

                            i += charaObjs[0].chara.Length - 1;

                            charaObjs.RemoveAt(0);
                            continue;

                        }
                    }
                    catch (Exception)
                    {
                        // ToCharArray throws when the next word runs past the end of the sentence;
                        // the text then falls back to the evaluated words alone, colored, with
                        // nothing between them.
                        Debug.Log("匹配失败");
                        Debug.Log(sent);
                        Debug.Log(charaObjs[0].chara);
                        sentText.text = "";
                        foreach (WordBankData.WordBankObj.CharaObj charaObj in Chivox.Charalist)
                        {
                            sentText.text += SetTextColor(charaObj.chara, charaObj.score);

                        }
                        return;
                    }

                }
                s.Append(sent[i]);
            }

            sentText.text = s.ToString();

        }
    }

    /// <summary>
    ///  比较字符串
    /// </summary>
    private bool JudeStr(string s1, string s2)
    {

        // Ignores case and every character but ASCII letters and digits, so "Am," matches "am".
        return Regex.Replace(s1.ToLower(), "[^a-zA-Z0-9]", "").Trim().Equals(Regex.Replace(s2.ToLower(), "[^a-zA-Z0-9]", "").Trim());
    }


    private string SetTextColor(string str, int score)
    {
        // -1 leaves the text plain; otherwise green at or above wordScoreHigh, red below
        // wordScoreLow and orange between, as rich-text tags for sentText.
        if (score == -1)
        {
            return str;
        }

        if (score >= Constants.wordScoreHigh)
        {
            return "<color=#33ff33>" + str + "</color>";
        }
        else if (score < Constants.wordScoreLow)
        {
            return "<color=#ff0033>" + str + "</color>";
        }
        else
        {

            return "<color=#ff6600>" + str + "</color>";
        }
    }



    /// <summary>
    /// 摇色子表现
    /// </summary>
    public void RotateTurnTable()
    {
        starGroupCtrl.Init();
        currentRecordPanel?.gameObject.SetActive(false);
        soundPlayer.PlaySound(turnAudio);
        // The dice shows face randArray[elementIndex]-1 for the steps about to be walked; the move
        // starts only when the dice animation ends.
        rollDice.StartDicint(randArray[elementIndex] - 1, () =>
        {
            StartCoroutine(StartDrieve());
        });
    }

    IEnumerator StartDrieve()
    {
        soundPlayer.PlaySound(numAudio[randArray[elementIndex] - 1]);
        yield return new WaitForSeconds(numAudio[randArray[elementIndex] - 1].length);
        soundPlayer.SetLoop(false);
        soundPlayer.PlaySound(carAudio);
        roleMoveCtrl.MoveRole(randArray[elementIndex], null, (Transform tf) =>
        {
            // On arrival, recording is enabled only once the record panel has moved up, and the
            // sentence becomes the evaluation target; elementIndex is advanced here, before the
            // recording is scored.
            soundPlayer.Stop();
            soundPlayer.SetLoop(false);
            currentRecordPanel = tf;
            recordPanelCtrl.MoveUp(1f, () =>
            {
                isRecord = false;
            });

            elementIndex++;

            sentText.text = sentenceObj.sentence;
            Chivox.SentText = sentenceObj.sentence;
            Chivox.SentenceID = sentenceObj.id;

            turntable.GetComponent<RectTransform>().Rotate(Vector3.zero);
        });
    }

    /// <summary>
    /// 隐藏录音区域
    /// </summary>
    IEnumerator HideRecordPanel()
    {
        Chivox.StartPlayback();
        yield return new WaitForSeconds(2);
        // The turntable unlocks after a two-second playback; on the final sentence isRotate is set
        // again so no spin starts while the next game loads.
        isRotate = false;
        recordPanelCtrl.MoveDown(1f, () =>
        {

            starGroupCtrl.gameObject.SetActive(false);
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
