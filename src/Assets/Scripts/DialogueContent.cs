/*
 * Acts as one row of the practice list. Init stores the sentence, its ID and its audio clip.
 * Clicking the row calls PlayAudio, through the listener added in Start. PlayAudio reveals the
 * bubble, moves the shared voice module under this row, plays the clip, and publishes this row's
 * index and score panel to DialogueGame and DialogueManager. Each frame, Update highlights the row
 * holding the voice module and collapses the others, so only one row looks expanded.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueContent : MonoBehaviour
{


    public AudioClip audioClip;

    public Button btn;

    public AudioSource audio_CoreEngine;

    private AudioController audioController;

    public int Index; //当前索引值

    public Transform scoreGroup;
    public Transform voiceModule; //录音预制体
    public Transform text;
    private Transform itemText;
    public GameObject placeholder1;
    public GameObject placeholder2;


    private string dialogueSentence;
    private string dialogueSentenceID;
    // Use this for initialization

    void Start()
    {
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
        btn = this.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(PlayAudio);

    }

    public void Init(int index, string sentence, string sentenceID)
    {
        Index = index;
        dialogueSentence = sentence;
        dialogueSentenceID = sentenceID;
        // The clip is looked up by the sentence ID in the "dialogue" category.
        audioClip = Tools.LoadAudio(sentenceID, "dialogue");
        // Only the first row built after Dialogue.Init sees isPractice true, because this block
        // clears it. The Index == 0 check limits autoplay to row 0.
        if (DialogueManager.isPractice)
        {
            if (Index == 0)
            {
                Debug.Log("[play first audio]");
                // Invoked by name after one second; by then Start has assigned audioController.
                Invoke("PlayAudio", 1.0f);
            }
            DialogueManager.isPractice = false;
        }
    }
    public void PlayAudio()
    {
        // Clicks do nothing while audio plays or DialogueGame.isRecored is set.
        if (!audioController.isPlaying && !DialogueGame.isRecored)
        {
            ShowContent();
            AudioPlay();
            DialogueGame.isSelect = true;
            DialogueGame.sentenceIndex = Index;
            DialogueGame.scoreGroupPanel = scoreGroup;
            SetText();
            // Practice mode makes DialogueGame.OnRecordButtonClicked use this row's ID and text.
            DialogueManager.isPractice = true;
            // Picking a different row clears the recorded flag, so replay stays blocked until this
            // row is recorded.
            if (DialogueManager.currentDialogueContent != this)
            {
                DialogueManager.isRecored = false;
            }
            DialogueManager.currentDialogueContent = this;
        }
    }
    public string GetDialogueSentenceID()
    {
        return dialogueSentenceID;
    }
    public string GetDialogueSentence()
    {
        return dialogueSentence;
    }
    public AudioClip GetDialogueSentenceAudio()
    {
        return audioClip;
    }

    void Update()
    {
        if (voiceModule != null)
        {
            // The row that currently parents the shared voice module is drawn as active.
            if (voiceModule.parent == this.transform)
            {
                this.transform.Find("content").GetComponent<Text>().color = Color.green;
                this.GetComponent<Image>().color = Color.white;
            }
            else
            {
                // Runs every frame for each inactive row, which keeps its placeholders, grey
                // colours and hidden score group in place.
                HideContent();
            }
        }
    }

    private void AudioPlay()
    {
        audioController.PlaySound(audioClip);
    }

    void ShowContent()
    {
        placeholder1.SetActive(false);
        placeholder2.SetActive(false);
        this.transform.Find("Head_Sentence").gameObject.SetActive(true);
        this.transform.Find("content").gameObject.SetActive(false);
        voiceModule.parent = this.transform;
        voiceModule.gameObject.SetActive(true);
    }

    void HideContent()
    {
        placeholder1.SetActive(true);
        placeholder2.SetActive(true);
        if (itemText != null)
        {
            itemText.gameObject.SetActive(false);
        }
        this.transform.Find("Head_Sentence").gameObject.SetActive(false);
        this.transform.Find("content").gameObject.SetActive(true);
        scoreGroup.gameObject.SetActive(false);
        // Greyed-out colours for rows that are not selected.
        this.transform.Find("content").GetComponent<Text>().color = new Color(0.7f, 0.7f, 0.7f);
        this.GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f);
    }
    /// <summary>
    /// Keeps a single "n/total" label per row, destroying any earlier one. For example, Index 2 in
    /// a five-line dialogue shows "3/5".
    /// </summary>
    void SetText()
    {
        if (itemText != null)
        {
            Destroy(itemText.gameObject);
            itemText = Instantiate(text, this.transform);
            itemText.GetComponent<Text>().text = (Index + 1).ToString() + "/" + Dialogue.Instance.sentencesCount.ToString();
        }
        else
        {
            itemText = Instantiate(text, transform);
            itemText.GetComponent<Text>().text = (Index + 1).ToString() + "/" + Dialogue.Instance.sentencesCount.ToString();
        }
    }
}
