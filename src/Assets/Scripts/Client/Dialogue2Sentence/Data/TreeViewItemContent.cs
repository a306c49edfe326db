/*
 * Plain data for one dialogue row: ids, line text and speaker name filled by DiaTreeViewMgr, plus
 * a sentence list whose getter returns null outside 0..Count-1.
 */
using System.Collections.Generic;
using UnityEngine;


public class TreeViewItemContent
{
    public string dialogueID;
    public int sentenceID;
    public string sentence;
    public string speakerName;
    public int speakerIndex;
    public List<string> sentences = new List<string>();
    public int sentenceCount { get { return sentences.Count; } }

    public void AddSentence(string sent)
    {
        sentences.Add(sent);
    }

    public string GetSentence(int index)
    {
        if (index < 0 || index >= sentences.Count)
        {
            return null;
        }
        return sentences[index];
    }
}
