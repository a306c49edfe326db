/*
 * Runs a row of word pictures for one question. Init labels each picture with a word and starts a
 * ShowImage coroutine, which bounces the pictures into place one at a time and plays each word's
 * sound. The shared count field tracks how many drops have started. When the drop that brought it
 * to imageList.Count finishes, HideImage turns the target picture and passes it the caller's
 * callbacks. ClearScene later turns that picture back and slides every picture up, calling the
 * caller's action once the last slide ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 翻动图片显示的组件
/// </summary>
public class WhatsMissImageGroupCtrl : MonoBehaviour
{
    /// <summary>
    /// 集合
    /// </summary>
    public List<Transform> imageList = new List<Transform>();

    /// <summary>
    /// Found by object name in Start; ShowImage reads isPlaying so that a word's sound is skipped
    /// rather than started over a clip that is already playing.
    /// </summary>
    AudioController audioController;

    /// <summary>
    /// Shared by Drop and UpWard to count sequences started in the current phase. It is reset
    /// before each phase (Init, ClearScene), otherwise the equality checks against imageList.Count
    /// would not match.
    /// </summary>
    int count;

    /// <summary>
    /// Set by HideImage; ClearScene and ShowImage() call a component on it, so they need HideImage
    /// to have found a match first.
    /// </summary>
    Transform hideImage;

    public Action DropCallBack;

    // Start is called before the first frame update
    void Start()
    {
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
    }



    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 当需要显示的单词，需要找到的单词，显示图片，播放单词、翻转的回调
    /// </summary>
    /// <param name="words"></param>
    /// <param name="hideWord"></param>
    /// <param name="action"></param>
    /// <param name="playAction"></param>
    public void Init(List<string> words, string hideWord, List<String> images = null, List<string> audios = null, Action action = null, Action playAction = null)
    {
        count = 0;
        // Returning here starts no drops, so HideImage and the caller's callbacks never run.
        if (words.Count == 0 || imageList.Count == 0)
            return;

        // The argument order matches the overload that takes images and audios.
        StartCoroutine(ShowImage(words, images, audios, hideWord, action, playAction));
    }

    /// <summary>
    /// 访问图片
    /// </summary>
    /// <param name="words"></param>
    /// <param name="hideword"></param>
    /// <param name="action"></param>
    /// <param name="playAction"></param>
    /// <returns></returns>
    IEnumerator ShowImage(List<string> words, string hideword, Action action = null, Action playAction = null)
    {
        for (int i = 0; i < words.Count; i++)
        {
            imageList[i].transform.name = words[i];
            imageList[i].GetComponent<WhatsMissItemImageCtrl>().Init(words[i]);
            Drop(imageList[i], hideword, action, playAction);
            //播放单词图片的声音
            string sound = Tools.RemoveSymbol(words[i]);
            string path = Constants.pathWordAudio + sound;
            AudioClip clip = Tools.LoadAudio(sound, "word");
            if (!audioController.isPlaying && clip != null)
            {
                audioController.PlaySound(clip);
                yield return new WaitForSeconds(clip.length);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// 播放授课的声音
    /// </summary>
    /// <param name="words"></param>
    /// <param name="images"></param>
    /// <param name="audios"></param>
    /// <param name="hideword"></param>
    /// <param name="action"></param>
    /// <param name="playAction"></param>
    /// <returns></returns>
    IEnumerator ShowImage(List<string> words, List<string> images, List<string> audios, string hideword, Action action = null, Action playAction = null)
    {
        for (int i = 0; i < words.Count; i++)
        {
            imageList[i].transform.name = words[i];
            // When images or audios is given it is indexed by i, so it needs at least as many
            // entries as words; imageList also needs one slot per word.
            imageList[i].GetComponent<WhatsMissItemImageCtrl>().Init(images != null ? images[i] : words[i]);
            Drop(imageList[i], hideword, action, playAction);
            //播放单词图片的声音
            string sound = Tools.RemoveSymbol(audios != null ? audios[i] : words[i]);
            AudioClip clip = Tools.LoadAudio(sound, "word");
            UnityEngine.Debug.Log("=========================单词声音：" + sound);
            UnityEngine.Debug.Log("----------------------播放：" + sound + "                " + (clip == null));
            // Sets the pace of the drops: a 0.8 s clip makes the next picture start 1.8 s later,
            // while a skipped or missing clip leaves a 1 s gap.
            if (!audioController.isPlaying && clip != null)
            {
                audioController.PlaySound(clip);
                yield return new WaitForSeconds(clip.length);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    IEnumerator HideImage(string word, Action action = null, Action playAction = null)
    {
        yield return new WaitForSeconds(1f);
        foreach (var item in imageList)
        {
            // Names come from words in ShowImage, and Trim allows for surrounding spaces. Every
            // matching picture is turned, and the last one is kept in hideImage.
            if (item.transform.name.Trim() == word.Trim())
            {
                item.GetComponent<WhatsMissItemImageCtrl>().RotateImage(action, playAction);
                hideImage = item;
            }
        }
    }
    private void Drop(Transform transform, string hideword, Action action = null, Action playAction = null)
    {
        // Bounce on local Y: down to 0 in 0.3 s, up to 80 in 0.15 s, back to 0 in 0.15 s, 0.6 s in
        // all. SetUpdate(false) keeps the tweens on scaled time.
        Tween dropUp = transform.GetComponent<RectTransform>().DOLocalMoveY(0f, 0.3f).SetUpdate(false).SetEase(Ease.OutSine);
        Tween dropDown = transform.GetComponent<RectTransform>().DOLocalMoveY(80f, 0.15f).SetUpdate(false).SetEase(Ease.InQuad);
        Tween dropFix = transform.GetComponent<RectTransform>().DOLocalMoveY(0f, 0.15f).SetUpdate(false).SetEase(Ease.OutSine);
        Sequence sequence = DOTween.Sequence();
        sequence.SetUpdate(false);
        sequence.Append(dropUp);
        sequence.Append(dropDown);
        sequence.Append(dropFix);
        // count grows when a drop starts but is read only when its sequence ends. Drops are at
        // least 1 s apart, longer than the 0.6 s bounce, so only the last drop's callback sees
        // count == imageList.Count. If words is shorter than imageList, no callback sees it.
        count += 1;
        sequence.AppendCallback(() =>
        {
            if (count == imageList.Count)
            {
                StartCoroutine(HideImage(hideword, action, playAction));
            }
        });
    }

    public void ClearScene(Action action)
    {
        hideImage.GetComponent<WhatsMissItemImageCtrl>().ShowImage();
        // Restarts the count so that UpWard reaches imageList.Count on the last picture.
        count = 0;
        foreach (var item in imageList)
        {
            UpWard(item, action);
        }
    }

    public void ShowImage()
    {
        hideImage.GetComponent<WhatsMissItemImageCtrl>().ShowImage();
    }

    private void UpWard(Transform transform, Action action)
    {
        // Slides the picture out to local Y 700 over 1.5 s.
        Tween upWard = transform.GetComponent<RectTransform>().DOLocalMoveY(700f, 1.5f).SetUpdate(false).SetEase(Ease.OutSine);
        Sequence sequence = DOTween.Sequence();
        sequence.SetUpdate(false);
        sequence.Append(upWard);
        //最后一个图片移走后，回调方法
        count += 1;
        // Only the last picture's sequence gets the callback. All slides start together and last
        // the same time, so it fires as the whole row finishes.
        if (count == imageList.Count)
        {
            sequence.AppendCallback(() =>
            {
                if (action != null)
                    action();
            });
        }
    }
}
