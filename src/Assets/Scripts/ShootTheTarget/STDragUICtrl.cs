using UnityEngine;
using UnityEngine.UI;

public class DragUI : MonoBehaviour
{
    public Image image;
    private string word;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(string w)
    {
        word = w;
        image.sprite = Tools.LoadWordSprite(w);
    }

    /// <summary>
    /// The static drag fields must be set before SendMessage, which calls JudgeAnswer on CoreEngine
    /// synchronously and reads them.
    /// </summary>
    public void PointDown()
    {
        Debug.Log("点击");
        AudioController.Instance.PlayWordSound(word);
        STGameManager.currentDragUI = transform;
        STGameManager.currentDragWord = word;
        Debug.Log("drag word: " + STGameManager.currentDragWord);
        GameObject.Find("CoreEngine").SendMessage("JudgeAnswer");
        
    }
}
