/*
 * Builds the practice list for one dialogue and owns the switch into interchange mode. Init
 * creates one row prefab for each line of DialogueManager.dialogueObj. It fills in the speaker
 * name, portrait and text, and hands each row its index, sentence and a generated sentence ID. The
 * component registers itself in a static Instance on enable, so rows can read sentencesCount for
 * their "n/total" label. Init needs DialogueManager.dialogueObj and dialogueStartID already set;
 * DialogueGame.LoadQuestion sets them before DialogueGame.Start calls Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialogue : MonoBehaviour
{

    public Transform dialoguePrefab;//对话prefab
    public Transform buttonPrefab;
    public Transform imagePrefab;
    public Transform textPrefab;
    public Transform voiceModule; //录音预制体
    public Transform voiceModuleParent; //录音预制体父节点
    public Transform voiceTransform;
    public GameObject PracticeModulePanel;
    public GameObject interChangePanel;
    private AudioClip audioClip;
    public int sentencesCount;
    private AudioController audioController;
    private static Dialogue instance;


    public static Dialogue Instance

    {
        get { return instance; }
        set
        {
            instance = value;
        }
    }

    private void OnEnable()
    {
        Instance = this;
    }

    public void Init()
    {
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
        voiceModule.gameObject.SetActive(false);
        interChangePanel.SetActive(false);
        sentencesCount = DialogueManager.dialogueObj.lines.Count;
        // Set true here so the first row's DialogueContent.Init schedules its autoplay; that Init
        // clears the flag again, so later rows skip it.
        DialogueManager.isPractice = true;
        // The start ID is split into an eight-character prefix and a numeric tail, and rows get
        // consecutive IDs from it. For example, a tail of "03" makes the rows "…03", "…04", and so
        // on. A shorter ID or a non-numeric tail makes Substring or int.Parse throw.
        int index = int.Parse(DialogueManager.dialogueStartID.Substring(8));
        string prefx = DialogueManager.dialogueStartID.Substring(0, 8);
        for (int i = 0; i < DialogueManager.dialogueObj.lines.Count; i++)
        {
            Transform dialogue = Instantiate(dialoguePrefab, transform);
            dialogue.gameObject.SetActive(true);
            dialogue.Find("Head_Sentence").Find("name").GetComponent<Text>().text = DialogueManager.dialogueObj.speakers[DialogueManager.dialogueObj.lines[i].s];
            // Falls back to the "AllPurpose" portrait when none exists for the speaker.
            dialogue.Find("Head_Sentence").Find("Head/Image").GetComponent<Image>().sprite = Data.GetHeadPortrait(DialogueManager.dialogueObj.speakers[DialogueManager.dialogueObj.lines[i].s]) ?? Data.GetHeadPortrait("AllPurpose");
            dialogue.Find("Head_Sentence").Find("DialogueContent").Find("Image").Find("content").GetComponent<Text>().text = DialogueManager.dialogueObj.lines[i].line;
            // The speech bubble starts hidden, so only the plain text shows until
            // DialogueContent.ShowContent reveals it.
            dialogue.Find("Head_Sentence").gameObject.SetActive(false);
            dialogue.Find("content").GetComponent<Text>().text = DialogueManager.dialogueObj.lines[i].line;
            // ToString("00") pads to at least two digits: 3 becomes "03", and 100 stays "100".
            dialogue.GetComponent<DialogueContent>().Init(i, DialogueManager.dialogueObj.lines[i].line, prefx + (index.ToString("00")));
            index += 1;
            // Every row gets the same voiceModule transform, which is re-parented under whichever
            // row is active.
            dialogue.GetComponent<DialogueContent>().voiceModule = voiceModule;
            dialogue.GetComponent<DialogueContent>().text = textPrefab;

        }
        Instantiate(imagePrefab, transform);
    }

    public void OnClickBtn()
    {
        // Ignored while the voice module reports a click in progress or audio is playing.
        if (!voiceModule.GetComponent<FenraRa.VoiceModule>().isClick && !audioController.isPlaying)
        {
            DialogueManager.isPractice = false;
            voiceModule.gameObject.SetActive(true);
            voiceModule.transform.SetParent(voiceModuleParent);
            voiceModule.GetComponent<FenraRa.VoiceModule>().replayButton.gameObject.SetActive(false);
            voiceModule.GetComponent<FenraRa.VoiceModule>().modelButton.gameObject.SetActive(false);
            // Clearing the current row and isPractice makes DialogueGame.OnRecordButtonClicked
            // take its sentence from the interchange item instead.
            DialogueManager.currentDialogueContent = null;
            interChangePanel.SetActive(true);
            interChangePanel.GetComponent<InterChangeModuleCtrl>().Init(DialogueManager.dialogueObj);
            PracticeModulePanel.SetActive(false);
            GlobalDetection.IsPauseTimer(true);
        }
    }
}
