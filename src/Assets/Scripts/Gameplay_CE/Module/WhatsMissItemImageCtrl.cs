/*
 * Drives a picture item's cover. Start caches the Mask and MaskImage children and the item's
 * starting position, and Init loads a sprite and moves the item back to that position. The
 * remaining methods move MaskImage over or off the picture, either by a two-step flip about the Y
 * axis or by sliding it vertically. Each completion callback runs after its DOTween sequence ends,
 * so callers can chain the next step on it.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  控制翻转动画挡板
/// </summary>
public class WhatsMissItemImageCtrl : MonoBehaviour
{
    /// <summary>
    /// 正面
    /// </summary>
    public Transform mask;
    /// <summary>
    /// 图片组件
    /// </summary>
    public Image image;
    /// <summary>
    /// 背面
    /// </summary>
    public Transform maskImage;
    /// <summary>
    /// 位置
    /// </summary>
    private Vector3 vector3;
    /// <summary>
    /// Start must have run before Init, since Init restores the position captured here.
    /// </summary>
    void Start()
    {
        mask = transform.Find("Mask");
        image = mask.Find("Image").GetComponent<Image>();
        maskImage = transform.Find("MaskImage");
        // The cover starts hidden.
        maskImage.gameObject.SetActive(false);
        vector3 = transform.position;
    }
    void Update()
    {
    }

    /// <summary>
    ///  初始化挡板单词
    /// </summary>
    /// <param name="word"></param>
    public void Init(string word)
    {
        image.sprite =Tools.LoadWordSprite(word);
        transform.position = vector3;
    }
    /// <summary>
    /// 初始化图片
    /// </summary>
    /// <param name="word">文本</param>
    /// <param name="imageid">图片id</param>
    public void Init(string word,string imageid)
    {
        // The sprite is loaded by imageid rather than by the word.
        image.sprite = Tools.LoadWordSprite(imageid);
        transform.position = vector3;
    }

    /// <summary>
    /// 正面翻转
    /// </summary>
    /// <param name="action"></param>
    public void RotateImage(Action action =null,Action playAction = null)
    {
        if (playAction != null)
        {
            playAction();
        }
        maskImage.gameObject.SetActive(true);
        // The front turns edge-on (90° about Y) over 0.5 s, then the back turns face-on over
        // another 0.5 s, so the flip takes one second; SetUpdate(false) keeps both tweens on
        // scaled time.
        var tween1 = mask.GetComponent<RectTransform>().DORotate(new Vector3(0, 90, 0), 0.5f).SetUpdate(false).SetEase(Ease.Linear);
        var tween2 = maskImage.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), 0.5f).SetUpdate(false).SetEase(Ease.Linear);
        var sequence = DOTween.Sequence().SetUpdate(false);
        sequence.Append(tween1);
        sequence.Append(tween2);
        sequence.AppendCallback(()=> {
            // The shared click flag is cleared when the flip ends, before the caller's callback
            // runs.
            CoreEngine.Get.voiceModule.isClick = false;
            action?.Invoke();
        });
    }
    /// <summary>
    /// 显示图片
    /// </summary>
    public void ShowImage()
    {
        // Reverses the flip: the back is hidden at once, the front turns face-on, then the back
        // returns to -90° ready for the next flip.
        maskImage.gameObject.SetActive(false);
        var tween1 = mask.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), 0.5f).SetUpdate(false).SetEase(Ease.Linear);
        var tween2 = maskImage.GetComponent<RectTransform>().DORotate(new Vector3(0, -90, 0), 0.5f).SetUpdate(false).SetEase(Ease.Linear);
        var sequence = DOTween.Sequence().SetUpdate(false);
        sequence.Append(tween1);
        sequence.Append(tween2);
    }
    /// <summary>
    /// 下移
    /// </summary>
    /// <param name="action"></param>
    public void DropImage(Action action = null, Action playAction = null)
    {
        if (playAction != null)
        {
            playAction();
        }
        maskImage.gameObject.SetActive(true);
        var sequence = DOTween.Sequence();
        // The cover slides to local Y 0 over one second before the callback.
        sequence.Append(maskImage.GetComponent<RectTransform>().DOLocalMoveY(0, 1));
        sequence.AppendCallback(() => 
        {
            action?.Invoke();
        });
    }
    /// <summary>
    /// 挡板上移
    /// </summary>
    /// <param name="action"></param>
    public void DropShowImage(Action action = null)
    {
        var sequence = DOTween.Sequence();
        // Raises the cover to local Y 400 over one second, then hides it and calls back.
        sequence.Append(maskImage.GetComponent<RectTransform>().DOLocalMoveY(400, 1));
        sequence.AppendCallback(() =>
        {
            maskImage.gameObject.SetActive(false);
            action?.Invoke();
        });
    }
}
