/*
 * Drives a sing-along activity through four bars: MainBar plays the intro clip, then TeachBar,
 * RecordBar and FinishBar follow. Content of the form "audio_start_end|..." becomes a list of
 * SenRecord sentence windows on the shared video. In the record phase Update pauses _videoR at
 * each window's end, RecordReady arms the record button for the window length, and a timer stops
 * the recording; RecordStar then awards gold and moves on to the next sentence or to
 * FinishBarInit. In the finish phase, while RecordPlay is true, Update starts each recording when
 * _videoF reaches that window's start, and all recordings are joined into one clip stored under
 * the video name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SingAlongPanel_Explain : MonoBehaviour
{
    public GameObject MainBar;
    public GameObject TeachBar;
    public GameObject RecordBar;
    public GameObject FinishBar;
    private Explain explain;
    private List<SenRecord> _SenRes = new List<SenRecord>();
    // 音频播放组
    public UnityEngine.Video.VideoPlayer _videoT;
    public UnityEngine.Video.VideoPlayer _videoR;
    public UnityEngine.Video.VideoPlayer _videoF;
    public AudioSource RecordSource;
    public AudioClip audioClip;
    // 录音按钮
    public Transform RecordBtn;

    //片头音频
    public AudioClip ex;
    /// <summary>
    /// One sentence window on the video; Count is the recording length in whole seconds, truncated,
    /// e.g. start 3.2 and end 7.9 give 4.
    /// </summary>
    private class SenRecord
    {
        public AudioClip RecClip;
        public AudioClip OrgClip;
        public float StartTime;
        public float EndTime;
        public int Count;
        public SenRecord(AudioClip clip, float start, float end){
            OrgClip = clip;
            RecClip = null;
            StartTime = start;
            EndTime = end;
            Count = (int)(EndTime - StartTime);
        }
    }

    public UnityEngine.Audio.AudioMixer AudioManager;
    private float _recordtime;
    private float _playtime;
    private bool recordLink = false;
    private int _Senindex = 0;
    private SenRecord _PlayRecord;
    private float rec;
    private bool canRecord = false;
    private bool recording = false;
    private int MicSecond;
    private bool _recordplay;
    /// <summary>
    /// Lets the finish-phase playback start each sentence's recording once; reset whenever the
    /// sentence index advances.
    /// </summary>
    private bool isone = true;

    private void Awake()
    {
        Debug.Log(RecordSource.outputAudioMixerGroup.name);
    }

    void Start()
    {

    }

    AudioClip combineClip;
    private void OnEnable()
    {        
        // Listeners are cleared here and re-added by PlayEx only after the intro clip ends, so the
        // start button does nothing during the intro.
        MainBar.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        StartCoroutine(PlayEx());
        MainBar.SetActive(true);
        TeachBar.SetActive(false);
        RecordBar.SetActive(false);
        FinishBar.SetActive(false);
        // Clearing first stops a re-enable from appending a second copy of every sentence.
        _SenRes.Clear();
        loadConent();
        recordLink = false;
    }

    private IEnumerator PlayEx() {
        RecordSource.clip = ex;
        RecordSource.Play();
        yield return new WaitForSeconds(ex.length);
        MainBar.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate {
            MainBar.SetActive(false);
            TeachBar.SetActive(true);
        });
    }

    private void loadConent()
    {
        if (explain == null)
        {
            explain = CoreEngine.Get.gameObject.GetComponent<Explain>();
        }
        Debug.Log(explain.explainItem.content);
        string[] strs = explain.explainItem.content.Split('|');
        _videoT.clip = Tools.LoadVideoClip(explain.explainItem.video);
        _videoR.clip = Tools.LoadVideoClip(explain.explainItem.video);
        _videoF.clip = Tools.LoadVideoClip(explain.explainItem.video);
        for (int i = 0; i < strs.Length; i++)
        {
            // Example: "s01_0.5_4.2" loads clip "s01" and a window from 0.5 to 4.2 seconds;
            // float.Parse uses the current culture's decimal separator.
            string[] vals = strs[i].Split('_');
            _SenRes.Add(new SenRecord(Tools.LoadAudio(vals[0], "word"), float.Parse(vals[1]), float.Parse(vals[2])));
        }
    }

    /// <summary>
    /// Also called by SingVedioCtrl when its teaching video ends with a link other than "Finish".
    /// </summary>
    public void TeachCallBack()
    {
        TeachBar.SetActive(false);
        RecordBar.SetActive(true);
        RecordInit();
    }

    private void RecordInit()
    {
        _Senindex = 0;
        RecordBtn.gameObject.SetActive(false);
        recordLink = true;
        _PlayRecord = _SenRes[_Senindex];
        _videoR.Play();
    }

    private void Update()
    {
        if (recordLink)
        {
            if (_videoR.isPlaying)
            {
                // The video stays paused at the window end until RecordStar plays it on from there
                // for the next sentence.
                if (_videoR.time >= _PlayRecord.EndTime)
                {
                    _videoR.Pause();
                    RecordReady();
                }
            }

            if (canRecord) {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    StartRecord();
                }
            }


            if (recording)
            {
                rec += Time.deltaTime;
                // The fill shows the elapsed share, e.g. 1 second of a 4-second window fills 0.25;
                // recording stops by itself when rec reaches MicSecond.
                RecordBtn.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = rec / MicSecond;
                if (rec >= MicSecond) {
                    StopRecord();
                }
            }
        }

        if (RecordPlay)
        {
            if (_videoF.isPlaying)
            {
                if (_videoF.time >= _PlayRecord.StartTime && isone == true)
                {
                    isone = false;
                    RecordSource.clip = _PlayRecord.RecClip;
                    RecordSource.Play();
                }

                if (_videoF.time >= _PlayRecord.EndTime)
                {
                    RecordSource.clip = null;
                    // Advances only while sentences remain; after the last one the index stays put
                    // and nothing more is started.
                    if (_SenRes.Count - _Senindex > 1)
                    {
                        isone = true;
                        _Senindex++;
                        _PlayRecord = _SenRes[_Senindex]; 
                    }
                }
            }
        }
    }

    public void RecordPauseClick()
    {
        RecordSource.Pause();
    }

    public void RecordPlayClick()
    {
        if (RecordSource.clip != null)
        {
            RecordSource.Play();
        }
    }

    private void RecordReady() {
        rec = 0;
        canRecord = true;
        MicSecond = _PlayRecord.Count;
        RecordBtn.gameObject.SetActive(true);
        RecordBtn.GetChild(0).gameObject.SetActive(true);
        RecordBtn.GetChild(1).gameObject.SetActive(false);
        RecordBtn.GetChild(2).gameObject.SetActive(true);
        RecordBtn.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 0;
    }

    public void StartRecord() {
        if (Microphone.devices.Length == 0) {
            return;
        }
        Microphone.End(null);
        RecordBtn.GetChild(0).gameObject.SetActive(false);
        RecordBtn.GetChild(1).gameObject.SetActive(true);
        RecordBtn.GetChild(2).gameObject.SetActive(false);
        RecordSource.Stop();
        RecordSource.loop = false;
        // Muted so the source, which now holds the live microphone clip, makes no sound;
        // FinishBarInit unmutes it for playback.
        RecordSource.mute = true;

        // Default device, looping buffer of MicSecond seconds at 41100 Hz; ClipCombine builds its
        // joined clip at the same rate.
        audioClip = Microphone.Start(null, true, MicSecond, 41100);
        RecordSource.clip = audioClip;

        while (Microphone.GetPosition(null) <= 0) ;
        recording = true;
    }

    public void StopRecord() {
        recording = false;
        Microphone.End(null);
        _PlayRecord.RecClip = audioClip;
        audioClip = null;
        canRecord = false;
        RecordBtn.gameObject.SetActive(false);
        StartCoroutine(RecordStar());
    }

    /// <summary>
    /// Skipping leaves RecClip null for this sentence; ClipCombine passes over null clips and
    /// finish playback assigns no sound for it.
    /// </summary>
    public void RecordNextClick() {
        canRecord = false;
        RecordBtn.gameObject.SetActive(false);
        RecordBar.transform.GetChild(3).gameObject.SetActive(false);
        StartCoroutine(RecordStar());
    }

    private IEnumerator RecordStar() {
        RecordBar.transform.GetChild(4).gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        // One gold is awarded per sentence, whether it was recorded or skipped.
        StartCoroutine(explain.AddGold(1 , (System.Action)null));
        RecordBar.transform.GetChild(4).gameObject.SetActive(false);
        yield return new WaitForSeconds(3);
        if (_SenRes.Count - _Senindex > 1)
        {
            _Senindex++;
            _PlayRecord = _SenRes[_Senindex];
            _videoR.Play();
        }
        else {
            Debug.Log("结束！");
            FinishBarInit();
        }
    }

    public bool RecordPlay {
        get { return _recordplay; }
        set { _recordplay = value;}
    }

     private void FinishBarInit() {
        recordLink = false;
        RecordPlay = true;
        FinishBar.transform.GetChild(1).gameObject.SetActive(false);
        FinishBar.transform.GetChild(0).gameObject.SetActive(true);
        RecordBar.SetActive(false);
        FinishBar.SetActive(true);
        _Senindex = 0;
        _PlayRecord = _SenRes[_Senindex];
        isone = true;
        RecordSource.mute = false;
        RecordSource.clip = null;
        AudioManager.SetFloat("Record", 20);
        ClipCombine();
     }

    private void ClipCombine() {
        List<float> tempclip1 = new List<float>();

        for (int i = 0; i < _SenRes.Count; i++)
        {
            var clip = _SenRes[i].RecClip;
            if (clip == null)
            {
                continue;
            }
            // GetData fills samples * channels interleaved values, and the clips are appended in
            // sentence order into one list.
            var samples = new float[clip.samples * clip.channels];
            clip.GetData(samples, 0);
            tempclip1.AddRange(samples);
        }
        var newScore = tempclip1.ToArray();
        combineClip = AudioClip.Create(explain.explainItem.video, (newScore.Length) / 1, 1, 41100, false);
        combineClip.SetData(newScore, 0);
        if (Data.runData.singRecords == null)
        {
            Data.runData.singRecords = new Dictionary<string, AudioClip>();
        }
        // Dictionary.Add throws if a clip is already stored under this video name.
        Data.runData.singRecords.Add(explain.explainItem.video, combineClip);
    }
    public void NextButtonClidked()
    {
        FinishBar.SetActive(false);
        ExplainManage.NextExplain(explain.explainItem.P, false);
    }
}
