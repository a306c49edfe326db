/*
 * A flip-card tile for a word memory game. Start looks up the cover and picture children by name.
 * Init then loads the word as a picture or as text, resets the score label and flips the card
 * face-down. Init also wires the cover button so that clicks fill WordMemoryGameCtrl.FirstImage
 * and then SecondImage. RotateImage hides the face and ShowImage reveals it; each runs two
 * 0.5-second rotations and then an optional callback. BonusPoint floats and fades the score label.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class WordMemoryItemImageCtrl : MonoBehaviour
{
    public Transform mask;
    public Image image;
    public Text wordText;
    public Transform maskImage;
    public Text scoreText;
    private string content;
    /// <summary>
    /// Gates the cover button. Init sets it to true; other code must set it to false to block
    /// selection.
    /// </summary>
    public bool isClick;

    // Use this for initialization
    private void Start()
    {
        // These lookups overwrite any references set in the inspector. Init depends on mask, image
        // and maskImage being found here first.
        mask = gameObject.transform.Find("Mask");
        image = mask.Find("Image").GetComponent<Image>();
        maskImage = transform.Find("MaskImage");
        maskImage.gameObject.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// The type argument chooses which face is shown. "image" shows the sprite, "text" shows the
    /// word, and any other value leaves both hidden.
    /// </summary>
    public void Init(string word, string type)
    {
        content = word;
        isClick = true;
        image.sprite = Tools.LoadWordSprite(word);
        wordText.text = word;
        image.gameObject.SetActive(false);
        wordText.gameObject.SetActive(false);

        // The label is returned to opaque black and its start height before it is hidden, so
        // BonusPoint can animate it again for each new word.
        scoreText.CrossFadeColor(new Color(0, 0, 0, 1), 0.1f, false, true);
        scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
        scoreText.gameObject.SetActive(false);

        if (type == "image")
        {
            image.gameObject.SetActive(true);
        }
        else if (type == "text")
        {
            wordText.gameObject.SetActive(true);
        }
        RotateImage();

        maskImage.GetComponent<Button>().onClick.RemoveAllListeners();
        // The first click stores this tile as FirstImage and the next click stores it as
        // SecondImage. Further clicks do nothing until the game controller clears those fields.
        maskImage.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (isClick)
            {
                if (WordMemoryGameCtrl.FirstImage == null)
                {
                    WordMemoryGameCtrl.FirstImage = this;
                }
                else if (WordMemoryGameCtrl.SecondImage == null)
                {
                    WordMemoryGameCtrl.SecondImage = this;
                }
            }
        });
    }

    /// <summary>
    /// playAction runs at once, before any rotation. action runs only after both tweens finish,
    /// about one second later.
    /// </summary>
    public void RotateImage(Action action = null, Action playAction = null)
    {
        if (playAction != null)
        {
            playAction();
        }
        maskImage.gameObject.SetActive(true);
        // Turning the face to 90 degrees on Y makes it edge-on. The cover then turns from its
        // stored angle to face the player. Appending the tweens makes them run one after the
        // other.
        var tween1 = mask.GetComponent<RectTransform>().DORotate(new Vector3(0, 90, 0), 0.5f).SetUpdate(false).SetEase(Ease.Linear);
        var tween2 = maskImage.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), 0.5f)
                .SetUpdate(false).SetEase(Ease.Linear);
        //动画序列
        Sequence sequence = DOTween.Sequence();
        sequence.SetUpdate(false);
        //向sequence中添加动画
        sequence.Append(tween1);
        sequence.Append(tween2);
        sequence.AppendCallback(() => { action?.Invoke(); });
    }

    public void ShowImage(Action action = null)
    {
        // The cover is hidden at once. Its rotation to -90 only resets its angle, so the next
        // RotateImage can turn it back to 0.
        maskImage.gameObject.SetActive(false);
        var tween1 = mask.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), 0.5f).SetUpdate(false).SetEase(Ease.Linear);
        var tween2 = maskImage.GetComponent<RectTransform>().DORotate(new Vector3(0, -90, 0), 0.5f)
                .SetUpdate(false).SetEase(Ease.Linear);
        //动画序列
        Sequence sequence = DOTween.Sequence();
        sequence.SetUpdate(false);
        //向sequence中添加动画
        sequence.Append(tween1);
        sequence.Append(tween2);
        sequence.AppendCallback(() => { action?.Invoke(); });
    }

    public string GetWord()
    {
        return content;
    }

    public void BonusPoint()
    {
        scoreText.gameObject.SetActive(true);
        // The colour's alpha is 0, so the label fades out over one second while it rises to a
        // local Y of 180.
        scoreText.CrossFadeColor(new Color(0, 8, 0, 0), 1f, false, true);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(scoreText.GetComponent<RectTransform>().DOLocalMoveY(180, 1f));
    }
}
