/*
 * One row in a book-unit list. SetItemData reads the unit's scores from Director, shows a tag when
 * the combined score is positive, loads the unit's cover image from Resources, and stores the
 * index. onItemClicked later passes that index to Director.OpenUnit, so it sends -1 if SetItemData
 * was never called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassListItem : MonoBehaviour
{
    public Image tagImage;
    public Sprite sprite;
    public Sprite noSprite;

    public Image myImage;

    public int score = 0;

    void OnEnable()
    {

    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

	public void Init()
	{

    }

    private int itemDataIndex = -1;
	public void SetItemData(int pItemIndex)
	{
        tagImage.gameObject.SetActive(false);
        
        int temp_wordScore = Director.GetBookUnitWordScore(pItemIndex);
        // Each -1 score is treated as 0 so it cannot pull the average below zero.
        if (temp_wordScore == -1) {
            temp_wordScore = 0;
        }
        int temp_paragraphScore = Director.GetBookUnitParagraphScore(pItemIndex);
        if (temp_paragraphScore == -1)
        {
            temp_paragraphScore = 0;
        }
        int temp_sentenceScore = Director.GetBookUnitSentenceScore(pItemIndex);
        if (temp_sentenceScore == -1)
        {
            temp_sentenceScore = 0;
        }
        int temp_dialogueScore = Director.GetBookUnitDialogueScore(pItemIndex);
        if (temp_dialogueScore == -1)
        {
            temp_dialogueScore = 0;
            
        }

        // Only the word and sentence scores count; paragraph and dialogue scores are just logged.
        // For example, word 80 and sentence 75 give floor(155 / 2) = 77.
        int t_score = (int)Mathf.Floor((temp_wordScore + temp_sentenceScore) / 2f);
        Debug.Log(temp_wordScore + ":" + temp_paragraphScore + ":" + temp_dialogueScore + ":" + temp_sentenceScore+":"+t_score);
        score = t_score;
        if (t_score > 0)
        {
            tagImage.sprite = sprite;
            tagImage.gameObject.SetActive(true);
        }
        else {
            tagImage.gameObject.SetActive(false);
        }
        #region 图片设置
        string bookname = Constants.booksName[0];
        // The image suffix is one-based: item index 2 loads "<book>-3" inside the first book's
        // folder.
        string tPath = "Books/"+ bookname + "/"+ bookname+"-"+(pItemIndex+1);

        Sprite tSprite = Resources.Load<Sprite>(tPath);
        // With no cover image, the tag switches to noSprite and is shown, which overrides the
        // score tag; myImage keeps whatever sprite it already had.
        if (tSprite == null) {
            tagImage.sprite = noSprite;
            tagImage.gameObject.SetActive(true);
            Debug.Log(tPath);
        }else{
            myImage.sprite = tSprite;
        }
        #endregion

        itemDataIndex = pItemIndex; 
        Button tButton = this.GetComponent<Button>();
	}

    public void onItemClicked() {
        Director.OpenUnit(itemDataIndex);
    }
}
