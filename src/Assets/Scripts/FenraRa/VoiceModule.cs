/*
 * Runs one pronunciation-practice widget: it plays a model word sound, records the learner through
 * Chivox with a pie-chart countdown, replays the recording, and shows and stores the returned
 * score. isClick is a shared lock that model playback, recording and replay each set, so only one
 * of them starts at a time; CloseTime, the stop handler or a timer callback clears it. While
 * _isRecording is true, Update adds up elapsed time, and onStopButtonClicked copies that into
 * recordTime so replay lasts as long as the real recording. Chivox.SentText holds the current
 * text; LoadWord sets it, and the record and result handlers read it. The result callbacks hide
 * the wait cover shown at stop, clear _isCalculating and, for logged-in users, upload the study
 * record.
 */
using System.Collections;
using System.Collections.Generic;
using CP.ProChart;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static FenraRa.AiEngine;
using FenraRa;
using LitJson;

namespace FenraRa {
public class VoiceModule : MonoBehaviour {
    private static bool IsOk = true;
    public GameObject content;
    public BarChart wordBar;
    public Text wordScoreText;
    public Text wordSpokenText;
    public GameObject iPAPanel;
    public GameObject recordButton;
    public GameObject stopButton;
    public GameObject modelButton;
    public GameObject replayButton;
    /// <summary>
    /// Gates OnSelectClicked, so phonetic bars only respond when this is true.
    /// </summary>
    public bool ipaAvailable = false; //下面的图表是否激活
    protected bool _isCalculating = false;
    public bool IsCalculating {
        get { return _isCalculating; }
        set { _isCalculating = value; }
    }
    public AudioController audioController;
    /// <summary>
    /// Kept in step with barXipas by index and filled by CoreEngine.SetIpaBar during RefreshWord.
    /// </summary>
    private List<Text> barXLabels = new List<Text>(); //音标字母Text
    private List<string> barXipas = new List<string>(); //音标ipa声音
    public GameObject _waitCover;
    /// <summary>
    /// Length in seconds that replay uses: the planned limit while recording, then the measured
    /// length after stop.
    /// </summary>
    public float recordTime = 0f;
    /// <summary>
    /// Only grows while _isRecording is true and is reset to zero on stop and on enable.
    /// </summary>
    private float _recordElapsed = 0f;
    protected bool _isRecording = false;
    public bool isClick = false;
    private GameObject nextButton;

    private void Start() {
        //设置播放录音和评测打分的声源
        AiEngineManager.Instance.AudioRecorder = GameObject.Find(Constants.objGameController).GetComponent<AudioSource>();
        // Clearing the replay clip keeps a previous module's recording from being replayed here.
        AiEngineManager.Instance.ReplayClip = null;
        CreateWaitCover(); //提交评测时的等待提示
        try {
            nextButton = transform.parent.Find("NextButton").gameObject;
        } catch (System.Exception e) {
        }
    }

    private void Update() {
        if (_isRecording) {
            _recordElapsed += Time.deltaTime;
        }
    }

    /// <summary>
    /// Resets every lock and timer so a re-shown module never starts locked or mid-recording.
    /// </summary>
    private void OnEnable() {
        isClick = false;
        recordTime = 0f;
        _recordElapsed = 0f;
        _isRecording = false;
        _isCalculating = false;
        GameObject tempGO = GameObject.Find(Constants.objGameController);
        audioController = tempGO.GetComponent<AudioController>();
    }

    private void OnDisable() {

    }

    //评测时的等待提示
    private void CreateWaitCover() {
        // Created only once and placed last under the Canvas so it draws above everything else
        // while scoring runs.
        if (_waitCover == null) {
            GameObject tempCanvas = GameObject.Find("Canvas");
            string pathWaitCoverPrefab = Constants.pathPrefabRes + "WaitCover";
            _waitCover = Instantiate(Resources.Load<GameObject>(pathWaitCoverPrefab));
            _waitCover.transform.SetParent(tempCanvas.transform, false);
            _waitCover.transform.SetAsLastSibling();
            _waitCover.SetActive(false);
        }
    }

    //跟读模块的模板按钮被点击
    public virtual void onModelButtonClicked() {
        // The button stays locked for the model clip's length, and CloseTime then unlocks it; clip
        // length is read after PlayWordSound so it belongs to the new sound.
        if (!isClick && modelButton != null) {
            //播放评测单词的音频
            audioController.PlayWordSound(Chivox.SentText);
            isClick = true;
            float time = audioController.soundPlayer.clip.length;
            StartCoroutine(CloseTime(time));
            RecordTools.SetTime(time, modelButton.transform.parent.GetComponent<PieChart>(), delegate { });
        }
    }

    //点击选中一个音标
    public void OnSelectClicked(string barXipa) {
        if (ipaAvailable) {
            Tools.loadedFilename = barXipa;
            // The IPA panel only opens in the explain scene; elsewhere only the filename is
            // stored.
            if (Application.loadedLevelName == ExplainManage.explainName) {
                CoreEngine.Get.transform.GetComponent<Explain>().ipaPanel.SetActive(true);
            }
        }
    }

