/*
 * Builds a draggable word object for each word of a sentence and checks placed words against the
 * sentence in order. WordMoveCtrl calls JudgeWord on a drop or a click. A match advances
 * nextJudgeWordIndex, and placing the last word calls MSGameCtrl1.ReadyRecord. RemoveContent
 * destroys the words between sentences.
 */
using static FenraRa.AiEngine;
using System.Collections.Generic;
using UnityEngine;

public class MSGameSentenceCtrl : MonoBehaviour
{
    public string sentence;
    public Transform wordPrefab;
    public string[] words;
    public AudioClip correctAudio;
    public AudioClip errorAudio;
    public AudioController audioController;
    public List<string> answerList = new List<string>();
    public List<Transform> wordsTf = new List<Transform>();
    public MSGameCtrl1 msGameCtrl1;
    private int nextJudgeWordIndex;
    /// <summary>
    /// Static screen x where the next accepted word goes. Init resets it to the x of the prefab's
    /// parent, and WordMoveCtrl adds each placed word's width.
    /// </summary>
    public static float newWordPosx;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Init(string sent)
    {
        nextJudgeWordIndex = 0;
        newWordPosx = wordPrefab.parent.position.x;
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
        sentence = sent.Trim();
        bool isChangeSize = false;
        if (sent.Length > 30)
        {
            isChangeSize = true;
        }
        words = sentence.Split(' ');
        wordPrefab.gameObject.SetActive(false);
        for (int i = 0; i < words.Length; i++)
        {
            Transform word = Instantiate(wordPrefab, transform);
            word.gameObject.SetActive(true);
            word.name = words[i];
            // Sentences longer than 30 characters, counted on the untrimmed text, get shrunk
            // letters. The divisor is (length - 50) * 0.03 + 2; for example, 40 characters gives
            // 1.7.
            word.GetComponent<WordMoveCtrl>().Init(words[i], i, isChangeSize, (sent.Length - 50) * 0.03f + 2);
            wordsTf.Add(word);
        }
    }

    public bool JudgeWord(string word, int index)
    {
        Debug.Log("[word]-->" + word + "    [index]-->" + index);
        answerList.Add(word);
        // Only the word at nextJudgeWordIndex is accepted, so words must go in sentence order. A
        // wrong word is taken back out of answerList.
        if(words[nextJudgeWordIndex].Trim() == word)
        {
            audioController.PlaySound(correctAudio);
            Debug.Log("[正确]");
            // When the number of accepted words equals the word count, recording is readied.
            if (answerList.Count == words.Length)
            {
                msGameCtrl1.ReadyRecord();
            }
            nextJudgeWordIndex++;
            return true;
        }
        else
        {
            audioController.PlaySound(errorAudio);
            Debug.Log("[错误]");
            answerList.Remove(word);
            return false;
        }
    }

    /// <summary>
    /// Clears the answers and destroys the word objects. nextJudgeWordIndex is not reset here; Init
    /// resets it.
    /// </summary>
    public void RemoveContent()
    {
        if (answerList.Count != 0)
        {
            answerList.Clear();
        }
        if (wordsTf.Count != 0)
        {
            for (int i = 0; i < wordsTf.Count; i++)
            {
                Destroy(wordsTf[i].gameObject);
            }
            wordsTf.Clear();
        }
    }
}
