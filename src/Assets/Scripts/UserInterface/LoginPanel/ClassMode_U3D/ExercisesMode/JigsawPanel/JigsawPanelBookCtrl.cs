/*
 * Book tile in the jigsaw exercises. When enabled it loads the book's word data and the student's
 * record for that book, and it unlocks the tile only when the student has some progress. A click
 * passes that progress and the tile's name to MyPuzzle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JigsawPanelBookCtrl : MonoBehaviour
{
    public BookWordData bookWordData;
    public StudentData.BookObj bookObj;
    public Transform maskImage;

    void Start()
    {
        // Start runs after the first OnEnable, so tempFloat is already computed when the handler
        // reads it.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(()=> 
        {
            MyPuzzle.bookSchedule = tempFloat;
            MyPuzzle.spriteName = transform.name;
        });
    }

    void Update()
    {

    }

    void OnEnable()
    {
        LoadData();
        maskImage =transform.Find("Image");
        maskImage.gameObject.SetActive(true);
        GetComponent<Button>().interactable = false;
        if (CalculateSchedule() > 0)
        {
            maskImage.gameObject.SetActive(false);
            GetComponent<Button>().interactable = true;
        }
    }

    private void LoadData()
    {
        // The tile's object name is the book key, e.g. "X" loads "SCHOOL_X_0".
        bookWordData = Data.GetBookData("SCHOOL_" + transform.name + "_0");
        bookObj = Data.student.Book(transform.name);
    }

    public float tempFloat;
    private float CalculateSchedule()
    {
        float allSum = bookWordData.book.words.Count + bookWordData.book.sentences.Count;
        float mySum = 0;
        if (bookObj != null)
        {
            mySum = bookObj.words.Count + bookObj.sentences.Count;
        }
        // Progress is the student's words plus sentences over the book's, e.g. 30 of 120 gives
        // 0.25; with no student record it is 0. A book with no words or sentences gives 0/0, which
        // is NaN and leaves the tile locked.
        tempFloat = mySum / allSum;
        return (float)mySum / (float)allSum;
    }

    public float GetSchedule()
    {
        return tempFloat;
    }
}
