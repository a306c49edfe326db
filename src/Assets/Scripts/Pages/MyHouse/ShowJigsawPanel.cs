/*
 * Shows the jigsaw image of the first book and hides the button of each unit that already has a
 * positive score, so finished units no longer cover the picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowJigsawPanel : MonoBehaviour
{
    public Image bookImage;

    public Button[] booksImages;


    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnEnable()
    {
        //加载拼图图片
        string bookName = Constants.booksName[0];
        Sprite bookSprite = Resources.Load<Sprite>("Jigsaw/" + bookName);
        bookImage.sprite = bookSprite;

        Data.LoadBookData(Data.courseObj.courseid, Data.courseObj.chosenbook,0);

        //获取课本板块下的所有单元进度按钮
        if(booksImages.Length==0)
        {
            booksImages = bookImage.GetComponentsInChildren<Button>();
        }

        
        for (int i = 0; i < booksImages.Length; i++)
        {
            Debug.Log(i);
            int score = GetScore(i);
            if (score > 0)
            {
                booksImages[i].gameObject.SetActive(false);

            }
            else
            {
                booksImages[i].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 取出某个单元的分数
    /// </summary>
    /// <param name="pItemIndex"></param>
    /// <returns></returns>
    private int GetScore(int pItemIndex)
    {
        int wScore = Director.GetBookUnitWordScore(pItemIndex);
        if (wScore == -1)
        {
            wScore = 0;
        }
        int pScore = Director.GetBookUnitParagraphScore(pItemIndex);
        int sScore = Director.GetBookUnitSentenceScore(pItemIndex);
        if (sScore == -1)
        {
            sScore = 0;
        }
        int dScore = Director.GetBookUnitDialogueScore(pItemIndex);
        // The unit score is the floored mean of word and sentence scores, with -1 (no data)
        // counted as 0; e.g. word 80 and sentence -1 give 40, which hides that unit's button.
        return (int)(Mathf.Floor((wScore + sScore) / 2));
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
