/*
 * Diagnostic MonoBehaviour whose button handlers check whether book words and master-sentence
 * words can load their sprite or word audio through Tools. Every miss is written only to
 * Debug.Log. One handler instead loads the GameResult scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChivoxTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onTestButtonClicked()
    {
        Debug.Log("start");

        FindMissingAudioAndImage();

    }

    /// <summary>
    /// Collects two comma-separated lists: r1 for words with no word audio, r2 for words with no
    /// sprite. A word that appears twice in the book is listed twice.
    /// </summary>
    void FindMissingAudioAndImage()
    {

        string r1 = "";
        string r2 = "";

        foreach (string s in Data.bookWordData.book.words)
        {
            if (Tools.LoadWordSprite(s) == null)
            {
                r2 = r2 + s + ", ";
            }

            if (Tools.LoadAudio(s,"word") == null)
            {
                r1 = r1 + s + ", ";
            }
        }
        Debug.Log("[MSound]" + r1);
        Debug.Log("[MI]" + r2);

    }

    /// <summary>
    /// Splits each master sentence on spaces and looks up audio by the raw token, punctuation
    /// included. Duplicates are dropped using the RemoveSymbol form, so failing tokens "cat," and
    /// "cat" are reported once. When masterSentences is null, only an empty line is logged.
    /// </summary>
    public void FindMisAudioInSentence() {
        string r = "";

        List<string> al = new List<string>();
        if (Data.masterSentences != null)
        {
            foreach (SentenceData.SentenceObj so in Data.masterSentences.sentenceslist)
            {
                string[] sa = so.sentence.Split(' ');

                foreach (string s in sa)
                {

                    if (Tools.LoadAudio(s, "word") == null)
                    {
                        if (!al.Contains(Tools.RemoveSymbol(s)))
                        {
                            al.Add(Tools.RemoveSymbol(s));
                            r = r + s + "\n";
                        }
                    }
                }
            }
        }
        Debug.Log(r);
    }

    /// <summary>
    /// Loads straight from Resources under Constants.pathVWordImage using the symbol-stripped word,
    /// and logs each miss on its own line.
    /// </summary>
    public void FindMissImage() {
        foreach (string s in Data.bookWordData.book.words)
        {
            if (Resources.Load<Sprite>(Constants.pathVWordImage + Tools.RemoveSymbol(s)) == null)
            {
                Debug.Log("MI: " + s);
            }
        }
    }

	public void ToGameResultScene()
	{
		SceneManager.LoadScene("GameResult");
	}
}
