/*
 * Runs a read-aloud exercise for a task's sentences. They are joined into one paragraph that is
 * shown, played from stored clips and sent to the recording service as the reference text.
 * GameInit registers SetState, SetTime and Callback with GlobalRecordMark; SetState and SetTime
 * drive the countdown ring, which Update shrinks until it stops the recording itself. When scoring
 * finishes, Callback shows star ratings for overall, integrity, accuracy and fluency, stores the
 * overall score, recolors each scored word in the paragraph and enables playback of the recording.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using TalnoRex;
using UnityEngine;
using UnityEngine.UI;

public class PGameManager : GameModule
{
    public Text Content;
    public string _ReText;

    /// <summary>
    /// 星星级别
    /// </summary>
    public GameObject AllStars;
    /// <summary>
    /// 流利度星级
    /// </summary>
    public GameObject Star_F;
    /// <summary>
    /// 准确度星级
    /// </summary>
    public GameObject Star_A;
    /// <summary>
    /// 完整度星级
    /// </summary>
    public GameObject Star_I;
    /// <summary>
    /// 播放原音
    /// </summary>
    public Button Btn_Play;
    /// <summary>
    /// 录音
    /// </summary>
    public Button Btn_Record;
    /// <summary>
    /// 回放
    /// </summary>
    public Button Btn_Playback;

    List<AudioClip> _Clips;
    AudioSource _Source;

    public Image Plan_record;
    Image Plan_play;
    Image Plan_back;

    public AudioClip starClip;

    private Coroutine Cor_play;
    private Coroutine Cor_playback;

    private bool IsRecord;
    private float RecordTime;
    private float _conTime;

    /// <summary>
    /// Playback is disabled until a recording has been scored. The two indicator images are the
    /// first children of the play and playback buttons.
    /// </summary>
    void GameInit()
    {
        TalnoRex.GlobalRecordMark.Get.Init(SetState, SetTime, Callback);
        Content.text = "";
        _ReText = "";
        AllStars.SetActive(false);
        Star_F.transform.parent.gameObject.SetActive(false);
        Star_A.transform.parent.gameObject.SetActive(false);
        Star_I.transform.parent.gameObject.SetActive(false);
        Btn_Playback.interactable = false;
        _Clips = new List<AudioClip>();
        _Source = GetComponent<AudioSource>();
        Plan_play = Btn_Play.transform.GetChild(0).GetComponent<Image>();
        Plan_back = Btn_Playback.transform.GetChild(0).GetComponent<Image>();
    }

    /// <summary>
    /// Sets up the bar, gold and progress directly and loads the paragraph instead of calling
    /// base.Start.
    /// </summary>
    public override void Start()
    {
        Time.timeScale = 1f;
        CreateGameBar();
        UpdateGold(false);
        UpdateProgressBar();
        Director.game = this;
        useTime = 0f;
        afg = 0;
        LoadData();
       
    }

    void LoadData()
    {
        GameInit();
        foreach (TalnoRex.StudyItem item in Data.runData.NowTask.Study.Sentences)
        {
            // Each sentence adds its text plus a newline and its clip in the same order, so Onplay
            // plays the clips in text order.
            _ReText += TalnoRex.BookTool.GetSents(item.id) + "\n";
            _Clips.Add(Tools.LoadPAudio(item.id));
        }
        Content.text= _ReText;

    }


    /// <summary>
    /// Stars follow the score thresholds 20, 40, 60, 80 and 90, giving 0 to 5; a score of 75 passes
    /// three of them and lights three stars. Child i of the group lights its first child when i is
    /// below that count.
    /// </summary>
    void ShowStar(GameObject stars,int score)
    {
        int im = 0;
        if(score>=20)
        {
            im++;
            if (score >= 40)
            {
                im++;
                if (score >= 60)
                {
                    im++;
                    if (score >= 80)
                    {
                        im++;
                        if (score >= 90)
                        {
                            im++;
                        }
                    }
                }
            }
           
        }
        for (int i = 0; i < stars.transform.childCount; i++)
        {
            stars.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(i < im);
        }
       

    }

    public void PlayAudio()
    {
        // Started by method name, and the handle is kept so StopAudio can stop it.
        Cor_play = StartCoroutine("Onplay");
    }

    /// <summary>
    /// Stops both the sentence playback and the recording playback and hides their indicators, so
    /// only one sound uses _Source.
    /// </summary>
    public void StopAudio()
    {
        if(Cor_play!=null)
        {
            StopCoroutine(Cor_play);
            Cor_play = null;
        }

        if (Cor_playback != null)
        {
            StopCoroutine(Cor_playback);
            Cor_playback = null;
        }
        _Source.Stop();
        Plan_play.gameObject.SetActive(false);
        Plan_back.gameObject.SetActive(false);
    }

    IEnumerator Onplay()
    {
        Plan_play.gameObject.SetActive(true);
        foreach (var item in _Clips)
        {
            _Source.clip = item;
            _Source.Play();
            yield return new WaitForSeconds(item.length);
        }
        Plan_play.gameObject.SetActive(false);
    }

    /// <summary>
    /// 录音
    /// </summary>
    public void OnRecord()
    {
        // Playback is stopped first so the clip does not keep playing over the recording.
        StopAudio();

        TalnoRex.GlobalRecordMark.Get.StartRecord(_ReText, FenraRa.AiEngine.RecordType.PARAGRAPH);

    }

    public void OnStopRecord()
    {
        TalnoRex.GlobalRecordMark.Get.StopRecord();

    }

    public void Callback()
    {
        ShowScore();
        Btn_Playback.interactable = true;
    }

    void ShowScore()
    {
        PRecordData pdata = TalnoRex.GlobalRecordMark.Get.ParData;

        AllStars.SetActive(true);
        Star_F.transform.parent.gameObject.SetActive(true);
        Star_A.transform.parent.gameObject.SetActive(true);
        Star_I.transform.parent.gameObject.SetActive(true);
        ShowStar(AllStars, pdata.overall);
        ShowStar(Star_I, pdata.integrity);
        ShowStar(Star_A, pdata.accuracy);
        ShowStar(Star_F, pdata.fluency.overall);

        _Source.clip = starClip;
        _Source.Play();
        TalnoRex.TKData.Instance.SetRunData(StudyData.StudyState.paragraph, Data.runData.NowTask.Study.Pdata.id, pdata.overall);
        StringBuilder builder = new StringBuilder();
        List<PWordItem> words = new List<PWordItem>();
        foreach (PWordList item in pdata.details)
        {
            words.AddRange(item.words);
        }


        string strs = _ReText;
        // Walks the paragraph one character at a time, trying the next scored word at each
        // position. On a match the word is appended, colored by its score, and i jumps past it;
        // otherwise the character is copied. For "Hi, Tom." with the words Hi and Tom, "Hi"
        // matches at 0, then ", T" and " To" fail and each copies one character, and "Tom" matches
        // at 4.
        for (int i = 0; i < strs.Length; i++)
        {
            if (words.Count > 0)
            {
                try
                {
                    // ToCharArray throws when the word would run past the end of the text, which
                    // sends control to the fallback below.
                    char[] chars = strs.ToCharArray(i, words[0].text.Length);
                    string s = string.Join("", chars);
                    if (JudeStr(s, words[0].text))
                    {
                        builder.Append(SetTextColor(s, words[0].score));
                        i += words[0].text.Length - 1;
                        words.RemoveAt(0);
                        continue;
                    }
                }
                catch (Exception)
                {
                    Debug.Log("匹配失败");
                    Debug.Log(strs);
                    Debug.Log(words[0].text);
                    Content.text = "";
                    // The fallback replaces the text with each character from Chivox.Charalist,
                    // colored by its own score, and skips the word walk.
                    foreach (var item in Chivox.Charalist)
                    {
                        Content.text += SetTextColor(item.chara, item.score);
                    }
                    return;
                }

            }
            builder.Append(strs[i]);
        }
        Content.text = builder.ToString();

    }

    //去掉特殊字符
    bool JudeStr(string s1,string s2)
    {
        // Lowercases both strings and strips everything but letters and digits, so "Tom." equals
        // "tom".
        return Regex.Replace(s1.ToLower(), "[^a-zA-Z0-9]", "").Trim().Equals(Regex.Replace(s2.ToLower(), "[^a-zA-Z0-9]", "").Trim());
    }
    string SetTextColor(string str, int score)
    {
        // A score of -1 leaves the text uncolored. Otherwise high scores are green, scores below
        // the low mark red and the rest orange, all as rich-text color tags.
        if (score == -1)
        {
            return str;
        }
        if (score >= Constants.wordScoreHigh)
        {
            return ("<color=" + "#33ff33" + ">" + str + "</color>");

        }
        else if (score < Constants.wordScoreLow)
        {
            return ("<color=" + "#ff0033" + ">" + str + "</color>");
        }
        else
        {
            return ("<color=" + "#ff6600" + ">" + str + "</color>");
        }
     }
    /// <summary>
    /// 回放
    /// </summary>
    public void PlayBack()
    {

        TalnoRex.GlobalRecordMark.Get.PlayBack(_Source);
        Plan_back.gameObject.SetActive(true);

        // The indicator is hidden after the length of the clip now on _Source.
        Cor_playback= StartCoroutine(TimeOverAction(_Source.clip.length, () => { Plan_back.gameObject.SetActive(false); }));
    }

    IEnumerator TimeOverAction(float time, System.Action action = null)
    {
        yield return new WaitForSeconds(time);
        action?.Invoke();
    }



    public void OverGame()
    {
        StopAudio();
        TalnoRex.GlobalRecordMark.Get.CancelRecord();
        TKSceneManager.Get.LoadGameResult();
    }



    /// <summary>
    /// Keeps the full time as the denominator for the ring's fill.
    /// </summary>
    public void SetTime(float _time)
    {
        RecordTime = _time;
        _conTime = _time;
    }

    public void SetState(bool _isRecord)
    {
        IsRecord = _isRecord;
        // While recording, the record button is hidden and the ring starts full.
        Plan_record.fillAmount = IsRecord ? 1 : 0;
        Plan_record.gameObject.SetActive(_isRecord);
        Btn_Record.gameObject.SetActive(!_isRecord);
    }

    public override void Update()
    {
        base.Update();
        // The ring's fill is remaining time over total time, so 3 of 10 seconds left gives 0.3,
        // and the recording is stopped once time runs out.
        if(IsRecord)
        {
            RecordTime -= Time.deltaTime;
            Plan_record.fillAmount = RecordTime / _conTime;
            if(RecordTime<=0)
            {
                OnStopRecord();
            }
        }
    }
}
