/*
 * Runs a sentence read-aloud step: Init splits the item content into sentence and audio name,
 * shows the sentence and passes it to Chivox.SentText. On enable the voice module is moved under
 * recordArea and its record button is rewired to StartPlayAudio, which plays the model audio,
 * waits for its length, then starts sentence recording. The isStrat flag keeps recording from
 * starting twice until Callback clears it. Callback colours each character by its score, shows
 * stars, adds the grade to the run data and reveals the next button.
 */
using UnityEngine;
using UnityEngine.UI;
using FenraRa;
using System.Collections;

public class SentenceSpeakPanel_Explain : ExplainPanel {
    private Explain explain;
    public RawImage rawImage;
    public Text contentText;
    public string content;
    public string audioId;
    public AudioClip audio;
    public Transform recordArea;
    public GameObject nextbutton;
    public StarGroupCtrl starGroupCtrl;
    private int score;
    private bool isStrat;


    private void OnEnable() {
        Singleton<AiEngineManager>.Instance.AudioRecorder = GameObject.Find(Constants.objGameController).GetComponent<AudioSource>();
        if (CoreEngine.Get.voiceModule != null) {
            CoreEngine.Get.voiceModule.transform.SetParent(recordArea);
            // Listeners added by earlier enables are cleared, so one click starts this panel's
            // playback only once.
            CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
            CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(delegate {
                StartCoroutine(StartPlayAudio());
            });
        }

        isStrat = false;
    }

    private void Start() {
        explain = CoreEngine.Get.gameObject.GetComponent<Explain>();
    }

    public override void VedioCallback() {
        recordArea.parent.gameObject.SetActive(true);
        StartCoroutine(StartPlayAudio());
    }

    public override void Callback() {
        base.Callback();
        if (Chivox.Charalist != null) {
            string str = "";
            foreach (WordBankData.WordBankObj.CharaObj chara in Chivox.Charalist) {
                str += Tools.SetTextColor(chara.chara, chara.score);
            }
            contentText.text = str;
        }
        starGroupCtrl.gameObject.SetActive(true);
        score = starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
        Data.runTaskData.runScore += Chivox.WordGrade;
        // audioId already had ".mp3" removed in Init, so it is used here directly as the element
        // key.
        Data.runTaskData.ElementData(audioId.Replace(".mp3", ""), ElementType.Sentence).score = Chivox.WordGrade;
        isStrat = false;
        nextbutton.SetActive(true);
    }

    private void OnDisable() {
        starGroupCtrl.gameObject.SetActive(false);
    }

    public void Init(ExplainItem pExplainItem) {
        starGroupCtrl.gameObject.SetActive(false);
        contentText.text = "";
        recordArea.parent.gameObject.SetActive(false);
        if (pExplainItem != null) {
            score = 0;
            CoreEngine.Get.voiceModule.content.transform.parent.parent.gameObject.SetActive(false);
            string[] strs = pExplainItem.content.Split('|');
            foreach (string item in strs) {
                Debug.Log(item);
            }
            if (strs.Length > 0) {
                content = strs[0].Trim();
            }
            if (strs.Length > 1) {
                audioId = strs[1].Replace(".mp3", "").Trim();
                Debug.Log("Explain/" + Data.interactiveClass.bookID + "/" + Data.interactiveClass.unitID + "/Audio/" + audioId);
                audio = Tools.LoadAudio(audioId, "word");
            }

            contentText.text = content;
            Chivox.SentText = content;
        }
    }

    IEnumerator StartPlayAudio() {
        // Without audio the wait is skipped and recording starts at once.
        if (audio != null && !isStrat) {
            AudioController.Instance?.PlaySound(audio);
            yield return new WaitForSeconds(audio.length);
        }

        // Checked again after the wait, so if another run of this coroutine started recording
        // meanwhile, this one does nothing.
        if (!isStrat) {
            nextbutton.SetActive(false);
            isStrat = true;
            StartRecord();
        }
    }

    public void PlayAudio() {
        if (audio != null) {
            AudioController.Instance?.PlaySound(audio);
        }
    }

    void StartRecord() {
        CoreEngine.Get.voiceModule.onRecordButtonClicked(FenraRa.AiEngine.RecordType.SENTENCE);
    }

    public void onNextButtonClicked() {
        // Pauses the explain video, then runs AddGold with the star score from Callback, which is
        // 0 if Callback has not run since Init.
        explain.videoTimeTest.Pause();
        StartCoroutine(explain.AddGold(score, explain.explainItem.P));
    }
}
