/*
 * Holds the pool of word buttons the player picks from. The buttons are created as children of
 * this transform and tracked in wordList. Each button is found by its object name, which is the
 * word plus a trailing space, so RemoveWord and Cancel need that same form. RemoveWord only hides
 * a button's text and image, Cancel shows it again or adds a new button, and Clear destroys them
 * all.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MSAnswerCtrl : MonoBehaviour
{
    public List<Transform> wordList = new List<Transform>();


    public Transform wordButtonPrefab;

    public MSGameCtrl gameCtrl;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(string[] words,int index)
    {
        // Fills the pool only when it is empty, starting at index. A null array or an out-of-range
        // index adds nothing.
        if (words != null && index >= 0 && index < words.Length && wordList.Count == 0)
        {
            for (int i = index;i<words.Length;i++)
            {
                AddWord(words[i] + " ");
            }
        }
    }

    public void AddWord(string word)
    {
        Transform wordbtn = Instantiate(wordButtonPrefab, transform);
        wordbtn.name = word;
        wordbtn.Find("Text").GetComponent<Text>().text = word;
        wordList.Add(wordbtn);
    }

    public void RemoveWord(string word)
    {
        if (wordList.Count != 0)
        {
            // Transform.Find returns the first child with that name, so when a word appears twice,
            // only one button is hidden per call.
            Transform wordobj = transform.Find(word);
            if (wordobj != null)
            {
                wordobj.Find("Text").gameObject.SetActive(false);
                wordobj.GetComponent<Image>().enabled =false;
            }
        }
    }

    public void Clear()
    {
        // Destroyed buttons stay as children until the end of the frame, but the list is emptied
        // at once, so a later Init can refill it.
        if (wordList.Count != 0)
        {
            for (int i = 0;i<wordList.Count;i++)
            {
                Destroy(wordList[i].gameObject);
            }
            wordList.Clear();
        }
    }

    public void Cancel(string word)
    {
        if (word != null)
        {
            Transform wordobj = transform.Find(word);
            if (wordobj != null)
            {
                wordobj.Find("Text").gameObject.SetActive(true);
                wordobj.GetComponent<Image>().enabled = true;
            }
            else
            {
                // A word with no matching button gets a new one, which is also added to wordList.
                AddWord(word);
            }
        }
    }
}
