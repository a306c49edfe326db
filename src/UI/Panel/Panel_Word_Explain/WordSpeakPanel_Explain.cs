/*
 * Runs a read-aloud step: Init takes the word text and optional audio from the item, the shared
 * voice module is moved into this panel, and after the video ends the word plays and recording
 * starts. The scoring callback shows stars, records the grade and reveals the next button, which
 * awards gold.
 */
using Photon;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WordSpeakPanel_Explain : ExplainPanel
{
    private Explain explain;

    public RawImage rawImage;
    public Text contentText;
    public string content;
    private string audioID;
    private AudioClip audioclip;

    public Transform recordArea;

    public GameObject nextbutton;

    public StarGroupCtrl starGroupCtrl;

    private int score;

    private bool isStart ;

    private void OnEnable()
    {
 
        if (CoreEngine.Get.voiceModule != null)
        {
            // The voice module is shared, so each enable moves it under recordArea and rebinds its
            // record button to play the word before recording.
            CoreEngine.Get.voiceModule.transform.SetParent(recordArea);

            CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
            CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(StartPlayAudio());
            });
        }

        isStart = false;

    }

    void Start()
    {
        explain = CoreEngine.Get.gameObject.GetComponent<Explain>();
 
    }

    public override void VedioCallback()
    { 
        recordArea.parent.gameObject.SetActive(true);
        StartCoroutine(StartPlayAudio());



    }
    public void Init(ExplainItem pExplainItem)
    {
        starGroupCtrl.gameObject.SetActive(false);
        score = 0;
        recordArea.parent.gameObject.SetActive(false);

        if (pExplainItem != null)
        {
            CoreEngine.Get.voiceModule.content.transform.parent.parent.gameObject.SetActive(true);

            // Split always returns at least one part. "apple|apple_01.mp3" gives text "apple" and
            // audio "apple_01"; "apple" alone uses the text as the audio name.
            var content = pExplainItem.content.Split('|');

            if (content.Length != 0)
            {
                this.content = content[0].Trim();
                audioID = this.content.Trim();
            }

            if (content.Length > 1)
            {
                if (content[1].Trim().Contains(".mp3"))
                {
                    audioID = content[1].Trim();
                }
            }


            audioclip = Tools.LoadAudio(audioID.Replace(".mp3", ""), "word");

            contentText.text = this.content;
            global::Chivox.SentText = this.content;


            // Iterates the children of the first RectTransform found on or under
            // voiceModule.content, destroying every one not named IPAPanel.
            foreach (RectTransform item in CoreEngine.Get.voiceModule.content.GetComponentInChildren<RectTransform>())
            {
                //这里判断 跳过

                if (item.gameObject.name != "IPAPanel")
                {
                    Destroy(item.gameObject);
                }
            }
        }


    }

    IEnumerator StartPlayAudio()
    {
        nextbutton.SetActive(false);
        if (audioclip != null)
        {
            AudioController.Instance?.PlaySound(audioclip); 
            yield return new WaitForSeconds(audioclip.length);
        }

        // isStart lets recording begin only once until Callback clears it, so replays from the
        // record button do not restart it.
        if (!isStart)
        {

            isStart = true;

            CoreEngine.Get.voiceModule.onRecordButtonClicked();

        }


    }

    public void PlayAudio()
    {
        if (audioclip != null)
        {
            AudioController.Instance?.PlaySound(audioclip); 
        }
    }

    public override void Callback()
    {
        base.Callback();
        starGroupCtrl.gameObject.SetActive(true);
   
        // This star score is what the next button later awards as gold.
        score = starGroupCtrl.StarsCtrl(global::Chivox.WordGrade, true);

        Data.runTaskData.runScore += global::Chivox.WordGrade;
        Data.runTaskData.ElementData(this.content, ElementType.Word).score = global::Chivox.WordGrade;

        nextbutton.SetActive(true);

        isStart = false;


    }


    private void OnDisable()
    {
        starGroupCtrl.gameObject.SetActive(false);

    }
    public void onNextButtonClicked()
    {
 
        explain.videoTimeTest.Pause();
        StartCoroutine(explain.AddGold(score, explain.explainItem.P));
    }

}
