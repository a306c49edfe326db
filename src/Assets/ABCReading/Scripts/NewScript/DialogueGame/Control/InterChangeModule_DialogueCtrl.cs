/*
 * Holds the scrolling list of chat bubbles for role-swap mode. Init records the list's starting
 * position and hides it, and SetDialogueContent rebuilds one bubble per line for the role in
 * InterChangeModuleManager.nowSpeaker. MoveUp and ResetPos tween the list and then run a callback,
 * which is how InterChangeModuleCtrl chains its steps. GetNowDialogue returns a bubble by line
 * index.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InterChangeModule_DialogueCtrl : MonoBehaviour
{
    private List<GameObject> dialogueItemObjs = new List<GameObject>();
    public Transform dialogueItemPrefab;
    private Vector3 beginVector3;
    private DialogueObj dialogueObj;
    private RectTransform rectTransform;
    void Start()
    {

    }
    void Update()
    {

    }
    public void Init(DialogueObj dialogue)
    {
        dialogueObj = dialogue;
        // Starting position that ResetPos returns to when a new role begins.
        beginVector3 = transform.localPosition;
        transform.localPosition = beginVector3;
        rectTransform = GetComponent<RectTransform>();
        gameObject.SetActive(false);
        dialogueItemPrefab.gameObject.SetActive(false);
    }
    public void SetDialogueContent()
    {
        if (dialogueItemObjs != null)
        {
            for (int i = 0; i < dialogueItemObjs.Count; i++)
            {
                Destroy(dialogueItemObjs[i]);
            }
            dialogueItemObjs.Clear();
        }
        if (dialogueObj != null)
        {
            string ID = dialogueObj.id;
            string TKIDSub = ID.Substring(0, 8);
            // Sentence IDs are the first 8 characters of dialogueObj.id followed by a two-digit
            // running number that starts at its numeric suffix; a suffix of 07 gives ...07 and
            // ...08 for the first two lines.
            int iSub = Int32.Parse(ID.Substring(8));
            //遍历句子
            foreach (var item in dialogueObj.lines)
            {
                string id = TKIDSub + iSub.ToString("00");
                Transform transform = Instantiate(dialogueItemPrefab, dialogueItemPrefab.parent);
                transform.gameObject.SetActive(true);
                InterChangeModule_ItemCtrl interChangeModule_ItemCtrl = transform.GetComponent<InterChangeModule_ItemCtrl>();
                // Lines of the current role are placed on the right and marked for recording by
                // the item; all others go on the left.
                if (item.s == InterChangeModuleManager.nowSpeaker)
                {
                    interChangeModule_ItemCtrl.Init(Direction.RIGHT, item.line, dialogueObj.speakers[item.s], id);
                }
                else
                {
                    
                    interChangeModule_ItemCtrl.Init(Direction.LEFT, item.line, dialogueObj.speakers[item.s], id);
                }
                dialogueItemObjs.Add(transform.gameObject);
                iSub++;
            }
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 往上移动
    /// </summary>
    public void MoveUp(Action action = null)
    {
        Sequence sequence = DOTween.Sequence();
        // Moves up by moveHight from the current position over 1 second, so each call shifts the
        // list one step further. The callback runs when the tween ends.
        sequence.Append(rectTransform.DOLocalMoveY(transform.localPosition.y + InterChangeModuleManager.moveHight, 1));
        sequence.AppendCallback(()=> {
            action?.Invoke();
        });
    }
    public void ResetPos(Action action = null)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOLocalMoveY(beginVector3.y, 1));
        sequence.AppendCallback(() => {
            action?.Invoke();
        });
    }
    public InterChangeModule_ItemCtrl GetNowDialogue(int index)
    {
        // Returns null when no bubbles exist. Otherwise the index must be below the line count,
        // which MoveDialogueContent checks before this is reached.
        if (dialogueItemObjs.Count!=0)
        {
            return dialogueItemObjs[index].GetComponent<InterChangeModule_ItemCtrl>();
        }
        return null;
    }
}
