/*
 * Sets up the answer boxes and their sound buttons, and moves the boxes in and out with DOTween.
 * Init gives each box a word. Clicking that box's button plays the word's audio, stores the box
 * and word in STGameManager, and sends "JudgeAnswer" to the "CoreEngine" object. ShowButterfly and
 * HideButterfly slide each box's parent to the matching in or out position and run the callback
 * from the last box's sequence.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class STAnswerCtrl : MonoBehaviour
{
    /// <summary>
    /// Chooses how STGameCtrl moves the answer group: FLY uses the butterfly tweens here, and other
    /// values move the train.
    /// </summary>
    public Direction direction;
    /// <summary>
    /// Filled in by Init and later read by STGameCtrl to put the train back after it leaves.
    /// </summary>
    public Vector3 beginPos;
    public List<Transform> boxList = new List<Transform>();
    public List<Button> buttonList = new List<Button>();

    /// <summary>
    /// Matched to boxList by index, so these lists need at least as many entries as boxList.
    /// </summary>
    public List<Transform> butterInPos = new List<Transform>();
    public List<Transform> butterOutPos = new List<Transform>();


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Requires boxList and buttonList to hold at least words.Count entries. When audios is null,
    /// each word is also used as its audio key.
    /// </summary>
    public void Init(List<string> words, List<string> audios)
    {
        beginPos = transform.position;

        if(words.Count != 0)
        {
            if (boxList.Count != 0)
            {
                // All boxes are hidden first, so only the first words.Count stay visible.
                foreach (var box in boxList)
                {
                    box.gameObject.SetActive(false);
                }

                for (int i = 0; i < words.Count; i++)
                {
                    // Copied into per-iteration locals so each click handler keeps its own box and
                    // word.
                    Transform box = boxList[i];
                    box.gameObject.SetActive(true);
                    string word = words[i];
                    boxList[i].GetComponent<BoxUI>().word = words[i];

                    // Adds an AudioSource to a button only once, however many rounds call Init.
                    if (buttonList[i].gameObject.GetComponent<AudioSource>() == null)
                    {
                        buttonList[i].gameObject.AddComponent<AudioSource>();
                    }
                
                    AudioClip clip = STGameCtrl.GetAudioClip(audios == null ? words[i]: audios[i]);
                    // Clears the previous round's handler so one click does not judge twice.
                    buttonList[i].onClick.RemoveAllListeners();
                    buttonList[i].onClick.AddListener(() =>
                    {
                        AudioController.Instance.PlaySound(clip);
                        STGameManager.currentBox = box;
                        STGameManager.currentBoxWord = word;
                        Debug.Log("box word: " + STGameManager.currentBoxWord);
                        // SendMessage calls JudgeAnswer on every script on the object named
                        // "CoreEngine".
                        GameObject.Find("CoreEngine").SendMessage("JudgeAnswer");
                    });
                }
            }
        }
    }

    /// <summary>
    /// Logs each box that has no child named after its word. Once STGameCtrl.JudgeAnswer reparents
    /// a matched image, that image is such a child.
    /// </summary>
    public void JudgeAnswer()
    {
        foreach (var box in boxList)
        {
            if (box.Find(box.GetComponent<BoxUI>().word) == null)
            {
                Debug.Log("错误： " + box.GetComponent<BoxUI>().word);
            }
        }
    }

    public void ShowButterfly(Action action = null)
    {
        foreach (var button in buttonList)
        {
            button.gameObject.SetActive(true);
        }
        foreach (var item in boxList)
        {
            Sequence sequence = DOTween.Sequence();
            
            // Each box's parent moves to butterInPos at the box's index over 2 seconds.
            sequence.Append(item.parent.GetComponent<RectTransform>().DOLocalMove(butterInPos[boxList.IndexOf(item)].GetComponent<RectTransform>().localPosition, 2));
            sequence.AppendCallback(() =>
            {
                // Only the last box's sequence runs the callback. With equal durations, that
                // happens when the tweens finish together.
                if(boxList.IndexOf(item) == boxList.Count -1) //显示完最后一个之后执行回调
                {
                    action?.Invoke();
                }
            });
        }

    }

    public void HideButterfly(Action action = null)
    {
        foreach (var button in buttonList)
        {
            button.gameObject.SetActive(false);
        }
        foreach (var item in boxList)
        {
            Sequence sequence = DOTween.Sequence();

            // Same as ShowButterfly but moves toward butterOutPos. Each button is hidden before
            // the move.
            sequence.Append(item.parent.GetComponent<RectTransform>().DOLocalMove(butterOutPos[boxList.IndexOf(item)].GetComponent<RectTransform>().localPosition, 2));
            sequence.AppendCallback(() =>
            {
                if (boxList.IndexOf(item) == boxList.Count - 1) //隐藏完最后一个之后执行回调
                {
                    action?.Invoke();
                }
            });
        }
    }
}
