using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// A word-carrying mole that rises and sinks 60 units with a 0.5-second tween.
/// </summary>
public class Mole : MonoBehaviour
{
    public string myWord;//地鼠上单词
    public Text wordText = null;//地鼠单词
    public GameObject correctImage = null;//正确对号
    public GameObject errorImage = null;//错误叉号

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(string word)
    {
        // Both result marks are cleared before the mole reappears with a new word.
        correctImage.SetActive(false);
        errorImage.SetActive(false);
        myWord = word;
        wordText.text = word;
        OutHole();
    }

    /// <summary>
    /// 出现
    /// </summary>
    public void OutHole()
    {
        gameObject.SetActive(true);
        Sequence sequence = DOTween.Sequence();
        // The move is relative to the current position. OutHole and InHole must alternate, or the
        // mole drifts 60 units per unmatched call.
        sequence.Append(transform.DOMove(transform.position + Vector3.up * 60, 0.5f));
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void InHole()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOMove(transform.position + Vector3.down * 60, 0.5f));
        sequence.AppendCallback(() =>
        {
            // Deactivated only after the sink finishes, so the movement stays visible.
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 显示结果
    /// </summary>
    /// <param name="b"></param>
    public void ShowResult(bool b)
    {
        // Exactly one of the two marks is shown.
        correctImage.SetActive(b);
        errorImage.SetActive(!b);
    }
}
