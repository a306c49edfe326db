/*
 * One picture option in the picture-choice round. Init resets the option's correct and wrong
 * markers and loads the word's sprite. It then tweens the option to targetPosTf over one second
 * and wires its button. The button reports this option to WordPicSelectGameCtrl.CurrentImg, but
 * only while isAllowClicked is set. SetAnswerTip shows exactly one of the two markers.
 * PointPenalty shows the score label, fades it out and moves it over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WordPicSelectItemImageCtrl : MonoBehaviour
{
    public GameObject correctObj;

    public GameObject wrongObj;

    public Image contentImg;

    public Button button;

    public Text scoreText;

    private string content;

    private Vector3 initPos;

    public Transform targetPosTf;

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void Init(string con)
    {
        correctObj.SetActive(false);
        wrongObj.SetActive(false);
        contentImg.sprite = Tools.LoadWordSprite(con);
        content = con;
        // The float casts keep the division from being integer division, which would give 0. Alpha
        // 1 restores the label after a previous PointPenalty faded it.
        scoreText.CrossFadeColor(new Color(1, (float)108 / 255, (float)43 / 255, 1), 0.1f, false, true);
        scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 156);
        scoreText.gameObject.SetActive(false);
        var tween1 = gameObject.GetComponent<RectTransform>().DOLocalMove(targetPosTf.localPosition, 1f);

        //动画序列
        Sequence sequence = DOTween.Sequence();
        //向sequence中添加动画
        sequence.Append(tween1);

        // Removing listeners first stops repeated Init calls from stacking click handlers.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate ()
        {
            if (WordPicSelectGameCtrl.isAllowClicked)
            {
                WordPicSelectGameCtrl.CurrentImg = this;
            }
        });
    }

    public void SetAnswerTip(bool b)
    {
        correctObj.SetActive(b);
        wrongObj.SetActive(!b);
    }

    public string GetContent()
    {
        return content;
    }

    public void PointPenalty()
    {
        scoreText.gameObject.SetActive(true);
        scoreText.CrossFadeColor(new Color(1, (float)108 / 255, (float)43 / 255, 0), 1f, false, true);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(scoreText.GetComponent<RectTransform>().DOLocalMove(initPos, 1f));
    }
}
