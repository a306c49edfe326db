/*
 * Runs the dialogue exercise as a game module. Start runs StartGame and then LoadQuestion, which
 * picks one dialogue element, publishes it through DialogueManager and sizes four per-line score
 * lists. After that it initialises the Dialogue list. The record button takes the Chivox sentence
 * ID and text from the selected practice row or from the interchange item, depending on
 * DialogueManager.isPractice, and then starts the voice module. Callback adds the grade to the run
 * score and registers the sentence. ShowScore then stores the per-line scores at sentenceIndex,
 * saves the recording as a WAV and refreshes the score panels.
 */
using FenraRa;
using CP.ProChart;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static FenraRa.AiEngine;

public class DialogueGame : GameModule
{
    public static int sentenceIndex;

    private bool isTimeRun = true;

    public static bool isSelect;

    public static string curSentence;

    public static bool isShowResult = false;



    public DialogueScoreControl dialogueScore;
    List<ElementData> elementDatas = new List<ElementData>();

    public static Transform scoreGroupPanel;

    private AudioController audioController;

    /// <summary>
    /// 重播按钮
    /// </summary>
    public GameObject replayButton;

    /// <summary>
    /// 停止按钮
    /// </summary>
    public GameObject stopButton;

    /// <summary>
    /// 录制按钮
    /// </summary>
    public GameObject recordButton;

    public GameObject modelButton;
    private float recordTime;

    public static bool isRecored;
    private bool isClick;
    private bool isReplay;
    private float replayTime;

    public static float recoredTime;

    private DialogueObj dialogueObj;

    private string id;



    private float runTime = 0f;


    public GameObject scorePanel;

    public static bool IsShow;

