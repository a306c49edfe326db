/*
 * Builds the item list for a dialogue view from the current dialogue in DialogueManager, one item
 * per line, and serves items by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiaTreeViewMgr : MonoBehaviour
{
    private static DiaTreeViewMgr instance;
    private string id;
    public static DiaTreeViewMgr Get
    {
        get
        {
            // Found lazily with FindObjectOfType and cached; null if none is in the scene.
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<DiaTreeViewMgr>();
            }
            return instance;
        }
    }

    void Start()
    {
    }

    private List<TreeViewItemContent> mItemDataList = new List<TreeViewItemContent>();

    public TreeViewItemContent GetItemDataByIndex(int index)
    {
        // Out-of-range indexes return null instead of throwing.
        if (index < 0 || index >= mItemDataList.Count)
        {
            return null;
        }
        return mItemDataList[index];
    }

    public int TreeViewItemCount
    {
        get
        {
            return mItemDataList.Count;
        }
    }

    public void LoadDiaLogueList()
    {
        List<string> list = new List<string>();
        foreach (string s in Data.bookWordData.book.dialogueids)
        {
            list.Add(s);
        }

        mItemDataList.Clear();
        for (int i = 0; i < DialogueManager.dialogueObj.lines.Count; i++)
        {
            TreeViewItemContent item = new TreeViewItemContent();
            item.sentenceID = DialogueManager.dialogueObj.lines[i].s;
            item.sentence = DialogueManager.dialogueObj.lines[i].line;
            item.speakerName = DialogueManager.dialogueObj.speakers[DialogueManager.dialogueObj.lines[i].s];
            item.dialogueID = DialogueManager.dialogueObj.id + "S" + (i + 1).ToString("D4");

            mItemDataList.Add(item);
        }
        // Sets InterchangeMgr's times to the speaker count and resets timesIndex.
        InterchangeMgr.times = DialogueManager.dialogueObj.speakers.Count;
        InterchangeMgr.timesIndex = 0;
    }

    void Update()
    {

    }
}
