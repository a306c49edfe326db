/*
 * Plays a dialogue in role-swap mode, one pass per speaker. Start takes the first dialogue in
 * Data.runData.dialogueDict and runs Wait, which goes through every line. Lines of the speaker
 * whose index equals times get the recording bubble and start a recording, and all other lines
 * play their clip. After each pass times advances and Wait starts over; after the last speaker the
 * score panel opens. Update stops the coroutines while DialogueControl.isPause is set and restarts
 * Wait afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 对话演进生成剧本内容
/// </summary>
public class InterchangeDialogue : MonoBehaviour
{
    public Transform dialoguePrefab1;
    public Transform dialoguePrefab2;
    public Transform imagePrefab;
    Transform oldDialoguePanel;
    string id;
    DialogueObj dialogueObj;
    int speakerNum;
    bool isFirst = true;
    bool isContinue = true;
    AudioSource thisAudio;
    AudioClip audioClip;
    /// <summary>
    /// Line reached in the current pass. It is kept in a field so that a resumed Wait continues
    /// from the same line.
    /// </summary>
    int orderIndex;
    public GameObject voiceModule;
    public DialogueGame dialogueGame;
    /// <summary>
    /// Index of the speaker the learner plays in the current pass; a line whose speaker equals it
    /// is recorded instead of played.
    /// </summary>
    int times = 0;
    public GameObject tip;
    public GameObject scorePanel;
    void Start()
    {
        tip.SetActive(false);      
        voiceModule.transform.Find("ScorePieReplay").gameObject.SetActive(false);
        voiceModule.transform.Find("ScorePieModel").gameObject.SetActive(false);
        voiceModule.SetActive(false);
        //数据key，id
        foreach (string key in Data.runData.dialogueDict.Keys)
        {
            id = key;
            break;
        }
        dialogueObj = Data.runData.dialogueDict[id];
        speakerNum = dialogueObj.speakers.Count;
        //角色人数
        foreach (DialogueContent content in Dialogue.Instance.GetComponentsInChildren<DialogueContent>())
            content.CancelInvoke();   // 练习列表第一句的自动播放不在角色互换下面跑（它会把录音的分数引到练习列表上）

        StartCoroutine(Wait());
    }
    IEnumerator Wait()
    {
        tip.SetActive(false);
        // Removes the bubble of an interrupted line, so after a pause that line is built again
        // from scratch.
        if (oldDialoguePanel != null)
            Destroy(oldDialoguePanel.gameObject);
        while (orderIndex < (dialogueObj.lines.Count))
        {
            // Both branches run the same steps; isFirst only records whether the first pass is
            // over.
            if (isFirst == true)
            {
                Transform itemObj = InstanceDialogueContent(dialogueObj.lines[orderIndex].s);
                oldDialoguePanel = itemObj;
                SetDialogueContent(itemObj, orderIndex);
                if (dialogueObj.lines[orderIndex].s == times)
                {
                    Debug.Log("角色互换" + DialogueGame.recoredTime + "," + orderIndex);
                    SetSelfDialogueContent(itemObj);
                    // recoredTime was just set inside SetSelfDialogueContent from the line's text,
                    // so the wait covers the recording plus 2 seconds.
                    yield return new WaitForSeconds(DialogueGame.recoredTime + 2);
                    SetAudioSource(itemObj, orderIndex);
                    Destroy(itemObj.gameObject);
                    voiceModule.SetActive(false);
                }
                else
                {
                    SetAudioSource(itemObj, orderIndex);
                    AudioControl.audioSource.Play();
                    // Waits for the clip plus 2 seconds before removing the bubble.
                    yield return new WaitForSeconds(audioClip.length + 2);
                    Destroy(itemObj.gameObject);
                }
            }
            else
            {
                Transform itemObj = InstanceDialogueContent(dialogueObj.lines[orderIndex].s);
                oldDialoguePanel = itemObj;
                SetDialogueContent(itemObj, orderIndex);
                if (dialogueObj.lines[orderIndex].s == times)
                {
                    Debug.Log("角色互换" + DialogueGame.recoredTime);
                    SetSelfDialogueContent(itemObj);

                    yield return new WaitForSeconds(DialogueGame.recoredTime + 2);
                    SetAudioSource(itemObj, orderIndex);
                    Destroy(itemObj.gameObject);
                    voiceModule.SetActive(false);
                }
                else
                {
                    SetAudioSource(itemObj, orderIndex);
                    AudioControl.audioSource.Play();
                    yield return new WaitForSeconds(audioClip.length + 2);
                    Destroy(itemObj.gameObject);
                }
            }

            orderIndex++;
        }
        GameObject buttomImage = Instantiate(imagePrefab, transform).gameObject;
        //对话停止
        if (times < (speakerNum - 1))
        {
            tip.SetActive(true);
            yield return new WaitForSeconds(3);

            isFirst = false;
            Destroy(buttomImage);
            times++;
            orderIndex = 0;
            StartCoroutine(Wait());
        }
        else
        {
            scorePanel.SetActive(true);
            gameObject.SetActive(false);
            voiceModule.SetActive(false);
            StopAllCoroutines();
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Stopping all coroutines ends Wait in the middle of a line. When the pause clears, Wait
        // restarts once, at the same orderIndex.
        if (DialogueControl.isPause)
        {
            StopAllCoroutines();
            isContinue = false;
        }
        else
        {
            if (isContinue == false)
            {
                Debug.Log("asdfasdf");
                StartCoroutine(Wait());
                isContinue = true;
            }
        }
    }
    /// <summary>
    ///  实例化对话框
    /// </summary>
    /// <param name="i">说话角色索引（等于当前扮演角色时使用角色互换对话框）</param>
    /// <returns></returns>
    Transform InstanceDialogueContent(int i)
    {
        Transform transform = null;
        // dialoguePrefab2 is used for the learner's own lines and dialoguePrefab1 for everyone
        // else.
        if (i != times)
            transform = Instantiate(dialoguePrefab1, this.transform);
        else
            transform = Instantiate(dialoguePrefab2, this.transform);
        return transform;
    }
    /// <summary>
    /// 设置对话框内容
    /// </summary>
    /// <param name="itemObj"></param>
    /// <param name="i"></param>
    void SetDialogueContent(Transform itemObj, int i)
    {
        itemObj.Find("message").Find("name").GetComponent<Text>().text = dialogueObj.speakers[dialogueObj.lines[i].s];
        itemObj.Find("message").Find("content").GetComponent<Text>().text = dialogueObj.lines[i].line;
    }
    /// <summary>
    /// 设置每个对话的音频
    /// </summary>
    /// <param name="itemObj"></param>
    /// <param name="i"></param>
    void SetAudioSource(Transform itemObj, int i)
    {
        // Clip names append a two-digit line number, starting at 1, to the dialogue ID: index 0
        // loads ...S01 and index 9 loads ...S10.
        if ((i + 1) < 10)
        {
            audioClip = Resources.Load<AudioClip>("Classes/" + Data.courseObj.courseid + "/Paragraphs/" + id + "S0" + (i + 1));
        }
        else
        {
            audioClip = Resources.Load<AudioClip>("Classes/" + Data.courseObj.courseid + "/Paragraphs/" + id + "S" + (i + 1));
        }
        AudioControl.audioSource.clip = audioClip;
    }
    /// <summary>
    /// 设置本角色对话，录音界面
    /// </summary>
    /// <param name="itemObj"></param>
    void SetSelfDialogueContent(Transform itemObj)
    {
        itemObj.Find("message").Find("name").GetComponent<Text>().text = "You";
        DialogueGame.sentenceIndex = orderIndex;//录音索引
        //显示录音面板
        voiceModule.SetActive(true);
        DialogueGame.scoreGroupPanel = itemObj.transform.Find("ScoreGroup");
        DialogueGame.recoredTime = Tools.GetRecordTime(dialogueObj.lines[orderIndex].line);
        dialogueGame.RecordInScorePanel(id.Substring(0, 8) + (int.Parse(id.Substring(8)) + orderIndex).ToString("00"), dialogueObj.lines[orderIndex].line);

    }
}
