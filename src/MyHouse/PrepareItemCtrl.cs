/*
 * Fills one row of a practice list for a word, a sentence or a numbered paragraph line. It sets
 * the text, and for words also the image and audio, then looks up the student's stored score in
 * Book or Dictionary mode. It shows a crying, neutral or smiling icon with a coloured score. The
 * row keeps its id, content and audio for callers to read back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// 提交准备Item
/// </summary>
public class PrepareItemCtrl : MonoBehaviour
{
    public GameObject scoreImage;

    public Image wordImage;
    public Text contentText;


    string content;

    public string id;

    public Image icon;

    public Button button;

    public Transform recordArea;

    public Sprite crySprite;
    public Sprite smileSprite;
    public Sprite usualSprite;
    public AudioClip audioClip;

    /// <summary>
    /// Chooses the score table GetScore consults; a paragraph has no lookup and so scores 0.
    /// </summary>
    ElementType elementType;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 初始化Item
    /// </summary>
    /// <param name="word"></param>
    public void InitWord(string word, float score = 0)
    {
        // The word serves as the id and as the key for its sprite and audio. TKP books keep the
        // sprite's native size, and Dictionary mode caps the width at 300.
        scoreImage.SetActive(false);

        contentText.text = word;
        wordImage.sprite = Tools.LoadWordSprite(word);
        if(Data.BookID.Contains("TKP"))
        {
            wordImage.SetNativeSize();
        }
        audioClip = Tools.LoadAudio(word, "word");

        id = word;
        content = contentText.text;
        elementType = ElementType.Word;

        if (Director.inType == Director.InType.Dictionary && wordImage.sprite != null)
        {
            wordImage.GetComponent<RectTransform>().sizeDelta = SetImageSize(wordImage.sprite, 300);
        }

        SetScoreEmoji(GetScore());
    }

    public void InitPsentence(int num, string sent, float score = 0)
    {
        // Paragraph lines use the passed score directly instead of GetScore, and set neither id
        // nor audio.
        scoreImage.SetActive(false);
        icon.gameObject.SetActive(false);
        contentText.text = num + ". " + sent;

        content = sent;
        elementType = ElementType.Paragraph;
        SetScoreEmoji(score);
    }

    public void InitSentence(int num, string sentenceID, string sent, string sentenceType, float score = 0)
    {
        // The display text carries the number prefix; content keeps the bare sentence.
        scoreImage.SetActive(false);
        icon.gameObject.SetActive(false);
        contentText.text = num + ". " + sent;

        content = sent;

        audioClip = Tools.LoadAudio(sentenceID, sentenceType);

        elementType = ElementType.Sentence;
        id = sentenceID;

        SetScoreEmoji(GetScore());
    }

    /// <summary>
    /// Set by GetScore according to whether a stored score exists, and forced true by any nonzero
    /// score.
    /// </summary>
    public bool isLearned;
    public void SetScoreEmoji(float score)
    {
        // Unlearned rows hide both the icon and the score. Otherwise scores up to 59 show red with
        // a crying icon, above 59 up to 85 orange, and above 85 green; for example, 72 shows
        // orange. A stored score of 0 still counts as learned and shows a red 0.
        if (score != 0)
        {
            isLearned = true;
        }
        if (isLearned)
        {
            icon.gameObject.SetActive(true);
        }
        else
        {
            icon.gameObject.SetActive(false);
            scoreImage.SetActive(false);
            return;
        }

        if (score <= 59)
        {
            icon.sprite = crySprite;
            scoreImage.transform.Find("Text").GetComponent<Text>().text = "<color=red>" + score + "</color>";
        }
        else if (score > 59 && score <= 85)
        {
            icon.sprite = usualSprite;
            scoreImage.transform.Find("Text").GetComponent<Text>().text = "<color=orange>" + score + "</color>";
        }
        else
        {
            icon.sprite = smileSprite;
            scoreImage.transform.Find("Text").GetComponent<Text>().text = "<color=green>" + score + "</color>";
        }
    }

    public AudioClip GetAudioClip()
    {
        return audioClip;
    }

    public Transform GetRecordArea()
    {
        return recordArea;
    }

    public string GetContent()
    {
        return content;
    }

    public static implicit operator PrepareItemCtrl(Transform v)
    {
        // Lets a Transform be used where a PrepareItemCtrl is expected by fetching the component.
        return v.GetComponent<PrepareItemCtrl>();
    }

    public float GetScore()
    {
        // Book mode reads word or sentence scores from the current book, and Dictionary mode reads
        // only word scores. A missing record gives 0 and marks the row as unlearned.
        float score = 0;

        StudentData.ScoreObj scoreObj = null;
        switch (Director.inType)
        {
            case Director.InType.Book:
                StudentData.BookObj node = Data.student.Book(Data.BookID);
                if (node != null)
                {
                    switch (elementType)
                    {
                        case ElementType.Word:
                            if (node != null && node.words.Count != 0)
                            {
                                scoreObj = node.WordScore(id);
                            }

                            break;
                        case ElementType.Sentence:
                            if (node.sentences.Count != 0)
                            {
                                scoreObj = node.SentenceScore(id);
                            }

                            break;
                    }

                }
                break;
            case Director.InType.Dictionary:
                StudentData.DictionaryObj dictionary = Data.student.Dictionary(Data.BookID);
                if (dictionary != null && dictionary.words.Count != 0)
                {
                    scoreObj = dictionary.WordScore(id);
                }
                break;
        }
        if (scoreObj != null)
        {
            score = scoreObj.score;
            isLearned = true;
        }
        else
        {
            isLearned = false;
        }
        return score;
    }

    public Vector2 SetImageSize(Sprite sourSprite, float targetWidth)
    {
        Vector2 tempSize;
        // Shrinks to the target width while keeping the aspect ratio; narrower sprites keep their
        // size. Example: 600×400 with a target of 300 scales by 0.5 to 300×200.
        float tempWidth = sourSprite.rect.width;
        float tempHeight = sourSprite.rect.height;

        if (tempWidth > targetWidth)
        {
            float scale = targetWidth / tempWidth;
            tempWidth = targetWidth;
            tempHeight *= scale;
        }

        tempSize.x = tempWidth;
        tempSize.y = tempHeight;
        return tempSize;
    }
}
