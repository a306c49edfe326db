/*
 * Shows one scored result row. Init fills the index and content labels, stores the element type,
 * score and sentence id, and draws the stars from the score. The row's record button then makes
 * this row the current item on the shared GameResultCtrl and asks it to get ready to record.
 * SetStars later replaces the score and redraws the stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResult_ItemCtrl : MonoBehaviour
{
    public StarGroupCtrl starGroupCtrl;
    public Text indexText;

    public Text contentText;

    public Button recordButton;
    public GameObject recordPanel;

    private ElementType type;
    private string content;
    public string sentenceID;
    public float score;

    void Start()
    {

    }

    void Update()
    {

    }
    public void Init(string co, int id, ElementType ty, float sc, string sentenceid = "")
    {
        content = co;
        type = ty;
        score = sc;
        contentText.text = content;
        indexText.text = id.ToString();
        sentenceID = sentenceid;
        starGroupCtrl.StarsCtrl(score);
        recordButton.gameObject.SetActive(true);
        recordButton.onClick.AddListener(() => {
            GameResultCtrl.Instance.currentItem = this;
            GameResultCtrl.Instance.ReadyRecord();
        });
    }

    public string GetSentenceID()
    {
        return sentenceID;
    }

    /// <summary>
    /// Sets the stored score and the displayed stars together, so GetScore always returns the value
    /// the stars show.
    /// </summary>
    public void SetStars(float sc)
    {
        score = sc;
        starGroupCtrl.StarsCtrl(sc);
    }

    public ElementType GetElementType()
    {
        return type;
    }
    public string GetContent()
    {
        return content;
    }
    public float GetScore()
    {
        return score;
    }
}
