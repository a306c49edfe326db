/*
 * Sets up the recording panel for one result item. SetContent hides both the word and sentence
 * sub-panels and resets the stars. It then shows the sub-panel that matches the element type and
 * loads the reference audio clip that GetAudioClip returns later. A word is shown as plain text
 * and its phonetic view is refreshed through the shared voice module. A sentence is rebuilt as
 * linked words for the TMP text selector. SetStar and SetSentenceWithColor update the panel after
 * scoring.
 */
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;

public class GameResult_RecordPanelCtrl : MonoBehaviour
{
    public GameObject wordRecordPanel;

    public GameObject sentenceRecordPanel;

    public GameObject ipaScrollObj;
    public GameObject ipaScoreBgObj;

    public StarGroupCtrl starGroupCtrl;

    public Text wordText;
    public GameResultCtrl_TMP_TextSelector gameResultCtrl_TMP;

    string content;
    public string sentenceID;
    AudioClip audioClip;
    void Start()
    {

    }

    void Update()
    {

    }
    public void SetContent(string cont, ElementType recordType, float score, string id = "")
    {
        wordRecordPanel.SetActive(false);
        sentenceRecordPanel.SetActive(false);
        starGroupCtrl.StarsCtrl(0);
        ipaScrollObj.SetActive(false);

        content = cont;
        starGroupCtrl.StarsCtrl(score);
        ipaScoreBgObj.SetActive(false);
        // Any other element type leaves both sub-panels and the phonetic views hidden and keeps
        // the clip loaded by the previous call.
        switch (recordType)
        {
            case ElementType.Word:
                ipaScoreBgObj.SetActive(true);
                wordRecordPanel.SetActive(true);
                audioClip = Tools.LoadAudio(cont, "word");
                wordText.text = cont;
                ipaScrollObj.SetActive(true);
                CoreEngine.Get.voiceModule.content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -15);
                CoreEngine.Get.voiceModule.RefreshWord(Data.FindStudentWord(cont));
                break;
            case ElementType.Sentence:
                sentenceRecordPanel.SetActive(true);
                sentenceID = id;
                // Sentence audio is looked up by the sentence id, while word audio is looked up by
                // the word text itself.
                audioClip = Tools.LoadAudio(sentenceID, "sentence");
                SetSentenceContent(cont);
                break;
            default:
                break;
        }
    }

    public void SetSentenceContent(string sentence)
    {
        string[] words = sentence.Split(' ');
        string newstr = "";
        for (int i = 0; i < words.Length; i++)
        {
            newstr += "<link=\"" + i + "\">" + words[i] + "</link> ";
        }
        gameResultCtrl_TMP.Init(newstr);
    }

    public void SetSentenceWithColor(string str)
    {
        gameResultCtrl_TMP.Init(str);
    }


    public AudioClip GetAudioClip()
    {
        return audioClip;
    }

    public void SetStar(float score)
    {
        starGroupCtrl.StarsCtrl(score, true);
    }


    /// <summary>
    /// Resizes the rect to newSize while keeping its pivot point in place. Despite its name,
    /// oldWidth holds the current size minus the new size. That difference is split by the pivot:
    /// width 100 to 80 with pivot 0.5 gives 20, so offsetMin.x rises by 10 and offsetMax.x falls by
    /// 10.
    /// </summary>
    public void SetRectTransformDeltaSize(RectTransform trans, Vector2 newSize)
    {
        float oldWidth = -newSize.x - trans.offsetMin.x + trans.offsetMax.x;
        float oldHeight = -newSize.y - trans.offsetMin.y + trans.offsetMax.y;

        trans.offsetMin = new Vector2(trans.offsetMin.x + trans.pivot.x * oldWidth, trans.offsetMin.y + trans.pivot.y * oldHeight);

        trans.offsetMax = new Vector2(-(-trans.offsetMax.x + (1f - trans.pivot.x) * oldWidth), -(-trans.offsetMax.y + (1f - trans.pivot.y) * oldHeight));
    }

}
