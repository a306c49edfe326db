/*
 * Drives the role-swap mode, in which the learner takes each speaker's part in turn while the
 * other lines play back. Init sets up the voice module and calls ChangeSpeaker, which advances
 * nowSpeakerIndex and has the list rebuilt for that role. MoveDialogueContent then steps
 * InterChangeModuleManager.nowLineIndex, scrolls the list up and runs PlayAudioAndReadyRecord,
 * which calls MoveDialogueContent again when it finishes, so lines advance by a callback chain.
 * Past the last line ChangeSpeaker moves to the next role; after the last role it stamps the end
 * time and opens the score panel. The static InterChangeModuleManager carries the current speaker
 * and line to the list and item controls.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InterChangeModuleCtrl : MonoBehaviour
{
    /// <summary>
    /// Starts at -1 so the first ChangeSpeaker increment selects speaker 0.
    /// </summary>
    private int nowSpeakerIndex = -1;
    private DialogueObj dialogueObj;
    private AudioController audioController;
    public DialogueGame dialogueGame;
    public GameObject voiceModule;
    public Transform voiceModuleParent;
    public Image recordeButton;
    public InterChangeModule_DialogueCtrl interChangeModule_DialogueCtrl;
    public GameObject changeTip;
    private int indexChild;
    void Start()
    {
    }
    void Update()
    {

    }
    /// <summary>
    /// Requires a CoreEngine object with an AudioController. With a null dialogue nothing starts,
    /// and the panel's active state is left unchanged.
    /// </summary>
    public void Init(DialogueObj dialogue)
    {
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
        audioController.Stop();
        dialogueObj = dialogue;
        voiceModule.transform.SetParent(voiceModuleParent);
        voiceModule.GetComponent<FenraRa.VoiceModule>().replayButton.gameObject.SetActive(false);
        voiceModule.GetComponent<FenraRa.VoiceModule>().modelButton.gameObject.SetActive(false);
        changeTip.SetActive(false);
        if (dialogueObj != null)
        {           
            gameObject.SetActive(true);
            interChangeModule_DialogueCtrl.Init(dialogueObj);
            StartCoroutine(ChangeSpeaker());
        }
        else
        {
            Debug.Log("dialogue is null");
        }
    }

    /// <summary>
    /// 根据自身角色索引设置对应内容
    /// </summary>
    void SetDialogueContent()
    {
        // Set to -1 because MoveDialogueContent increments it before use, so the first line
        // handled is index 0.
        InterChangeModuleManager.nowLineIndex = -1;
        InterChangeModuleManager.nowSpeaker = nowSpeakerIndex;
        interChangeModule_DialogueCtrl.SetDialogueContent();
        MoveDialogueContent();
    }
    /// <summary>
    /// 改变扮演角色
    /// </summary>
    /// <returns></returns>
    IEnumerator ChangeSpeaker()
    {
        nowSpeakerIndex++;
        if (nowSpeakerIndex < dialogueObj.speakers.Count)
        {
            // Speaker 0 starts at once. Each later role first shows the change tip for 2 seconds,
            // with that speaker's portrait (or the AllPurpose fallback) and the user portrait,
            // then scrolls the list back to its start before rebuilding.
            if (nowSpeakerIndex != 0)
            {
                changeTip.SetActive(true);
                changeTip.transform.Find("Tip/headIcon1/head").GetComponent<Image>().sprite = Data.GetHeadPortrait(DialogueManager.dialogueObj.speakers[nowSpeakerIndex]) ?? Data.GetHeadPortrait("AllPurpose");
                changeTip.transform.Find("Tip/selfImage/head").GetComponent<Image>().sprite = Sprite.Create(WebData.UserPortrait,new Rect(0,0, WebData.UserPortrait.width,WebData.UserPortrait.height),Vector2.zero);
                yield return new WaitForSeconds(2);
                changeTip.SetActive(false);
                interChangeModule_DialogueCtrl.ResetPos(() => { SetDialogueContent(); });
            }
            else
            {
                SetDialogueContent();
            }
        }
        else
        {
            Debug.Log("EndGame");
            // Every speaker has been played, so the end time used by the score sheet is recorded
            // as a UTC file time and the score panel is shown.
            Data.runTaskData.endTime = DateTime.Now.ToFileTimeUtc();
            GlobalDetection.IsPauseTimer(false);
            dialogueGame.scorePanel.SetActive(true);
        }
    }
    /// <summary>
    /// 移动对话内容
    /// </summary>
    void MoveDialogueContent()
    {
        // The record button stays disabled while the list scrolls and audio plays.
        voiceModule.GetComponent<FenraRa.VoiceModule>().recordButton.GetComponent<Button>().interactable = false;
        InterChangeModuleManager.nowLineIndex++;
        if (InterChangeModuleManager.nowLineIndex >= dialogueObj.lines.Count)
        {
            // After the last line the next role begins; ChangeSpeaker resets nowLineIndex through
            // SetDialogueContent.
            StartCoroutine(ChangeSpeaker());
            return;
        }
        interChangeModule_DialogueCtrl.MoveUp(() =>
            {
                StartCoroutine(PlayAudioAndReadyRecord(MoveDialogueContent));
            }); ;
    }

    /// <summary>
    /// 播放音频并且准备录音
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayAudioAndReadyRecord(Action action = null)
    {
        audioController.Stop();
        DialogueManager.isPractice = false;
        InterChangeModule_ItemCtrl interChangeModule_ItemCtrl = interChangeModule_DialogueCtrl.GetNowDialogue(InterChangeModuleManager.nowLineIndex);
        // Lines of the learner's role start a recording. The item's score widget becomes
        // DialogueGame.scoreGroupPanel, and DialogueManager.interChangeModule_ItemCtrl points at
        // the item before recording starts.
        if (interChangeModule_ItemCtrl.GetIsRecord())
        {
             DialogueGame.scoreGroupPanel = interChangeModule_ItemCtrl.GetSentenceScore().transform;
            voiceModule.transform.SetParent(voiceModuleParent);
            voiceModule.GetComponent<FenraRa.VoiceModule>().replayButton.gameObject.SetActive(false);
            voiceModule.GetComponent<FenraRa.VoiceModule>().modelButton.gameObject.SetActive(false);
            DialogueManager.interChangeModule_ItemCtrl = interChangeModule_ItemCtrl;
            dialogueGame.OnRecordButtonClicked();
            DialogueGame.sentenceIndex = InterChangeModuleManager.nowLineIndex;
            voiceModule.GetComponent<FenraRa.VoiceModule>().recordButton.GetComponent<Button>().interactable = false;
            DialogueGame.IsShow = false;
            // Waits the expected recording time for Chivox.SentText, then until
            // DialogueGame.IsShow turns true (it was reset to false above), then 2 more seconds.
            yield return new WaitForSeconds(Tools.GetRecordTime(Chivox.SentText, false));
            while (!DialogueGame.IsShow)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(2);
        }
        else
        {
            // Other speakers' lines play their stored clip, loaded by the item's sentence ID, and
            // wait for its length. With no clip, the next line follows at once.
            AudioClip audioClip = Tools.LoadAudio(interChangeModule_ItemCtrl.GetAudioClipID(),"dialogue");
            audioController.PlaySound(audioClip);
            if(audioClip != null)
            {
                yield return new WaitForSeconds(audioClip.length);
            }
        }
        action?.Invoke();
    }
}
public class InterChangeModuleManager
{
    public static int nowSpeaker;
    public static int nowLineIndex;
    /// <summary>
    /// Vertical distance that each MoveUp scrolls the list.
    /// </summary>
    public static float moveHight = 479f;
    public static string nowDialogueAudioID;
}
