/*
 * Represents one chat bubble in role-swap mode, showing either the other speaker's message on the
 * left or the learner's on the right. It exposes the sentence ID, text, record flag and score
 * widget that InterChangeModuleCtrl reads when the line's turn comes.
 */
using UnityEngine;
using UnityEngine.UI;
using static Data;

public class InterChangeModule_ItemCtrl : MonoBehaviour
{
    public GameObject otherMessage;
    public GameObject meMessage;
    public Text meContentText;
    public Text otherContentText;
    public Text meNameText;
    public Text otherNameText;
    public Image meImage;
    public Image otherImage;
    public SentenceScore sentenceScore;
    private string dialogueAudioID;
    private bool isRecord;
    private string dialogueContent;
    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Both bubbles and the score widget are hidden first, so the item shows only the chosen side.
    /// LEFT clears isRecord and uses the speaker's portrait, falling back to AllPurpose. RIGHT sets
    /// isRecord and shows the logged-in username and WebData.UserPortrait.
    /// </summary>
    public void Init(Direction direction, string content, string name, string id)
    {
        otherMessage.SetActive(false);
        meMessage.SetActive(false);
        sentenceScore.gameObject.SetActive(false);
        dialogueAudioID = id;
        dialogueContent = content;
        switch (direction)
        {
            case Direction.LEFT:
                isRecord = false;
                otherMessage.SetActive(true);
                otherImage.sprite = Data.GetHeadPortrait(name) ?? Data.GetHeadPortrait("AllPurpose");
                otherContentText.text = content;
                otherContentText.alignment = TextAnchor.MiddleLeft;
                otherNameText.text = name;
                break;
            case Direction.RIGHT:
                isRecord = true;
                meMessage.SetActive(true);
                meContentText.text = content;
                meNameText.text = Data.loginData.data.username;
                meContentText.alignment = TextAnchor.MiddleRight;
                meImage.sprite = Sprite.Create(WebData.UserPortrait, new Rect(0, 0, WebData.UserPortrait.width, WebData.UserPortrait.height), Vector2.zero);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 隐藏评分面板
    /// </summary>
    public void HideScorePanle()
    {
        sentenceScore.gameObject.SetActive(false);
    }
    /// <summary>
    /// The sentence ID is the key used to load this line's audio.
    /// </summary>
    public string GetAudioClipID()
    {
        return dialogueAudioID;
    }
    public bool GetIsRecord()
    {
        return isRecord;
    }
    public string GetDialogueContent()
    {
        return dialogueContent;
    }
    public SentenceScore GetSentenceScore()
    {
        return sentenceScore;
    }

}
