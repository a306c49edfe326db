/*
 * Builds and runs the end-of-session results screen. It lists each studied word, sentence and
 * optional paragraph with its score, and fills in the pass counts (scores of 60 or more), the
 * title, the elapsed time and a star-based rating image. Start picks one of three builders:
 * HisInit for a stored history record, Init for the TKState.Init flow, and AdInit for other TKData
 * states, which also writes the finished task or review back through TKData. Init and AdInit fill
 * the word and sentence score dictionaries; Callback overwrites entries after a re-recording, and
 * SetLearnMassage and CreatPDF read them to recompute the rating and export a report. Re-recording
 * runs ReadyRecord, then StartRecord, then the engine's Callback, and IsRecord blocks a second
 * start until Callback clears it.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using FenraRa;
using TalnoRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CharaObj = WordBankData.WordBankObj.CharaObj;

/// <summary>
/// Extends GameModule's Start, Update and Callback; the live screen is published through the static
/// Instance during Start, before any list is built.
/// </summary>
public class GameResultCtrl : GameModule
{
    /// <summary>
    /// Maps word text to its score. Callback looks entries up by the recorded text and either
    /// replaces the entry or adds a new one.
    /// </summary>
    private Dictionary<string, float> wordScoreDic = new Dictionary<string, float>();
    /// <summary>
    /// Maps sentence ID (not display text) to its score; the display text is looked up from the ID
    /// wherever it is shown or exported.
    /// </summary>
    private Dictionary<string, float> sentenceScoreDic = new Dictionary<string, float>();
    /// <summary>
    /// Read by SetLearnMassage for the dialogue count and rating; when it is empty, the dialogue
    /// row is hidden.
    /// </summary>
    private Dictionary<string, float> diaogueScoreDic = new Dictionary<string, float>();
    /// <summary>
    /// 元素结果预制体
    /// </summary>
    public Transform SingPrefab;
    /// <summary>
    /// Template row for one result. Each result clones it under the template's own parent, and the
    /// template itself is deactivated first so only the clones show.
    /// </summary>
    public Transform itemPrefab;
    /// <summary>
    /// 录音界面组件
    /// </summary>
    public GameResult_RecordPanelCtrl recordPanelCtrl;
    /// <summary>
    /// 最近一次点击的结果组件
    /// </summary>
    public GameResult_ItemCtrl currentItem;
    /// <summary>
    /// Backing field for Instance, assigned in Start.
    /// </summary>
    private static GameResultCtrl instance;
    public static GameResultCtrl Instance { get => instance; set => instance = value; }

    /// <summary>
    /// Rating image; its sprite is picked from sprite1 to sprite5 by the star count that
    /// StarGroupCtrl.StarsCtrl returns.
    /// </summary>
    public Image scoreImg;
    public Sprite sprite1;
    public Sprite sprite2;
    public Sprite sprite3;
    public Sprite sprite4;
    public Sprite sprite5;
    public Text titleText;
    public Text wordCountText;
    public Text sentenceCountText;
    public Text dialogueCountText;
    public Text essayCountText;
    public Text timeText;
    public StarGroupCtrl starGroupCtrl;
    /// <summary>
    /// Last phoneme chunk list, set by Callback from the evaluation result and by PlayIpaAudio from
    /// the word lookup.
    /// </summary>
    private List<CharaObj> charaObjs;
    /// <summary>回放蒙层对象</summary>
    public GameObject Record_BlockBar;

    /// <summary>
    /// Static, so it must be set before this scene starts. Start reads it to choose HisInit, Update
    /// skips the base update while it is true, and both the finish and back buttons reset it to
    /// false.
    /// </summary>
    public static bool IsHistory = false;

    /// <summary>
    /// Built by CreatPDF and kept in a field so the delayed overwrite-confirm callback still
    /// reaches it.
    /// </summary>
    PDFData pdfData = null;
    public GameObject PrintObj;

    /// <summary>
    /// True from StartRecord until Callback, so repeated record clicks are ignored meanwhile.
    /// </summary>
    private bool IsRecord;
    public GameObject RecordStop;

    /// <summary>
    /// Routes the TKState.Init flow to Init and every other TKData state to AdInit.
    /// </summary>
    private void DisData()
    {
        var data = TKData.State;
        if (data == TKState.Init) Init(); else AdInit();
    }

    /// <summary>
    /// Hides the top bar's gold, explain and pause controls and resets its schedule to 0, then
    /// assigns Instance before choosing a builder. A history view returns right after HisInit, so
    /// DisData never runs for it.
    /// </summary>
    public override void Start()
    {
        base.Start();
        gameTopBar.goldText.transform.parent.gameObject.SetActive(false);
        gameTopBar.playExplainButton.gameObject.SetActive(false);
        gameTopBar.pauseButton.gameObject.SetActive(false);
        gameTopBar.InitSchedule(0);
        Instance = this;

        if (IsHistory)
        {
            Instance.HisInit();
            return;
        }
        Instance.DisData();
    }

    /// <summary>
    /// The base per-frame update only runs for a live session, never while a history record is
    /// shown.
    /// </summary>
    public override void Update()
    {
        if (!IsHistory)
        {
            base.Update();
        }
    }

    /// <summary>
    /// Builds the list from TKData run data for review and other non-Init states. Words come first,
    /// then sentences, then an optional phonics paragraph, and row numbers run on across the
    /// sections. Each section adds its scores into one sum and its size into all, which gives the
    /// star average. It then uploads either the review or the task result and writes the title and
    /// duration.
    /// </summary>
    public void AdInit()
    {
        itemPrefab.gameObject.SetActive(false);
        SingPrefab.gameObject.SetActive(false);
        // Every step needs runData; when it is null, only the duration log below runs and the
        // texts keep their scene values.
        if (Data.runData != null)
        {
            string title;
            int index = 0;
            float sumScore = 0;
            int all = 0;
            int wordCount = 0;
            int sentenceCount = 0;

            // Word scores are copied into wordScoreDic so that Callback and SetLearnMassage can
            // update the rating later.
            Dictionary<string, float> lastScoreDic = TKData.Instance.RunData_Words;
            if (lastScoreDic.Count > 0)
            {
                foreach (KeyValuePair<string, float> kv in lastScoreDic)
                {
                    wordScoreDic.Add(kv.Key, kv.Value);
                    sumScore += kv.Value;
                    // A score of 60 or more counts as learned. For example, scores 80, 40 and 65
                    // give "2/3".
                    if (kv.Value >= 60)
                        wordCount++;
                    Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
                    obj.gameObject.SetActive(true);
                    obj.GetComponent<GameResult_ItemCtrl>().Init(kv.Key, index + 1, ElementType.Word, kv.Value);
                    index++;
                    // Rebuilding each row at once and the parent after each section keeps later
                    // rows and the scroll content sized correctly within the same frame.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                }
                all += lastScoreDic.Count;
                wordCountText.text = wordCount + "/" + lastScoreDic.Count;
            }
            else
            {
                wordCountText.transform.parent.gameObject.SetActive(false);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());

            // The same dictionary variable is reused for sentence run data, whose keys are
            // sentence IDs.
            lastScoreDic = TKData.Instance.RunData_Sens;
            if (lastScoreDic.Count > 0)
            {
                foreach (KeyValuePair<string, float> kv in lastScoreDic)
                {
                    sentenceScoreDic.Add(kv.Key, kv.Value);
                    sumScore += kv.Value;
                    if (kv.Value >= 60)
                        sentenceCount++;
                    Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
                    obj.gameObject.SetActive(true);
                    // BookTool.GetSents turns the ID into display text, and the ID is passed last
                    // so the row can report it for re-recording.
                    obj.GetComponent<GameResult_ItemCtrl>().Init(BookTool.GetSents(kv.Key), index + 1, ElementType.Sentence, kv.Value, kv.Key);
                    index++;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                }
                all += lastScoreDic.Count;
                sentenceCountText.text = sentenceCount + "/" + lastScoreDic.Count;
            }
            else
            {
                sentenceCountText.transform.parent.gameObject.SetActive(false);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());

            // No dialogue data is built here, so its count row is always hidden.
            dialogueCountText.transform.parent.gameObject.SetActive(false);

            // In phonics mode, a task with a paragraph adds one more row. The paragraph counts as
            // one item in the average and shows "1/1".
            if (TKData.IsPhonics)
            {
                if (Data.runData.NowTask.Study.HasP)
                {
                    Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
                    obj.gameObject.SetActive(true);
                    obj.GetComponent<GameResult_ItemCtrl>().Init(Data.runData.NowTask.GetPar(), index + 1, ElementType.Paragraph, Data.runData.NowTask.Study.Pdata.score, Data.runData.NowTask.Study.Pdata.id);
                    LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                    essayCountText.text = "1/1";
                    sumScore += Data.runData.NowTask.Study.Pdata.score;
                    all++;
                }
                else
                {
                    essayCountText.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                essayCountText.transform.parent.gameObject.SetActive(false);
            }


            LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());

            // The average over all items goes to StarsCtrl. For example, words 80 and 40 plus one
            // sentence at 90 give a sum of 210 over 3 items, so 70 is passed in.
            int star = starGroupCtrl.StarsCtrl((float)sumScore / all, true);
            // Star counts 0 and 1 share sprite1; any other count leaves the sprite unchanged.
            switch (star)
            {
                case 0:
                    scoreImg.sprite = sprite1;
                    break;
                case 1:
                    scoreImg.sprite = sprite1;
                    break;
                case 2:
                    scoreImg.sprite = sprite2;
                    break;
                case 3:
                    scoreImg.sprite = sprite3;
                    break;
                case 4:
                    scoreImg.sprite = sprite4;
                    break;
                case 5:
                    scoreImg.sprite = sprite5;
                    break;
            }

            // The review path pushes the run data into the review records, uploads them, and
            // titles the screen as the daily review.
            if (TKData.State == TKState.Review)
            {
                TKData.Instance.FeedReviewRunData();
                TKData.Instance.UpReview();
                title = "每日复习";

                // The stored times are Windows file times in UTC (100-nanosecond ticks since 1601)
                // and are converted to local time for display.
                DateTime startTime = DateTime.FromFileTimeUtc(Data.runTaskData.startTime).ToLocalTime();
                DateTime endTime = DateTime.FromFileTimeUtc(Data.runTaskData.endTime).ToLocalTime();

                // Twelve-hour text: hours above 12 are shown minus 12, and only the start's
                // A.M./P.M. label is printed. For example, a start at 14:05:09 and an end at
                // 15:00:00 give "P.M.02:05:09~03:00:00".
                if (startTime.Hour <= 12)
                {
                    titleText.text = title + " " + startTime.Year + "/" + startTime.Month + "/" + startTime.Day + " " + "A.M." +
                        startTime.Hour.ToString("00") + ":" + startTime.Minute.ToString("00") + ":" + startTime.Second.ToString("00") + "~" +
                        (endTime.Hour <= 12 ? endTime.Hour.ToString("00") : Mathf.Abs(endTime.Hour - 12).ToString("00")) + ":" + endTime.Minute.ToString("00") + ":" + endTime.Second.ToString("00");
                }
                else
                {
                    titleText.text = title + " " + startTime.Year + "/" + startTime.Month + "/" + startTime.Day + " " + "P.M." +
                        Mathf.Abs(startTime.Hour - 12).ToString("00") + ":" + startTime.Minute.ToString("00") + ":" + startTime.Second.ToString("00") + "~" +
                        Mathf.Abs(endTime.Hour - 12).ToString("00") + ":" + endTime.Minute.ToString("00") + ":" + endTime.Second.ToString("00");
                }

                // Only the minute and second components are shown, and seconds are not
                // zero-padded, so 1 min 5 s reads "1:5" and 42 s reads "0:42".
                TimeSpan span = endTime - startTime;
                if (span.Minutes > 0)
                {
                    timeText.text = span.Minutes + ":" + span.Seconds;
                }
                else
                {
                    timeText.text = "0:" + span.Seconds;
                }

            }
            else
            {
                // Marks the current task as done and stamps its end time before saving it.
                TaskData taskData2 = Data.runData.NowTask;
                taskData2.EndTime = Tools.GetTimeStamp(true);
                taskData2.State = true;
                // The task score is the truncated average; for example, 212 over 3 items gives 70.
                // With no items, the score is 0.
                if (all != 0)
                    taskData2.Score = (int)((float)sumScore / all);
                else
                    taskData2.Score = 0;
                // FeedNowTaskData runs first so the later uploads carry the finished task. In the
                // Today state, the matching today entry also gets the times, score and is_study =
                // 1, and is uploaded.
                TKData.Instance.FeedNowTaskData();
                if (TKData.State == TKState.Today)
                {
                    TodayDataItem tdi = TKData.Instance.GetToday(taskData2);
                    if (tdi != null)
                    {
                        tdi.start_time = taskData2.StartTime;
                        tdi.end_time = taskData2.EndTime;
                        tdi.score = taskData2.Score;
                        tdi.is_study = 1;
                    }
                    TKData.Instance.UpTodayData();
                }
                TKData.Instance.UpTaskData();

                // The title is built from the task's book, level and unit.
                title = taskData2.GetBook() + " " + taskData2.GetLevel() + " " + taskData2.GetUnit();

                // EndTime is stamped again after the uploads, so the displayed end time is this
                // second stamp.
                taskData2.EndTime = Tools.GetTimeStamp(true);
                DateTime startTime = Tools.GetDateTime(taskData2.StartTime);
                DateTime endTime = Tools.GetDateTime(taskData2.EndTime);

                if (startTime.Hour <= 12)
                {
                    titleText.text = title + " " + startTime.Year + "/" + startTime.Month + "/" + startTime.Day + " " + "A.M." +
                        startTime.Hour.ToString("00") + ":" + startTime.Minute.ToString("00") + ":" + startTime.Second.ToString("00") + "~" +
                        (endTime.Hour <= 12 ? endTime.Hour.ToString("00") : Mathf.Abs(endTime.Hour - 12).ToString("00")) + ":" + endTime.Minute.ToString("00") + ":" + endTime.Second.ToString("00");
                }
                else
                {
                    titleText.text = title + " " + startTime.Year + "/" + startTime.Month + "/" + startTime.Day + " " + "P.M." +
                        Mathf.Abs(startTime.Hour - 12).ToString("00") + ":" + startTime.Minute.ToString("00") + ":" + startTime.Second.ToString("00") + "~" +
                        Mathf.Abs(endTime.Hour - 12).ToString("00") + ":" + endTime.Minute.ToString("00") + ":" + endTime.Second.ToString("00");
                }

                TimeSpan span = endTime - startTime;
                if (span.Minutes > 0)
                {
                    timeText.text = span.Minutes + ":" + span.Seconds;
                }
                else
                {
                    timeText.text = "0:" + span.Seconds;
                }
            }
        }
           
        // Logs the duration text whichever branch ran.
        Debug.Log("耗时：" + timeText.text);
    }

    /// <summary>
    /// Builds the list for the TKState.Init flow. It uses the element scores in Data.runTaskData,
    /// keyed by Data.runData's word list and sentence dictionary, then adds a phonics paragraph row
    /// and sung-recording rows. SetLearnMassage then sets the counts and the rating from the
    /// dictionaries filled here.
    /// </summary>
    public void Init()
    {
        itemPrefab.gameObject.SetActive(false);
        SingPrefab.gameObject.SetActive(false);
        if (Data.runTaskData != null)
        {
            // The default title is "TK" plus the book ID. IDs containing "TKA" use the characters
            // at positions 3 and 4 as book and unit, so "TKA25" gives "TKA B2 U5". Class mode uses
            // the task's version string instead.
            string title = "TK" + Data.BookID;

            if (Data.BookID.Contains("TKA"))
            {
                title = "TKA B" + Data.BookID[3].ToString() + " U" + Data.BookID[4].ToString();
            }
            else if (Director.inType == Director.InType.Class)
            {
                title = Data.runTaskData.version;
            }

            DateTime startTime = DateTime.FromFileTimeUtc(Data.runTaskData.startTime).ToLocalTime();
            DateTime endTime = DateTime.FromFileTimeUtc(Data.runTaskData.endTime).ToLocalTime();

            // Same 12-hour scheme as AdInit, but with no space between the date and the A.M./P.M.
            // label.
            titleText.text = title + " " + startTime.Year + "/" + startTime.Month + "/" + startTime.Day +
                (startTime.Hour <= 12 ? "A.M." : "P.M.") + (startTime.Hour <= 12 ? startTime.Hour.ToString("00") : Mathf.Abs(startTime.Hour - 12).ToString("00")) + ":" + startTime.Minute.ToString("00") + ":" + startTime.Second.ToString("00") + "~" +
                (endTime.Hour <= 12 ? endTime.Hour.ToString("00") : Mathf.Abs(endTime.Hour - 12).ToString("00")) + ":" + endTime.Minute.ToString("00") + ":" + endTime.Second.ToString("00");

            //item显示
            int num = 0;
            foreach (string world in Data.runData.wordList)
            {
                // A word already in the dictionary is skipped, so a repeated word in the list gets
                // only one row.
                if (!wordScoreDic.ContainsKey(world))
                {
                    ElementData data = Data.runTaskData.ElementData(world, ElementType.Word);
                    // A word with no element data is logged and gets no row.
                    if (data == null)
                    {
                        Debug.Log("缺少单词：" + world);
                    }
                    else
                    {
                        // In class mode, elements scoring 0 or less get no row and stay out of the
                        // dictionary, so they do not count in the rating.
                        if (Director.inType == Director.InType.Class && data.score <= 0) continue;
                        Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
                        obj.gameObject.SetActive(true);
                        wordScoreDic.Add(world, data.score);
                        obj.GetComponent<GameResult_ItemCtrl>().Init(world, num + 1, ElementType.Word, data.score);
                        num++;
                        LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                    }
                }
            }
            
            LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());
            // Sentence keys are IDs. The row shows sentence.Value.sentence, and the ID is kept for
            // re-recording and for the dictionary.
            foreach (KeyValuePair<string, SentenceData.SentenceObj> sentence in Data.runData.sentenceDict)
            {
                if (!sentenceScoreDic.ContainsKey(sentence.Key))
                {
                    ElementData data = Data.runTaskData.ElementData(sentence.Key, ElementType.Sentence);
                    if (data == null)
                    {
                        Debug.Log("缺少句子：" + sentence.Key + "   " + sentence.Value);
                    }
                    else
                    {
                        if (Director.inType == Director.InType.Class && data.score <= 0) continue;
                        Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
                        obj.gameObject.SetActive(true);
                        sentenceScoreDic.Add(sentence.Key, data.score);
                        obj.GetComponent<GameResult_ItemCtrl>().Init(sentence.Value.sentence, num + 1, ElementType.Sentence, data.score,sentence.Key);
                        num++;
                        LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                    }
                }
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());

            // The paragraph score is not stored in any dictionary; SetLearnMassage adds it into
            // the average separately when phonics mode is on.
            if (TKData.IsPhonics)
            {
                if (Data.runData.NowTask.Study.HasP)
                {
                    Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
                    obj.gameObject.SetActive(true);
                    obj.GetComponent<GameResult_ItemCtrl>().Init(Data.runData.NowTask.GetPar(), num + 1, ElementType.Paragraph, Data.runData.NowTask.Study.Pdata.score, Data.runData.NowTask.Study.Pdata.id);
                    LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                    essayCountText.text = "1/1";
                }
                else
                {
                    essayCountText.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                essayCountText.transform.parent.gameObject.SetActive(false);
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());
            // Sung recordings are cloned from SingPrefab, carry on the row numbering, and take no
            // part in the counts or the rating. The first child's first and second Text children
            // get the number and the key, and the clip goes to the row's AudioSource.
            if (Data.runData.singRecords != null)
            {
                foreach (KeyValuePair<string, AudioClip> content in Data.runData.singRecords)
                {
                    Transform obj = Instantiate(SingPrefab, SingPrefab.parent);
                    obj.gameObject.SetActive(true);
                    obj.GetChild(0).GetChild(0).GetComponent<Text>().text = (num + 1) + ".";
                    obj.GetChild(0).GetChild(1).GetComponent<Text>().text = content.Key;
                    obj.GetComponentInChildren<AudioSource>().clip = content.Value;
                    num++;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                }
                LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());
            }
        }

        // Computed outside the null check, so a missing task gives a zero span, shown as "0:0".
        TimeSpan span = Data.runTaskData != null ? DateTime.FromFileTimeUtc(Data.runTaskData.endTime) - DateTime.FromFileTimeUtc(Data.runTaskData.startTime) : TimeSpan.Zero;
        if (span.Minutes > 0)
        {
            timeText.text = span.Minutes + ":" + span.Seconds;
        }
        else
        {
            timeText.text = "0:" + span.Seconds;
        }

        // A null type makes SetLearnMassage recount every category and set the stars.
        SetLearnMassage();
        Debug.Log("耗时：" + timeText.text);
    }

    /// <summary>
    /// Builds a read-only view of TKData's current history record. The score dictionaries stay
    /// empty here, so a re-recording only changes the stars of that row.
    /// </summary>
    public void HisInit()
    {
        itemPrefab.gameObject.SetActive(false);
        SingPrefab.gameObject.SetActive(false);

        HisDataItem hdi = TKData.Instance.NowHisData;
        titleText.text = TKData.Instance.GetHisName(hdi);

        // The duration comes from the record's own start and end stamps, in the same
        // minutes:seconds form.
        TimeSpan ts = Tools.GetDateTime(hdi.end_time) - Tools.GetDateTime(hdi.start_time);
        if (ts.Minutes > 0)
        {
            timeText.text = ts.Minutes + ":" + ts.Seconds;
        }
        else
        {
            timeText.text = "0:" + ts.Seconds;
        }

        int index = 0;
        float sumScore = 0;
        int all = 0;
        int wordCount = 0;
        int sentenceCount = 0;

        if (hdi.word_score.Count != 0)
        {
            foreach (HisWordData word in hdi.word_score)
            {
                sumScore += word.score;
                // Only passing items get a row, but every score goes into the sum and the item
                // count. For example, words at 90, 50 and 70 give two rows, "2/3", and 210 over 3.
                if (word.score >= 60)
                {
                    wordCount++;
                    Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
                    obj.gameObject.SetActive(true);
                    obj.GetComponent<GameResult_ItemCtrl>().Init(word.word, index + 1, ElementType.Word, word.score);
                    index++;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                }
            }
            all += hdi.word_score.Count;
            wordCountText.text = wordCount + "/" + hdi.word_score.Count;
        }
        else
        {
            wordCountText.transform.parent.gameObject.SetActive(false);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());

        if (hdi.sentence_score.Count != 0)
        {
            foreach (HisSenData sentence in hdi.sentence_score)
            {
                sumScore += sentence.score;
                if (sentence.score >= 60)
                {
                    sentenceCount++;
                    Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
                    obj.gameObject.SetActive(true);
                    // If the sentence lookup throws, the ID is logged and the cloned row stays
                    // visible without content.
                    try
                    {
                        obj.GetComponent<GameResult_ItemCtrl>().Init(BookTool.GetHisSents(sentence.sentcence), index + 1, ElementType.Word, sentence.score);
                    }
                    catch (Exception)
                    {
                        Debug.Log("ID" + sentence.sentcence);
                    }

                    index++;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
                }
            }
            all += hdi.sentence_score.Count;
            sentenceCountText.text = sentenceCount + "/" + hdi.sentence_score.Count;
        }
        else
        {
            sentenceCountText.transform.parent.gameObject.SetActive(false);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());

        // Only the first stored essay is shown, and it counts as one item with "1/1".
        if (hdi.essay_score.Count > 0)
        {
            HisEssayData play = hdi.essay_score[0];
            Transform obj = Instantiate(itemPrefab, itemPrefab.parent);
            obj.gameObject.SetActive(true);
            obj.GetComponent<GameResult_ItemCtrl>().Init(BookTool.GetPpar(play.id), index + 1, ElementType.Paragraph, play.score, play.id);
            LayoutRebuilder.ForceRebuildLayoutImmediate(obj.GetComponent<RectTransform>());
            essayCountText.text = "1/1";
            sumScore += play.score;
            all++;
        }
        else
        {
            essayCountText.transform.parent.gameObject.SetActive(false);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(itemPrefab.parent.GetComponent<RectTransform>());
        // History records carry no dialogue data, so that row is always hidden.
        dialogueCountText.transform.parent.gameObject.SetActive(false);

        // Same star-to-sprite mapping as in AdInit, driven by the history average.
        int star = starGroupCtrl.StarsCtrl((float)sumScore / all, true);
        switch (star)
        {
            case 0:
                scoreImg.sprite = sprite1;
                break;
            case 1:
                scoreImg.sprite = sprite1;
                break;
            case 2:
                scoreImg.sprite = sprite2;
                break;
            case 3:
                scoreImg.sprite = sprite3;
                break;
            case 4:
                scoreImg.sprite = sprite4;
                break;
            case 5:
                scoreImg.sprite = sprite5;
                break;
        }
        Debug.Log("耗时：" + timeText.text);
    }


    /// <summary>
    /// Runs after the voice engine has scored a re-recording of currentItem. It updates the row's
    /// stars and the matching dictionary entry, recolors a sentence, recomputes every count and the
    /// rating, plays back the recording, and unlocks StartRecord. It depends on ReadyRecord having
    /// set SentText and SentenceID for this item.
    /// </summary>
    public override void Callback()
    {
        base.Callback();
        currentItem.SetStars(Chivox.WordGrade);
        if (currentItem.GetElementType() == ElementType.Word)
        {
            // Words are keyed by the text ReadyRecord stored, which matches the row content used
            // as the key in Init and AdInit.
            wordScoreDic[Chivox.SentText] = Chivox.WordGrade;
        }
        else if (currentItem.GetElementType() == ElementType.Sentence)
        {
            sentenceScoreDic[Chivox.SentenceID] = Chivox.WordGrade;
            // The grade is also written back into runTaskData, so later reads of the task data see
            // the new sentence score.
            Data.runTaskData.ElementData(Chivox.SentenceID, ElementType.Sentence).score = Chivox.WordGrade;

            ChangeText();
        }
        // A null type recomputes all categories, so the overall stars reflect the new score.
        SetLearnMassage();
        charaObjs = Chivox.Charalist;
        recordPanelCtrl.SetStar(Chivox.WordGrade);
        AudioController.Instance.PlaySound(Chivox.GetRecordAudio());
        IsRecord = false;
        RecordStop.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the sentence as rich text with each evaluated chunk colored by score. The method
    /// walks the text one character at a time and, at each position, takes as many characters as
    /// the next chunk has. If they match, it wraps them through SetTextClor and jumps past them;
    /// otherwise it copies the single character. For example, the text "Hi Tom." with chunks "Hi"
    /// and "Tom" colors "Hi", copies the space, colors "Tom" and copies ".".
    /// </summary>
    private void ChangeText()
    {
        List<CharaObj> list = Chivox.Charalist;
        string text = null;
        StringBuilder sb = new StringBuilder();
        // With no chunk list, an empty string is sent to the panel.
        if (list != null && list.Count > 0)
        {
            List<CharaObj> _sentence = new List<CharaObj>();
            _sentence.AddRange(list);
            // A copy of the list is consumed as chunks match, leaving the engine's list intact.
            // Every "Ollie" in the text is replaced by "Olly" before matching.
            text = Chivox.SentText.Replace("Ollie", "Olly");
            int count = 0;
            for (int i = 0; i < text.Length; i += 1)
            {
                if (_sentence.Count > 0)
                {
                    try
                    {
                        // ToCharArray throws when the chunk would run past the end of the text.
                        // The catch then discards the output so far and rebuilds it from the
                        // chunks alone, colored in order, without the unmatched characters.
                        char[] chars = text.ToCharArray(i, _sentence[0].chara.Length);
                        string part = string.Join("", chars);
                        if (JudeStr(part, _sentence[0].chara))
                        {
                            sb.Append(SetTextClor(part, _sentence[0].score, count));
                            i = i + _sentence[0].chara.Length - 1;
                            _sentence.RemoveAt(0);
                            count += 1;
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        Debug.Log("匹配失败");
                        Debug.Log(text);
                        Debug.Log(_sentence[0].chara);
                        sb.Clear();
                        for (int j = 0; j < list.Count; j += 1)
                        {
                            sb.Append(SetTextClor(list[j].chara, list[j].score, j));
                        }
                        break;
                    }
                }
                // Reached when no chunk matched at this position, or when all chunks are used up,
                // so the remaining punctuation and spaces are copied as they are.
                sb.Append(text[i]);
            }
        }
        recordPanelCtrl.SetSentenceWithColor(sb.ToString());
    }

    /// <summary>
    /// Compares two strings after lowercasing and removing everything except a to z and 0 to 9,
    /// spaces included, so "Tom," matches "tom".
    /// </summary>
    private bool JudeStr(string s1, string s2)
    {
        return Regex.Replace(s1.ToLower(), @"[^a-zA-Z0-9]", "").Trim().Equals(Regex.Replace(s2.ToLower(), @"[^a-zA-Z0-9]", "").Trim());
    }

    /// <summary>
    /// With a type, it recounts only that category and rates from it alone. With null, it recounts
    /// words, sentences and dialogue, adds the phonics paragraph when there is one, and rates from
    /// the combined average. For example, words {80, 50} and one sentence at 90 give 220 over 3
    /// items, so about 73.3 is passed to StarsCtrl. An empty category hides its row instead.
    /// </summary>
    public void SetLearnMassage(ElementType? elementType = null)
    {
        float wordScore = 0;
        int count = 0;
        switch (elementType)
        {
            case ElementType.Word:
                if (wordScoreDic.Count != 0)
                {
                    wordCountText.text = GetLearnCount(wordScoreDic) + "/" + wordScoreDic.Count;
                    wordScore = GetScore(wordScoreDic);
                    count = wordScoreDic.Count;
                }
                else
                {
                    wordCountText.transform.parent.gameObject.SetActive(false);
                }
                break;
            case ElementType.Sentence:
                if (sentenceScoreDic.Count != 0)
                {
                    sentenceCountText.text = GetLearnCount(sentenceScoreDic) + "/" + sentenceScoreDic.Count;
                    wordScore = GetScore(sentenceScoreDic);
                    count = sentenceScoreDic.Count;
                }
                else
                {
                    sentenceCountText.transform.parent.gameObject.SetActive(false);
                }
                break;
            case ElementType.Dialogue:
                if (diaogueScoreDic.Count != 0)
                {
                    dialogueCountText.text = GetLearnCount(diaogueScoreDic) + "/" + diaogueScoreDic.Count;
                    wordScore = GetScore(diaogueScoreDic);
                    count = diaogueScoreDic.Count;
                }
                else
                {
                    dialogueCountText.transform.parent.gameObject.SetActive(false);
                }
                break;
            case null:
                if (wordScoreDic.Count != 0)
                {
                    wordCountText.text = GetLearnCount(wordScoreDic) + "/" + wordScoreDic.Count;
                    wordScore += GetScore(wordScoreDic);
                    count += wordScoreDic.Count;
                }
                else
                {
                    wordCountText.transform.parent.gameObject.SetActive(false);
                }
                if (sentenceScoreDic.Count != 0)
                {
                    sentenceCountText.text = GetLearnCount(sentenceScoreDic) + "/" + sentenceScoreDic.Count;
                    wordScore += GetScore(sentenceScoreDic);
                    count += sentenceScoreDic.Count;
                }
                else
                {
                    sentenceCountText.transform.parent.gameObject.SetActive(false);
                }
                if (diaogueScoreDic.Count != 0)
                {
                    dialogueCountText.text = GetLearnCount(diaogueScoreDic) + "/" + diaogueScoreDic.Count;
                    wordScore += GetScore(diaogueScoreDic);
                    count += diaogueScoreDic.Count;
                }
                else
                {
                    dialogueCountText.transform.parent.gameObject.SetActive(false);
                }

                // Reads the paragraph score from the live run data each time, so this path needs
                // Data.runData to be set.
                if (TKData.IsPhonics)
                {
                    if (Data.runData.NowTask.Study.HasP)
                    {
                        essayCountText.text = "1/1";
                        wordScore += Data.runData.NowTask.Study.Pdata.score;
                        count++;
                    }
                    else
                    {
                        essayCountText.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    essayCountText.transform.parent.gameObject.SetActive(false);
                }
                break;
            default:
                break;
        }
       
        Debug.Log("[掌握分数]-->" + wordScore);
        Debug.Log("[类型数量]-->" + count);
        int star = starGroupCtrl.StarsCtrl((float)wordScore / count, true);
        // Star counts outside 0 to 5 hit default and keep the current sprite.
        switch (star)
        {
            default:
                break;
            case 0:
                scoreImg.sprite = sprite1;
                break;
            case 1:
                scoreImg.sprite = sprite1;
                break;
            case 2:
                scoreImg.sprite = sprite2;
                break;
            case 3:
                scoreImg.sprite = sprite3;
                break;
            case 4:
                scoreImg.sprite = sprite4;
                break;
            case 5:
                scoreImg.sprite = sprite5;
                break;
        }
    }

    /// <summary>
    /// 每日复习存储
    /// </summary>
    private void SaveReviewData()
    {
        foreach (KeyValuePair<string, float> kv in wordScoreDic)
        {
            TKData.Instance.GetReviewData(kv.Key).score = (int)kv.Value;
        }
        foreach (KeyValuePair<string, float> kv in sentenceScoreDic)
        {
            TKData.Instance.GetReviewData(kv.Key).score = (int)kv.Value;
        }

        TKData.Instance.UpReview();
    }
    /// <summary>
    /// 互动课存储
    /// </summary>
    private void SaveTaskData()
    {
        TaskData taskData2 = TKData.Instance.NowData;
    }

    /// <summary>
    /// Sums all scores in the dictionary and logs each key and score; an empty dictionary gives 0.
    /// </summary>
    public float GetScore(Dictionary<string, float> dic)
    {
        float sum = 0;
        foreach (KeyValuePair<string, float> kv in dic)
        {
            sum += kv.Value;
            Debug.Log(kv.Key + "分数：" + kv.Value);
        }
        return sum;
    }

    /// <summary>
    /// Counts the entries scoring 60 or more, the same pass mark the builders use.
    /// </summary>
    public int GetLearnCount(Dictionary<string, float> dic)
    {
        int count = 0;
        foreach (KeyValuePair<string, float> kv in dic)
        {
            if (kv.Value >= 60)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Opens the record panel for currentItem and stores the keys Callback will use. Sentences also
    /// pass their ID and set SentenceID. Every type sets SentText to the row content, which is the
    /// key for word scores.
    /// </summary>
    public void ReadyRecord()
    {
        recordPanelCtrl.gameObject.SetActive(true);
        recordPanelCtrl.gameObject.SetActive(true);

        if (currentItem.GetElementType() == ElementType.Word)
        {
            recordPanelCtrl.SetContent(currentItem.GetContent(), currentItem.GetElementType(), currentItem.GetScore());
        }
        else if (currentItem.GetElementType() == ElementType.Sentence)
        {
            recordPanelCtrl.SetContent(currentItem.GetContent(), currentItem.GetElementType(), currentItem.GetScore(), currentItem.GetSentenceID());
            Chivox.SentenceID = currentItem.GetSentenceID();
        }
        Chivox.SentText = currentItem.GetContent();
    }

    /// <summary>
    /// Sentence rows record in sentence mode, and all other types use the default mode. The stop
    /// control stays visible until Callback hides it.
    /// </summary>
    public void StartRecord()
    {
        if (IsRecord) return;
        if (currentItem.GetElementType() == ElementType.Sentence)
        {
            CoreEngine.Get.voiceModule.onRecordButtonClicked(AiEngine.RecordType.SENTENCE);
        }
        else
        {
            CoreEngine.Get.voiceModule.onRecordButtonClicked();
        }
        IsRecord = true;
        RecordStop.SetActive(true);
    }

    /// <summary>音素读音</summary>
    public void PlayIpaAudio()
    {
        // Looks up the current word's phoneme list and plays its sounds in order; a null list is
        // only logged.
        charaObjs = Data.FindStudentWord(currentItem.GetContent()).ipaList;
        if (charaObjs != null)
        {
            StartCoroutine(PlayAudio(charaObjs));
        }
        else
            Debug.Log("NUL!");
    }
    /// <summary>音素反馈协程</summary>
    IEnumerator PlayAudio(List<CharaObj> charaObjs)
    {
        // The block bar covers the screen for the whole sequence. Each found clip plays and then
        // waits its length plus 0.5 s; a clip that fails to load is skipped without a wait.
        Record_BlockBar.SetActive(true);
        foreach (CharaObj temp in charaObjs)
        {
            AudioClip clip = Tools.LoadAudio(temp.chara, "ipa");
            if (clip != null)
            {
                AudioController.Instance.PlaySound(clip);
                yield return new WaitForSeconds(clip.length + 0.5f);
            }
        }
        Record_BlockBar.SetActive(false);
    }
    /// <summary>单词读音</summary>
    public void PlayWordAudio()
    {
        // Hyphens become spaces, so each part is played separately. If the last character of the
        // last word is not a letter from a to z, every occurrence of that character is removed
        // from the last word. For example, "ice-cream!" plays "ice" and then "cream".
        string[] words = currentItem.GetContent().Replace("-", " ").Split(' ');

        char _yin = words[words.Length - 1].ToLower()[words[words.Length - 1].Length - 1];
        if (_yin < 'a' || _yin > 'z')
        {
            words[words.Length - 1] = words[words.Length - 1].Replace(_yin, ' ').Trim();
        }

        StartCoroutine(PlayAudio(words));
    }
    /// <summary>单词播放协程</summary>
    IEnumerator PlayAudio(string[] words)
    {
        // An empty array plays nothing and never shows the block bar. A missing clip is logged and
        // the next word plays at once.
        if (words.Length != 0)
        {
            Record_BlockBar.SetActive(true);
            for (int i = 0; i < words.Length; i += 1)
            {
                AudioClip clip = Tools.LoadAudio(words[i], "word");
                if (clip != null)
                {
                    AudioController.Instance.PlaySound(clip);
                    yield return new WaitForSeconds(clip.length + 0.5f);
                }
                else
                {
                    Debug.Log("无单词音频------>" + words[i]);
                }
            }
            Record_BlockBar.SetActive(false);
        }
    }
    /// <summary>
    /// Plays the clip held by the record panel.
    /// </summary>
    public void PlayAudio()
    {
        AudioController.Instance.PlaySound(recordPanelCtrl.GetAudioClip());
    }

    /// <summary>
    /// The panel stays open while the voice module reports a click in progress.
    /// </summary>
    public void CloseRecordPanel()
    {
        if (!CoreEngine.Get.voiceModule.isClick)
        {
            recordPanelCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 结果界面完成学习回到APP或是BOOK
    /// </summary>
    public void OnFinishButtonClicked()
    {
        // History views and non-Init states clear the phonics and history flags and return to the
        // main scene. The Init flow uploads first and only finishes the study and loads "App" in
        // the upload callback.
        if (IsHistory || TKData.State != TKState.Init)
        {
            TKData.IsPhonics = false;
            IsHistory = false;
            TKSceneManager.Get.LoadTalnoRexMain();
            return;
        }
        UpWebData(delegate {
            Data.FinishStudy();
            SceneManager.LoadScene("App");
        });
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    public void OnBackButtonClicked()
    {
        // Clears the history flags, then routes by entry type: Book and Dictionary go back to
        // "Prepare", Class takes the same upload-then-"App" path as the finish button, and other
        // types stay here.
        if (IsHistory)
        {
            IsHistory = false;
            TKData.IsPhonics = false;
        }
        switch (Director.inType)
        {
            case Director.InType.Book:
                SceneManager.LoadScene("Prepare");
                break;
            case Director.InType.Dictionary:
                SceneManager.LoadScene("Prepare");
                break;
            case Director.InType.Class:
                UpWebData(delegate
                {
                    Data.FinishStudy();
                    SceneManager.LoadScene("App");
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the text unchanged for a score of -1. Otherwise it wraps the text in a link tagged
    /// with the chunk index and a color. The high bound is tested first (green), then the low bound
    /// (red), and anything between is orange.
    /// </summary>
    public string SetTextClor(string str, int score, int index)
    {
        if (score == -1)
        {
            return str;
        }
        else if (score >= Constants.wordScoreHigh)
        {
            return "<link=\"" + index + "\"><color=#33ff33>" + str + "</color></link>";
        }
        else if (score <= Constants.wordScoreLow)
        {
            return "<link=\"" + index + "\"><color=#ff0033>" + str + "</color></link>";
        }
        else
        {
            return "<link=\"" + index + "\"><color=#ff6600>" + str + "</color></link>";
        }
    }

    /// <summary>
    /// 报告生成存pdf
    /// </summary>
    public void CreatPDF()
    {
        // Builds the report from the current screen state, so it must run after a builder has
        // filled the texts and dictionaries. The title rule matches Init, but here the A.M./P.M.
        // label comes after the time range.
        pdfData = new PDFData(Data.loginData.data.username);
        string title = "TK" + Data.BookID;
        DateTime startTime, endTime;

        if (Data.BookID.Contains("TKA"))
        {
            title = "TKA B" + Data.BookID[3].ToString() + " U" + Data.BookID[4].ToString();
        }
        else if (Director.inType == Director.InType.Class)
        {
            title = Data.runTaskData.version;
        }

        pdfData.unit = title;
        startTime = DateTime.FromFileTimeUtc(Data.runTaskData.startTime).ToLocalTime();
        endTime = DateTime.FromFileTimeUtc(Data.runTaskData.endTime).ToLocalTime();
        pdfData.date = startTime.Year + "/" + startTime.Month + "/" + startTime.Day;
        pdfData.time = (startTime.Hour <= 12 ? startTime.Hour.ToString("00") : Mathf.Abs(startTime.Hour - 12).ToString("00"))
             + ":" + startTime.Minute.ToString("00") + ":" + startTime.Second.ToString("00") + "~" +
             (endTime.Hour <= 12 ? endTime.Hour.ToString("00") : Mathf.Abs(endTime.Hour - 12).ToString("00"))
             + ":" + endTime.Minute.ToString("00") + ":" + endTime.Second.ToString("00") + " " + (startTime.Hour <= 12 ? "A.M." : "P.M.");

        // The count and duration fields are copied from the on-screen texts, not recomputed.
        pdfData.data1 = wordCountText.text;
        pdfData.data2 = sentenceCountText.text;
        pdfData.data3 = timeText.text;
        float sumScore = 0;
        int sumCount;
        foreach (KeyValuePair<string, float> kv in wordScoreDic)
        {
            pdfData.Scores.Add(kv.Key, kv.Value);
            sumScore += kv.Value;
        }
        foreach (KeyValuePair<string, float> kv in sentenceScoreDic)
        {
            // Sentences are listed under their display text from sentenceDict; an ID not found
            // there is left out of the scores and the sum.
            if (Data.runData.sentenceDict.ContainsKey(kv.Key))
            {
                pdfData.Scores.Add(Data.runData.sentenceDict[kv.Key].sentence, kv.Value);
                sumScore += kv.Value;
            }
        }

        sumCount = sentenceScoreDic.Count + wordScoreDic.Count;
        // The sum is truncated before integer division; for example, 215.5 over 3 items gives 215
        // / 3 = 71.
        pdfData.score = sumCount > 0 ? (int)sumScore / sumCount : 0;

        // The file goes on the desktop, named after the user, the date and the start time, with
        // "/" and ":" replaced by "-". For example, a date of "Y/M/D" becomes "Y-M-D" and
        // "09:30:00" becomes "09-30-00".
        pdfData.path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), pdfData.name
            + "_" + pdfData.date.Replace("/", "-") + "_" + pdfData.time.Split('~')[0].Replace(":", "-") + ".pdf");
        // When the file already exists, a hint is shown and the PDF is only created through its
        // callback; otherwise it is created right away.
        if (File.Exists(pdfData.path))
        {
            GlobalDetection.Get.PDFHint(delegate { GameResultPrint.Get.CreatGamePDF(pdfData); });
        }
        else
        {
            GameResultPrint.Get.CreatGamePDF(pdfData);
        }
    }
}
