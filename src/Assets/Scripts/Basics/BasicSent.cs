/*
 * Runs a read-aloud sentence exercise in which the learner records each sentence, gets it scored,
 * and is sent to practice weak words when the score is low. Start opens the screen and calls
 * StartGame, which loads the sentence list and shows the first item through NextElement and Init.
 * OnButtonClicked plays the model audio and then starts a timed recording. Callback then reads the
 * Chivox results and picks the next step: pass, practice a single word, replay all the words, or
 * unlock the next sentence. The state that drives this is shared through isWord, isRecord,
 * isClick, recordNum, wordNum and wordRecordNum.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine.UI;
using TMPro;
using CP.ProChart;
using FenraRa;
using RecordType = FenraRa.AiEngine.RecordType;

/// <summary>
/// Each item index points into the parallel lists elementDatas and sentenceObjs. elementIndex is
/// advanced right after an item is shown, so while an item is on screen it is one past that item's
/// index.
/// </summary>
public class BasicSent : GameModule
{
    private List<ElementData> elementDatas = new List<ElementData>();
    private List<SentenceData.SentenceObj> sentenceObjs = new List<SentenceData.SentenceObj>();

    private int elementIndex;

    private ElementData elementData;
    private SentenceData.SentenceObj sentenceObj;
    public TextMeshProUGUI sentText;
    public GameObject wordBars;
    public GameObject recordButton;
    public GameObject stopButton;
    public GameObject modelButton;
    public GameObject replayButton;
    public StarGroupCtrl starGroupCtrl;
    public GameObject startObj;

    private string sentTextNow;
    private string wordTextNow;

    private ScoreItm[] barCharts;
    private AudioController audioController;

    /// <summary>
    /// Seconds of the current recording, counted in Update while isRcord is set.
    /// onReplayButtonClicked uses this value as the length of the replay timer.
    /// </summary>
    private float recordTime1;
    private bool isRcord;
    /// <summary>
    /// Set while a recording, model playback or replay timer is running, so that none of them can
    /// start on top of another.
    /// </summary>
    private bool isClick;

    private float recordSentTime;
    /// <summary>
    /// Set from the moment a recording is asked for until Callback or a failed start clears it.
    /// This keeps OnButtonClicked from starting a second recording.
    /// </summary>
    private bool isRecord;
    private bool isNext;
    /// <summary>
    /// Counts sentence recordings scored above zero on the current item. The value 1 triggers word
    /// practice, 2 triggers the word replay, and 3 or more unlocks the next button and the per-word
    /// audio on click.
    /// </summary>
    private int recordNum;

    public List<WordBankData.WordBankObj.CharaObj> wordScoreList;
    public bool isWord;
    private int wordNum;
    /// <summary>
    /// Attempts on the word at wordNum. It is reset whenever the weak-word search moves to a
    /// different index.
    /// </summary>
    private int wordRecordNum;
    public AudioClip[] audioClips;
    public GameObject greadImage;

    public Button nextSentenceButton;

    public override void Start()
    {
        wordBars.SetActive(false);
        starGroupCtrl.Init();
        starGroupCtrl.gameObject.SetActive(false);
        nextSentenceButton.gameObject.SetActive(false);
        isNext = false;
        // Setup waits for the screen cover to open and the explanation to finish (the explanation
        // is shown when Data.isPlayed is false). Only then are the score bars and audio controller
        // cached and the game started. The true flag on GetComponentsInChildren also finds the
        // bars while wordBars is hidden.
        purdahCtrl.Open(() =>
        {
            StartCoroutine(PlayGameExplain(!Data.isPlayed, () =>
            {
                base.Start();

                gameTopBar.SetTitle("");
                barCharts = wordBars.GetComponentsInChildren<ScoreItm>(true);
                audioController = gameObject.GetComponent<AudioController>();
                StartGame();
            }));
        });
    } 

    public override void Update()
    {
        base.Update();

        if (isRcord)
        {
            recordTime1 += Time.deltaTime;
        }
    }

    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
    }

    public override void EndGame()
    { 
        base.EndGame();
        
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();
        recordTime1 = 0;
        wordBars.SetActive(false);
        // elementIndex is not reset here, so it is 0 only on the first load.
        elementDatas = SetRunElementList(ElementType.Sentence, 5);
        sentenceObjs = GetSentenceDataList(elementDatas);
        gameTopBar.InitSchedule(elementDatas.Count);

        NextElement(elementIndex);
    }

    protected override void NextElement(int num)
    {
        base.NextElement(num);
        Init();

        elementIndex += 1;
    }

    public void Init()
    {
        isNext = false;
        recordNum = 0;
        greadImage.SetActive(false);
        // The item shown is the one at elementIndex. NextElement adds one afterwards, which is why
        // later code uses elementIndex - 1 for the current item.
        elementData = elementDatas[elementIndex];
        sentenceObj = sentenceObjs[elementIndex];
        Debug.Log("[new list]");
        wordScoreList = new List<WordBankData.WordBankObj.CharaObj>();
        sentTextNow = sentenceObj.sentence;
        string[] strs = sentTextNow.Split(' ');
        // The recording length grows by half a second per word past two. For example, 6 words
        // gives 2 + 4 × 0.5 = 4 seconds. A single word gives 1.5 seconds, which
        // onRecordButtonClicked raises to 10.
        recordSentTime = 2f + (strs.Length - 2) * 0.5f;

        sentText.text = sentTextNow;
        isRecord = false;

        isWord = false;
        nextSentenceButton.gameObject.SetActive(false);
        wordBars.SetActive(false);
        starGroupCtrl.Init();
        starGroupCtrl.gameObject.SetActive(false);
    }

    public override void onOkButtonClicked()
    {
        base.onOkButtonClicked();
    }

    public void onNextSentenceButtonClicked()
    {

        if (isNext)
        {
            // After the last item, elementIndex equals the list count. The final scores are then
            // shown and play moves on to the next game.
            if (elementIndex >= elementDatas.Count)
            {
                gameTopBar.SetSchedule(elementDatas.Count, scoreList);

                StartCoroutine(NextGame(0));
            }
            else
            {
                NextElement(elementIndex);
            }
        }
    }

    public void OnButtonClicked()
    {
        if (!isRecord)
        {
            nextSentenceButton.gameObject.SetActive(false);
            isNext = false;
            isRecord = true;
            // In word mode only the text is set; the sentence ID is passed only when a whole
            // sentence is scored.
            if (isWord)
            {
                Chivox.SentText = wordTextNow;
            }
            else
            {
                Chivox.SentText = sentTextNow;
                Chivox.SentenceID = sentenceObj.id;
            }
            StartCoroutine(OnClickItem());
        }
    }

    /// <summary>
    /// Plays the model audio and then records automatically. A word waits its clip length plus 2
    /// seconds, while a sentence waits just its clip length. If no clip loads, recording starts at
    /// once.
    /// </summary>
    private IEnumerator OnClickItem()
    {
        if (isWord)
        {
            AudioClip audioClip1 = Tools.LoadAudio(wordTextNow, "word");
            if (audioClip1 != null)
            {
                soundPlayer.PlaySound(audioClip1);

                //等待音频播放
                yield return new WaitForSeconds(audioClip1.length + 2f);
            }

            //如果单词播放系统未报错,应该自动开始录音
            onRecordButtonClicked(RecordType.WORD);

        }
        else
        {
            AudioClip audioClip1 = Tools.LoadAudio(sentenceObj.id, "sentence");
            if (audioClip1 != null)
            {
                soundPlayer.PlaySound(audioClip1);

                //等待音频播放
                yield return new WaitForSeconds(audioClip1.length);
            }

            //如果句子播放系统未报错,应该自动开始录音
            onRecordButtonClicked(RecordType.SENTENCE);
        }
    }

    public override void FlagDone()
    {
        base.FlagDone();
        EndGame();
    }

    public void JudgeAnswer(string answer)
    {
        onWrongAnswer();
    }

    public override void Callback()
    {
        base.Callback();
        if (!isWord)
        {
            // A grade of zero or below counts as a failed take. It plays audioClips[1] and
            // re-records the sentence without adding to recordNum.
            if (Chivox.WordGrade > 0)
            {
                recordNum += 1;
                barCharts[0].SetScote(Chivox.Accuracy, 100);
                barCharts[1].SetScote(Chivox.FluencyOverall, 100);
                wordScoreList = new List<WordBankData.WordBankObj.CharaObj>();
                for (int i = 0; i < Chivox.Charalist.Count; i++)
                {
                    wordScoreList.Add(Chivox.Charalist[i]);
                }
                SetSentText();
                starGroupCtrl.gameObject.SetActive(true);
                Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
                Data.runTaskData.runScore += Chivox.WordGrade;
                if (!Data.runData.sentenceDict.ContainsKey(sentenceObj.id))
                {
                    Data.runData.sentenceDict.Add(sentenceObj.id, sentenceObj);
                }
                // The current item's slot is elementIndex - 1. For the first sentence elementIndex
                // is already 1, so the grade goes to scoreList[0], and a retake overwrites that
                // slot instead of appending.
                if ((elementIndex - 1) < scoreList.Count)
                {
                    scoreList[elementIndex - 1] = Chivox.WordGrade;
                }
                else
                {
                    scoreList.Add(Chivox.WordGrade);
                }
                elementData.score = Chivox.WordGrade;

                UpdateGold(true);
                wordBars.SetActive(true);

                // A grade of 85 or more passes the sentence at once. Otherwise the action depends
                // on how many scored takes there have been: after the first, drill the first weak
                // word or retake the sentence; after the second, play every scored word and
                // retake; after the third, allow moving on.
                if (Chivox.WordGrade >= 85)
                {
                    audioController.PlaySound(audioClips[0]);

                    greadImage.SetActive(true);
                    StartCoroutine(CloseTime(audioClips[0].length, () =>
                    {
                        greadImage.SetActive(false);
                    }));
                    nextSentenceButton.gameObject.SetActive(true);
                    isNext = true;
                }
                else
                {
                    if (recordNum == 1)
                    {
                        wordNum = GetWordNum();
                        Debug.Log("[wordNum]" + wordNum);

                        if (wordNum >= 0)
                        {
                            isWord = true;
                            isRecord = false;
                            wordTextNow = wordScoreList[wordNum].chara;
                            SetSentText(wordNum);
                            OnButtonClicked();
                        }
                        else
                        {
                            isRecord = false;
                            isWord = false;
                            SetSentText();
                            OnButtonClicked();
                        }
                    }
                    else if (recordNum == 2)
                    {
                        StartCoroutine(AllWordAduio(() =>
                        {
                            isRecord = false;
                            OnButtonClicked();
                        }));
                    }
                    else
                    {
                        nextSentenceButton.gameObject.SetActive(true);
                        isNext = true;
                        isRecord = false;
                    }

                }

            }
            else
            {
                AudioClip audioClip = audioClips[1];
                audioController.PlaySound(audioClip);
                StartCoroutine(CloseTime(audioClip.length, () => { 
                        isRecord = false;
                        OnButtonClicked(); }));
            }
        }
        else
        {
            // Stores the word grade, then looks for the next weak word. The search stays on the
            // same index for the first three tries and then starts one past it. For example, if
            // wordNum is 2 and it is still weak, tries 1 and 2 return 2 again, and after try 3 the
            // search starts at 3. Earlier words are never revisited.
            wordScoreList[wordNum].score = (int)Chivox.WordGrade;
            //同一个词读了三次还不过关，就去练下一个词
            wordRecordNum += 1;
            int num = GetWordNum(wordRecordNum < 3 ? wordNum : wordNum + 1);
            if (num != wordNum)
            {
                wordRecordNum = 0;
            }
            wordNum = num;
            if (wordNum >= 0)
            {
                isWord = true;
                isRecord = false;
                wordTextNow = wordScoreList[wordNum].chara;
                SetSentText(wordNum);
                OnButtonClicked();
            }
            else
            {
                isRecord = false;
                isWord = false;
                SetSentText();
                OnButtonClicked();
            }
        }

    }

    /// <summary>
    /// Compares two strings while ignoring case and any character that is not a letter or digit, so
    /// "Tom." equals "tom".
    /// </summary>
    private bool JudeStr(string s1, string s2)
    {
        return Regex.Replace(s1.ToLower(), "[^a-zA-Z0-9]", "").Trim()
            .Equals(Regex.Replace(s2.ToLower(), "[^a-zA-Z0-9]", "").Trim());
    }

    /// <summary>
    /// Rebuilds the sentence as rich text by walking it one character at a time. At each position
    /// it tries to match the next unmatched scored word over a substring of that word's length. A
    /// match is colored by score, made bold when its match count equals num, and then skipped past.
    /// Characters that match nothing, such as spaces and commas, are copied unchanged.
    /// </summary>
    public void SetSentText(int num = -1)
    {
        StringBuilder result = new StringBuilder();
        List<WordBankData.WordBankObj.CharaObj> woList = new List<WordBankData.WordBankObj.CharaObj>();
        woList.AddRange(wordScoreList);
        int norNum = 0;
        for (int i = 0; i < sentTextNow.Length; i++)
        {
            //判断匹配
            if (woList.Count > 0)
            {
                try
                {
                    // ToCharArray throws when fewer characters remain than the word's length, and
                    // that sends control to the catch block below.
                    char[] cs = sentTextNow.ToCharArray(i, woList[0].chara.Length);
                    string str1 = string.Join("", cs);
                    if (JudeStr(str1, woList[0].chara))
                    {
                        //匹配成功
                        if (norNum == num)
                        {
                            result.Append("<B>" + SetTextClor(str1, woList[0].score) + "</B>");
                        }
                        else
                        {
                            result.Append(SetTextClor(str1, woList[0].score));
                        }

                        norNum++;

                        i += (woList[0].chara.Length - 1);
                        woList.RemoveAt(0);
                        continue;
                    }
                }
                catch (Exception)
                {
                    // On a failed substring read, the whole text is replaced by every scored word
                    // colored and joined with no separator between them.
                    Debug.Log("单词匹配出现问题");
                    string str1 = null;
                    norNum = 0;
                    for (int j = 0; j < wordScoreList.Count; j++)
                    {
                        if (j == num)
                        {
                            str1 = str1 + "<B>" + SetTextClor(wordScoreList[j].chara, wordScoreList[j].score) + "</B>";
                        }
                        else
                        {
                            str1 += SetTextClor(wordScoreList[j].chara, wordScoreList[j].score);
                        }
                    }

                    sentText.text = str1;
                    return;

                }
            }

            //没有匹配
            result.Append(sentTextNow[i]);
        }

        sentText.text = result.ToString();
        
    }

    /// <summary>
    /// Returns the first index at or after start whose score lies between 0 and
    /// Constants.wordScoreLow, or -1 if there is none. A score of -1 marks an unscored word and is
    /// skipped.
    /// </summary>
    public int GetWordNum(int start = 0)
    {
        int result = -1;
        for (int i = start; i < wordScoreList.Count; i++)
        {
            if (wordScoreList[i].score >= 0 && wordScoreList[i].score <= Constants.wordScoreLow)
            {
                result = i;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Clicking a linked word plays its audio only after at least three scored sentence takes on
    /// this item.
    /// </summary>
    public void onTextClicked(string pId, string pLink, Vector3 pVector3)
    {
        Debug.Log($"{pId}:{pLink}");
        if (recordNum >= 3)
        {
            AudioClip audioClip = Tools.LoadAudio(pId, "word");
            audioController.PlaySound(audioClip);
        }
    }

    /// <summary>
    /// Unscored words (-1) stay plain. Scored words get one of three colors by range and are
    /// wrapped in a link whose id is the word itself, which onTextClicked receives as pId.
    /// </summary>
    public string SetTextClor(string str, int score)
    {
        if (score == -1)
        {
            return str;
        }

        if (score >= Constants.wordScoreHigh)
        {
            return "<link=\"" + str + "\"><color=#33ff33>" + str + "</color></link>";
        }
        else if (score <= Constants.wordScoreLow)
        {
            return "<link=\"" + str + "\"><color=#ff0033>" + str + "</color></link>";
        }

        return "<link=\"" + str + "\"><color=#ff6600>" + str + "</color></link>";
    }

    public void onRecordButtonClicked(RecordType recordType)
    {
        if (!isClick)
        {
            // Without a microphone, a dialog is shown and isRecord is cleared so that a later
            // click can try again.
            if (Microphone.devices.Length == 0)
            {
                CoreEngine.Get.ConfirmDialog("Microphone not detected. Please make sure it's connected to your PC.",
                    () =>
                    {
                        CoreEngine.Get.confirmDialog.SetActive(false);
                    },
                    () =>
                    {
                    }, false);
                isRecord = false;
                return;
            }
            startObj.SetActive(false);
            CoreEngine.Get.voiceModule.IsCalculating = true;
            recordButton.SetActive(false);
            stopButton.SetActive(true);

            recordTime1 = 0;
            isRcord = true;
            isClick = true;
            // Raises any length under 2 seconds to 10, which covers the 1.5-second result that a
            // one-word sentence gets from Init.
            if (recordSentTime < 2)
            {
                recordSentTime = 10f;
            }
            nextSentenceButton.gameObject.SetActive(false);
            isNext = false;
            if (isWord)
            {
                // A word recording always gets a fixed 2-second window. In both modes the timer
                // calls onStopButtonClicked when it runs out.
                RecordTools.SetTime(2f, stopButton.transform.parent.GetComponent<PieChart>(), onStopButtonClicked);
                Chivox.StartRecord(wordTextNow, recordType, 2);

            }
            else
            {
                RecordTools.SetTime(recordSentTime, stopButton.transform.parent.GetComponent<PieChart>(), onStopButtonClicked);
                Chivox.StartRecord(sentTextNow, recordType, recordSentTime);
            }
        }
        else
        {
            // A recording that is refused because another timer is running clears isRecord, so the
            // request can be made again.
            isRecord = false;
        }
    }

    /// <summary>
    /// Runs both from the timer and from the stop button. It clears isRcord, which freezes
    /// recordTime1 for replay, and releases isClick.
    /// </summary>
    public void onStopButtonClicked()
    {
        recordButton.SetActive(true);
        stopButton.SetActive(false);

        isRcord = false;
        isClick = false;
        startObj.SetActive(true);
        RecordTools.StopTime();
        Chivox.StopRecord();
    }

    public void onModelButtonClicked()
    {
        if (!isClick)
        {
            audioController.PlaySentenceAudio(sentenceObj.id);

            isClick = true;
            // The timer length is read from the clip that PlaySentenceAudio has just set up, so
            // the two calls must stay in this order.
            RecordTools.SetTime(audioController.soundPlayer.clip.length, modelButton.transform.parent.GetComponent<PieChart>(), () =>
            {
                isClick = false;
            });
        }
    }

    public void onReplayButtonClicked()
    {
        // Replay is allowed only once something has been recorded and no other timer is running.
        if (recordTime1 > 0 && !isClick && replayButton!=null)
        {
            isClick = true;
            RecordTools.SetTime(recordTime1, replayButton.transform.parent.GetComponent<PieChart>(), () =>
            {
                isClick = false;
            });
            Chivox.StartPlayback();
        }
    }

    #region 操作面板事件

    /// <summary>
    /// 暂停游戏按钮事件
    /// </summary>
    public override void onPauseButtonClicked()
    {
        base.onPauseButtonClicked();
    }

    /// <summary>
    /// 继续游戏按钮的点击事件
    /// </summary>
    public override void onContinueButtonClicked()
    {
        base.onContinueButtonClicked();
    }
    public override void onCorrectAnswer()
    {
        //调用父类的方法
        base.onCorrectAnswer();

    }
    public override void onWrongAnswer()
    {
        //调用父类的方法
        base.onWrongAnswer();

    }
    //得到游戏结果的方法
    public override void onResultsGot()
    {
        base.onResultsGot();
    }

    /// <summary>
    /// Waits the given number of seconds and then runs the optional action.
    /// </summary>
    protected IEnumerator CloseTime(float time, Action action = null)
    {
        yield return new WaitForSeconds(time);
        action?.Invoke();
    }
    
    /// <summary>
    /// Plays the audio of each scored word in order, with half a second between clips. It then
    /// waits 0.1 seconds and runs the action, which Callback uses to start the next sentence take.
    /// </summary>
    protected IEnumerator AllWordAduio(Action action = null)
    {

        for (int i = 0; i < wordScoreList.Count; i++)
        {
            if (wordScoreList[i].score >= 0)
            {
                AudioClip audioClip1 = Tools.LoadAudio(wordScoreList[i].chara, "word");
                audioController.PlaySound(audioClip1);
                if (audioClip1 != null)
                {
                    yield return new WaitForSeconds(audioClip1.length + 0.5f);
                }
            }
        }
        //等待整个单词播报结束
        yield return new WaitForSeconds(0.1f);
        action?.Invoke();
    }

    #endregion
}
