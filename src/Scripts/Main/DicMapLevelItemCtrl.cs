/*
 * Drives one level slot on the dictionary map, which stands for one slice of up to ten words from
 * the current book. Init fills the slice and then looks up the student's scores for this book. It
 * shows stars if every word in the slice has a score, and grey-locks the slot if not. A click
 * records the unit number, and if the slot is unlocked it puts the slice into the shared data and
 * loads the Prepare scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DicMapLevelItemCtrl : MonoBehaviour
{
    public Sprite graySprite, blueSprite;
    public Text text;
    public List<string> wordData;
    public List<StudentData.ScoreObj> scoreObjs;
    public List<GameObject> stars = new List<GameObject>();
    int index;
    bool isDeblock;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(int i)
    {
        index = i;
        // The label is one-based, so level index 0 reads "1".
        text.text = (index + 1) + "";
        GetWords(i);

        if (Data.student.Dictionary(Data.BookID) != null)
        {
            scoreObjs = Data.student.Dictionary(Data.BookID).words;
        }
        else
        {
            scoreObjs = null;
        }

        // A level is finished only when every word in its slice has a score record.
        if (IsOver())
        {
            SetStars(GetStarsCount(GetScore()));
        }
        else
        {
            Block();
        }



        // Each call to Init adds one more listener. The lambda captures the level index i and this
        // slot's wordData.
        GetComponent<Button>().onClick.AddListener(() => {
            TKData_Sent.Get.DictData.Setdata("unitID", (i + 1).ToString());
            if (isDeblock)
            {

                Data.dictionaryWordData = new BookWordData() { book = new BookWordData.UnitWordStruct() { words = wordData } };
                UnityEngine.SceneManagement.SceneManager.LoadScene("Prepare");
            }

        });
    }

    public void Deblock()
    {
        foreach (GameObject go in stars)
            go.SetActive(false);
        text.gameObject.SetActive(true);
        GetComponent<Image>().sprite = blueSprite;
        isDeblock = true;
    }

    /// <summary>
    /// Block leaves isDeblock unchanged, so it does not lock a slot that was unlocked before.
    /// </summary>
    public void Block()
    {
        foreach (GameObject go in stars)
            go.SetActive(false);
        text.gameObject.SetActive(false);
        GetComponent<Image>().sprite = graySprite;
    }

    /// <summary>
    /// Deblock hides all the stars first, then the first count stars are shown, so stars must hold
    /// at least three entries.
    /// </summary>
    public void SetStars(int count)
    {
        Deblock();
        for (int i = 0; i < count; i++)
        {
            stars[i].SetActive(true);
        }
    }

    /// <summary>
    /// Scores above 85 fall to the else branch and give 3 stars; an average of 70 gives 2.
    /// </summary>
    public int GetStarsCount(float score)
    {
        int starsCount = 0;

        if (score <= 0f)
        {
            starsCount = 0;
        }
        else if (score <= 40f && score >= 1f)
        {
            starsCount = 1;
        }
        else if (score >= 41f && score <= 85f)
        {
            starsCount = 2;
        }
        else
        {
            starsCount = 3;
        }

        return starsCount;
    }

    public bool IsOver()
    {
        bool isOver = true;

        if (scoreObjs == null)
        {
            isOver = false;
        }
        else
        {
            foreach (var word in wordData)
            {
                if (scoreObjs.Find((s => s.id == word.ToString())) == null)
                {
                    isOver = false;
                }
            }
        }
        return isOver;
    }

    public void GetWords(int i)
    {
        wordData = new List<string>();
        // Slice i covers words i*10 to i*10+9. With 25 words, i=2 fails the check (29 > 24) and
        // takes words 20 to 24 only.
        if (i * 10 + 9 <= Data.bookWordData.book.words.Count - 1)
        {
            for (int j = i * 10; j < i * 10 + 10; j++)
            {
                wordData.Add(Data.bookWordData.book.words[j]);
            }
        }
        else
        {
            for (int k = i * 10; k < Data.bookWordData.book.words.Count; k++)
            {
                wordData.Add(Data.bookWordData.book.words[k]);
            }
        }
    }

    /// <summary>
    /// The scores of records whose id is in this slice are added up and divided by the slice's
    /// size. For example, 10 words with a total of 700 give 70.
    /// </summary>
    public float GetScore()
    {
        float score = 0f;
        if (scoreObjs != null)
        {
            foreach (StudentData.ScoreObj so in scoreObjs)
            {
                if (wordData.Contains(so.id))
                    score += so.score;
            }
        }
        Debug.Log(index + "<--[score]-->" + score / wordData.Count);
        return score / wordData.Count;
    }
}
