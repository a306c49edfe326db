/*
 * Shows one word on a leaf and fades the leaf in and out with DOTween. It also hands out the areas
 * where the game parents the record button and the stars.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Ladybird_LeafCtrl : MonoBehaviour
{
    private string word;
    public Text wordText;
    public Transform recordButtonArea;
    public Transform startsArea;
    private RectTransform rectTransform;
    void Start()
    {
        
    }

    /// <summary>
    /// 初始化。
    /// </summary>
    /// <param name="w"></param>
    public void Init(string w)
    {
        gameObject.SetActive(true);
        word = w;
        wordText.gameObject.SetActive(true);
        wordText.text = word;
        wordText.horizontalOverflow = HorizontalWrapMode.Overflow;
        wordText.fontSize = 60;
        // The object is renamed to its word, so the row's click log prints the word.
        transform.name = word;
        rectTransform = GetComponent<RectTransform>();
        
        Show();
    }

    public Transform GetRecordButtonArea()
    {
        return recordButtonArea;
    }

    public Transform GetStartsArea()
    {
        return startsArea;
    }

    public string GetWord()
    {
        return word;
    }

    /// <summary>
    /// 隐藏。
    /// </summary>
    public void Hide(bool isHideObj,System.Action action= null)
    {
        // Text and image fade to zero over two seconds in parallel. The callback is attached to
        // the image sequence, so it runs once both fades finish.
        Sequence sequence_1 = DG.Tweening.DOTween.Sequence();
        sequence_1.Append(DOTweenModuleUI.DOFade(wordText, 0f, 2f));
        Sequence sequence_2 = DG.Tweening.DOTween.Sequence();
        sequence_2.Append(DG.Tweening.DOTweenModuleUI.DOFade(GetComponent<Image>(), 0f, 2f));
        sequence_2.AppendCallback(delegate ()
        {
            if (isHideObj)
            {
                // Without isHideObj the leaf stays active in place but invisible.
                gameObject.SetActive(false);
            }
            action?.Invoke();
        });
    }

    public void Show(System.Action action= null)
    {
        Sequence sequence_1 = DG.Tweening.DOTween.Sequence();
        sequence_1.Append(DOTweenModuleUI.DOFade(wordText, 1f, 2f));
        Sequence sequence_2 = DG.Tweening.DOTween.Sequence();
        // The image fades in over one second while the text takes two, so action fires before the
        // text is fully shown.
        sequence_2.Append(DG.Tweening.DOTweenModuleUI.DOFade(GetComponent<Image>(), 1f, 1f));
        sequence_2.AppendCallback(delegate ()
        {
            action?.Invoke();
        });
    }
}