    //开始录音
    public virtual void onRecordButtonClicked() {
        // The parameterless overload records a single word: recordTime becomes 2 and is then
        // raised to 3 seconds.
        if (isClick) {
            return;
        }
        string[] availableMicrophones = Microphone.devices;
        // With no microphone, a dialog appears and no state changes, so the user can try again.
        if (availableMicrophones.Length == 0) {
            CoreEngine.Get.ConfirmDialog("未检测到麦克风，请连接麦克风", () => {
                CoreEngine.Get.confirmDialog.SetActive(false);
            }, () => {
            });
            return;
        }
        isClick = true;
        stopButton.SetActive(true);
        recordButton.SetActive(false);

        Debug.Log("开始录音");
        _isCalculating = true;
        recordTime = 2f;
        _isRecording = true;
        // The recognizer gets "Ollie" in place of "Olly"; onReturnValueReceived swaps it back
        // before the word is looked up.
        if (Chivox.SentText == "Olly") Chivox.SentText = "Ollie";
        recordTime++;
        // When recording has started, the callback runs a pie-chart countdown of recordTime
        // seconds that calls onStopButtonClicked when it ends.
        Chivox.StartRecord(Chivox.SentText, RecordType.WORD, recordTime, delegate() {
            RecordTools.SetTime(recordTime, stopButton.transform.parent.GetComponent<PieChart>(), onStopButtonClicked);
        });
    }

    /// <summary>
    /// A call with no argument binds to the parameterless overload, so this one is reached only
    /// with an explicit RecordType.
    /// </summary>
    public virtual void onRecordButtonClicked(RecordType recordType = RecordType.WORD) {
        if (!isClick) {
            Debug.Log("【录音】");
            string[] availableMicrophones = Microphone.devices;
            if (availableMicrophones.Length == 0) {
                CoreEngine.Get.ConfirmDialog("Microphone not detected. Please make sure it's connected to your PC.", () => {
                    CoreEngine.Get.confirmDialog.SetActive(false);
                }, () => {
                });
                return;
            }

            // Registers this module as the one CoreEngine reports results to.
            CoreEngine.Get.voiceModule = this;
            _isCalculating = true;
            stopButton.SetActive(true);
            recordButton.SetActive(false);
            recordTime = 2f;
            if (recordType != RecordType.WORD) {
                //跟读句子再多1.5秒停止录音
                recordTime = Tools.GetRecordTime(Chivox.SentText, recordType == RecordType.PARAGRAPH);
                // The leading space limits the swap to sentences where the name follows another
                // word; onReturnSentenceReceived(float) reverses it the same way.
                if (Chivox.SentText.Contains(" Olly")) Chivox.SentText = Chivox.SentText.Replace("Olly", "Ollie");
            }
            _isRecording = true;
            isClick = true;
            if (Chivox.SentText == "Olly") Chivox.SentText = "Ollie";
            Chivox.StartRecord(Chivox.SentText, recordType, recordTime, () => {
                RecordTools.SetTime(recordTime, stopButton.transform.parent.GetComponent<PieChart>(), onStopButtonClicked);
            });
        }
    }

    //停止录音
    public virtual void onStopButtonClicked() {
        try {
            // Also runs when only isClick is set, so it unlocks the buttons even if no recording
            // is in progress.
            if (_isRecording || isClick) {
                RecordTools.StopTime();
                // Replay length becomes the real recorded time; for example, stopping after 1.4 of
                // 3 seconds makes replay 1.4 seconds.
                if (_isRecording) recordTime = _recordElapsed;
                _recordElapsed = 0f;
                _isRecording = false;
                isClick = false;
                recordButton.SetActive(true);
                stopButton.SetActive(false);
                try {
                    if (nextButton) {
                        nextButton.GetComponentInChildren<Mask>().showMaskGraphic = false;
                    }
                } catch (System.Exception e) {
                }
                // The wait cover appears only if Chivox reports that a recording was stopped; a
                // result callback hides it again.
                if (Chivox.StopRecord()) {
                    _waitCover.SetActive(true);
                }
            }
        } catch (System.Exception e) {
            Tools.Error(e.ToString());
        }
    }

    //播放已录制的录音
    public void onReplayButtonClicked() {
        // Needs a recording, or at least a recordTime above zero, and no other action in progress;
        // the pie timer and CloseTime both release the lock after recordTime seconds.
        if (recordTime > 0 && !isClick && replayButton != null) {
            isClick = true;
            StartCoroutine(CloseTime(recordTime));
            RecordTools.SetTime(recordTime, replayButton.transform.parent.GetComponent<PieChart>(), delegate { isClick = false; });
            Chivox.StartPlayback();
        }
    }

