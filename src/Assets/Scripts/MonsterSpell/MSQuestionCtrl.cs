/*
 * Keeps a stack of word labels made from a prefab. Init adds the word at index only when the list
 * is empty, and AddWord appends one labelled instance. Cancel removes the newest label and returns
 * its name, and Clear destroys every label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MSQuestionCtrl : MonoBehaviour
{
    public Transform wordPrefab;
    public List<Transform> wordList = new List<Transform>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Init(string[] words, int index)
    {
        // A null array, an out-of-range index or a non-empty list leaves the list unchanged.
        if (words != null && index >= 0 && index < words.Length)
        {
            if (wordList.Count == 0)
            {
                AddWord(words[index]);
            }
        }
    }

    public void AddWord(string str)
    {
        if (str != null)
        {
            Transform word = Instantiate(wordPrefab, transform);
            word.name = str;
            word.Find("Text").GetComponent<Text>().text = str;
            wordList.Add(word);
        }
    }

    public void Clear()
    {
        for(int i = 0; i < wordList.Count; i++)
        {
            Destroy(wordList[i].gameObject);
        }
        wordList.Clear();
    }

    public string Cancel()
    {
        // Returns null when there is no word to remove.
        string str = null;
        if (wordList.Count != 0)
        {
            Transform word = wordList[wordList.Count - 1];
            wordList.Remove(word);
            str = word.name;
            Destroy(word.gameObject);
        }
        
        return str;
    }
}