    public override void Start()
    {
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
        base.Start();
        isShowResult = false;
        isStartGame = true;
        StartGame();
        //发音说明按钮不显示
        //界面标题不使用数据中文字显示
        gameTopBar.SetTitle("");
        gameTopBar.transform.Find("bar").gameObject.SetActive(false);
        gameTopBar.playExplainButton.gameObject.SetActive(false);
        gameTopBar.goldText.transform.parent.gameObject.SetActive(false);
        // Must follow StartGame, because Dialogue.Init reads the dialogueObj and dialogueStartID
        // set in LoadQuestion.
        Dialogue.Instance.Init();
    }
    /// <summary>
    /// 游戏开始
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        gameTopBar.InitSchedule(0);
        LoadQuestion();
        runTime = 0f;
        aff = false;
    }

    /// <summary>
    /// 加载问题
    /// </summary>
    public override void LoadQuestion()
    {
        base.LoadQuestion();
        // Requests a single Dialogue element; only element 0 is used.
        elementDatas = SetRunElementList(ElementType.Dialogue, 1);
        dialogueObj = Data.FindDialogue(elementDatas[0].id);
        DialogueManager.dialogueStartID = elementDatas[0].id;
        DialogueManager.dialogueObj = dialogueObj;
        // Each list is zero-filled with one slot per line, so sentenceIndex addresses a line
        // directly. A six-line dialogue gives six zeros.
        dialogueScore.wordGrade = new List<int>(new int[dialogueObj.lines.Count]);
        dialogueScore.fluencyOverall = new List<int>(new int[dialogueObj.lines.Count]);
        dialogueScore.integrity = new List<int>(new int[dialogueObj.lines.Count]);
        dialogueScore.accuracy = new List<int>(new int[dialogueObj.lines.Count]);
        dialogueScore.dialogueObj = dialogueObj;

    }


    public override void Update()
    {
        base.Update();
    }

    public void OnModelButtonClicked()
    {

        // Model playback is blocked while audio plays or the voice module reports a click.
        if (!audioController.isPlaying && !CoreEngine.Get.voiceModule.GetComponent<VoiceModule>().isClick)
        {
            if (DialogueManager.currentDialogueContent != null)
            {
                audioController.PlaySound(DialogueManager.currentDialogueContent.GetDialogueSentenceAudio());
                // The pie chart beside the model button is timed to the clip length.
                RecordTools.SetTime(DialogueManager.currentDialogueContent.GetDialogueSentenceAudio().length, modelButton.transform.parent.GetComponent<PieChart>(), delegate ()
                {
                });
            }
        }

    }
    /// <summary>
    /// 录制点击事件
    /// </summary>
    public void OnRecordButtonClicked()
    {
        if (!audioController.isPlaying)
        {
            // Practice mode reads DialogueManager.currentDialogueContent, which
            // DialogueContent.PlayAudio sets.
            if (DialogueManager.isPractice)
            {
                Chivox.SentenceID = DialogueManager.currentDialogueContent.GetDialogueSentenceID();
                Chivox.SentText = DialogueManager.currentDialogueContent.GetDialogueSentence();
            }
            else
            {
                // With no interchange item selected, Chivox keeps whatever sentence ID and text it
                // already had.
                if (DialogueManager.interChangeModule_ItemCtrl != null)
                {
                    Chivox.SentenceID = DialogueManager.interChangeModule_ItemCtrl.GetAudioClipID();
                    Chivox.SentText = DialogueManager.interChangeModule_ItemCtrl.GetDialogueContent();
                }
            }
            CoreEngine.Get.voiceModule.GetComponent<VoiceModule>().onRecordButtonClicked(RecordType.SENTENCE);
            DialogueManager.isRecored = true;
        }
    }
    /// <summary>
    /// 单个句子评测
    /// </summary>
    public void RecordInScorePanel(string id, string con)
    {
        // Unlike OnRecordButtonClicked, this records against the given ID and text without
        // checking whether audio is playing.
        Chivox.SentenceID = id;
        Chivox.SentText = con;
        CoreEngine.Get.voiceModule.GetComponent<VoiceModule>().onRecordButtonClicked(RecordType.SENTENCE);
        DialogueManager.isRecored = true;
    }


    /// <summary>
    /// 回放按钮点击事件
    /// </summary>
    public void OnReplayButtonClicked()
    {
        // Replay needs a started recording for the current row and no click in progress on the
        // voice module.
        if (DialogueManager.isRecored && replayButton != null && !CoreEngine.Get.voiceModule.GetComponent<VoiceModule>().isClick)
        {
            RecordTools.SetTime(recordTime, replayButton.transform.parent.GetComponent<PieChart>(), delegate ()
            {
            });
            CoreEngine.Get.voiceModule.GetComponent<VoiceModule>().onReplayButtonClicked();
        }
    }


    /// <summary>
    /// 回调
    /// </summary>
    public override void Callback()
    {
        base.Callback();
        Debug.Log("总分：" + Chivox.WordGrade);
        // Every callback adds to runScore, including repeat recordings of the same line.
        Data.runTaskData.runScore += Chivox.WordGrade;
        if (element != null)
        {
            element.score = Chivox.WordGrade;
        }
        // Each sentence ID is registered only once; later results for the same ID leave the entry
        // unchanged.
        if (!Data.runData.sentenceDict.ContainsKey(Chivox.SentenceID))
        {
            Data.runData.sentenceDict.Add(Chivox.SentenceID, new SentenceData.SentenceObj()
            {
                id = Chivox.SentenceID,
                sentence = Chivox.SentText
            });
        }

        string sent = null;
        List<WordBankData.WordBankObj.CharaObj> word_score = Chivox.Charalist;
        for (int i = 0; i < word_score.Count; i++)
        {
            sent += Tools.SetTextColor(word_score[i].chara, word_score[i].score);
        }
        ShowScore();
    }

    /// <summary>
    /// Wraps the text in one of three colour tags by score. A score of -1 returns the text
    /// unchanged. Scores at or above wordScoreHigh are tested before scores at or below
    /// wordScoreLow, so the high tag wins if the ranges overlap.
    /// </summary>
    public string SetTextClor(string str, int score)
    {
        if (score == -1)
        {
            return str;
        }
        else if (score >= Constants.wordScoreHigh)
        {
            return "<color=#336633>" + str + "</color>";
        }
        else if (score <= Constants.wordScoreLow)
        {
            return "<color=#ff0033>" + str + "</color>";
        }
        else
        {
            return "<color=#ff6600>" + str + "</color>";
        }
    }

    void ShowScore()
    {
        // sentenceIndex comes from the row last chosen in DialogueContent.PlayAudio.
        dialogueScore.wordGrade[sentenceIndex] = (int)Chivox.WordGrade;
        var clip = Chivox.GetRecordAudio();
        if (clip != null)
        {
            // Records that this line has a saved recording; a repeated line index is not added
            // twice.
            if (!dialogueScore.isHaveRecordAudioDic.ContainsKey(sentenceIndex))
            {
                dialogueScore.isHaveRecordAudioDic.Add(sentenceIndex, true);
            }
            string path = Application.streamingAssetsPath + "/" + Data.loginData.data.account + "/DialogueAudios";
            //文件夹不存在则创建
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            SavWav.Instance.Save(path + "/" + sentenceIndex, clip);
            Debug.Log(clip);
        }
        float grade_sum = 0;
        foreach (var itme in dialogueScore.wordGrade)
        {
            grade_sum += itme;
        }
        dialogueScore.fluencyOverall[sentenceIndex] = Chivox.FluencyOverall;
        dialogueScore.integrity[sentenceIndex] = Chivox.Integrity;
        dialogueScore.accuracy[sentenceIndex] = Chivox.Accuracy;
        if (scoreGroupPanel != null)
        {
            scoreGroupPanel.GetComponent<SentenceScore>().SetScoreText((int)Chivox.WordGrade, Chivox.Accuracy, Chivox.Integrity, Chivox.FluencyOverall);

        }
        // The summary in DialogueScoreControl is refreshed only once isShowResult is set.
        if (isShowResult)
        {
            dialogueScore.SetSent();
        }
        Debug.Log(Chivox.WordGrade + "    " + Chivox.FluencyOverall + "   " + Chivox.Integrity + "  " + Chivox.Accuracy);
        IsShow = true;
    }
}