    //接收单词评分
    public void onReturnValueReceived(float pWordScore, List<string> pCharaList, List<int> pScoreList) {
        // Restores the spelling from before the recognizer swap so the student word bank is looked
        // up under the original word.
        if (Chivox.SentText == "Ollie") Chivox.SentText = "Olly";
        Debug.Log("returned:" + pWordScore + ":" + pCharaList.Count);
        WordBankData.WordBankObj wordObj = Data.FindStudentWord(Chivox.SentText);
        wordObj.score = pWordScore;
        wordObj.saidtimes += 1;
        wordObj.ipaList.Clear();
        // pCharaList and pScoreList are paired by index, so pScoreList must be at least as long as
        // pCharaList.
        for (int i = 0; i < pCharaList.Count; i++) {
            WordBankData.WordBankObj.CharaObj obj = new WordBankData.WordBankObj.CharaObj();
            obj.chara = pCharaList[i];
            obj.score = pScoreList[i];
            wordObj.ipaList.Add(obj);
        }
        // The local word bank is saved before the display refreshes, so the score survives even if
        // the upload fails.
        Data.SaveStudentWordBankData();
        RefreshWord(wordObj);

        _waitCover.GetComponent<WaitCoverCtrl>().onCutClicked();
        _isCalculating = false;
        //如果没有登录，那么不需要向服务器提交数据
        if (Tools.isFakeLogin == false) {
            Debug.Log("准备上传");
            switch (Director.inType) {
                case Director.InType.Book:
                    //向服务器提交用户的学习记录
                    UpdateData.UpBookWordOrSentenceData data = Data.GetUpBookData(Chivox.SentText, pWordScore);
                    // Play counts at or above 999999999 are sent as 99999.
                    if (data.book.saidtime >= 999999999) {
                        data.book.saidtime = 99999;
                    }
                    // Per-phoneme scores are updated for both Book and Dictionary uploads; any
                    // other Director.inType skips the upload entirely.
                    Data.UpdateIpaScoreObj(wordObj.ipaList);
                    StartCoroutine(WebData.UpWordOrSentence(data, Director.InType.Book));
                    break;
                case Director.InType.Dictionary:
                    //向服务器提交用户的学习记录
                    UpdateData.UpDicWordData data1 = Data.GetUpDicData(Chivox.SentText, pWordScore);
                    Data.UpdateIpaScoreObj(wordObj.ipaList);
                    StartCoroutine(WebData.UpWordOrSentence(data1, Director.InType.Dictionary));
                    break;
            }
        }
    }

    //接收局部(不是整个句子)单句(没绘本5句)评分
    public virtual void onReturnSentenceReceived(float pWordScore) {
        if (Chivox.SentText.Contains(" Ollie")) Chivox.SentText = Chivox.SentText.Replace("Ollie", "Olly");
        _waitCover.GetComponent<WaitCoverCtrl>().onCutClicked();
        _isCalculating = false;
        //如果没有登录，那么不需要向服务器提交数据
        if (Tools.isFakeLogin == false) {
            Debug.Log("准备上传");
            Debug.Log("[sentenceid]-->" + Chivox.SentenceID);
            // Sentence results are keyed by Chivox.SentenceID, not by text, and are always
            // uploaded as Book data.
            UpdateData.UpBookWordOrSentenceData data = Data.GetUpBookData(Chivox.SentenceID, pWordScore, 1);
            if (data.book.saidtime >= 999999999) {
                data.book.saidtime = 99999;
            }
            StartCoroutine(WebData.UpWordOrSentence(data, Director.InType.Book));
        }
    }
    //单句
    public virtual void onReturnSentenceReceived() {
        _waitCover.GetComponent<WaitCoverCtrl>().onCutClicked();
        _isCalculating = false;
    }
    //段落
    public virtual void onReturnParagraphReceived() {
        _waitCover.GetComponent<WaitCoverCtrl>().onCutClicked();
        _isCalculating = false;
    }

    //加载一个单词的状态
    public void LoadWord(string pWord) {
        Chivox.SentText = pWord;
        // 获取设备上的单词的信息
        WordBankData.WordBankObj wordObj = Data.FindStudentWord(pWord);
        RefreshWord(wordObj);
    }
    /// <summary>
    /// Each UI element is optional and updated only when assigned; the phonetic bars are rebuilt
    /// only when the word has a phoneme list.
    /// </summary>
    public void RefreshWord(WordBankData.WordBankObj wordObj) {
        if (wordBar) {
            Tools.SetWordScoreBar(wordBar, wordObj.score);
        }
        if (wordScoreText) {
            // Only the score and a slash are written; the maximum appears to come from elsewhere
            // in the UI.
            wordScoreText.text = wordObj.score + "/";
        }
        if (wordSpokenText) {
            wordSpokenText.text = wordObj.saidtimes.ToString();
        }
        if (wordObj.ipaList != null) {
            CoreEngine.Get.SetIpaBar(wordObj, content, barXLabels, barXipas, iPAPanel);
        }
    }

    //限时
    protected IEnumerator CloseTime(float time) {
        // Releases the shared click lock after the given number of seconds, which ends model
        // playback or replay.
        yield return new WaitForSeconds(time);
        isClick = false;
    }
}
}
