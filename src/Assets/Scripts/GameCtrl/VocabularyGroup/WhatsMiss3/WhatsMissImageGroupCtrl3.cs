/*
 * Drops word pictures into place while playing their sounds, then runs a drop animation on the
 * target picture. Two background objects are swapped to mark movement: SetSwich(true) shows
 * downImage during drops and the hide, and SetSwich(false) shows upImage once they finish. Flow:
 * Init starts the ShowImage coroutine, which drops each picture through Drop. The last drop to
 * finish starts HideImage, which calls DropImage and then the caller's action. ClearScene first
 * runs DropShowImage on the hidden picture; only in its callback does it reset count and lift
 * every picture to Y -1200.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WhatsMissImageGroupCtrl3 : MonoBehaviour
{
    /// <summary>
    /// 集合
    /// </summary>
    public List<Transform> imageList = new List<Transform>();

    AudioController audioController;

    /// <summary>
    /// Counts drops, then lifts, started in the current phase; compared against imageList.Count to
    /// find the last one.
    /// </summary>
    int count;

    /// <summary>
    /// Read by ClearScene and ShowImage(), so HideImage must have found a matching picture first.
    /// </summary>
    Transform hideImage;

    public Action DropCallBack;

    /// <summary>
    /// 本次背景
    /// </summary>
    public GameObject upImage;
    /// <summary>
    /// 下一步背景
    /// </summary>
    public GameObject downImage;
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
    /// 入口
    /// </summary>
    /// <param name="words"></param>
    /// <param name="hideWord"></param>
    /// <param name="images"></param>
    /// <param name="audios"></param>
    /// <param name="action"></param>
    /// <param name="playAction"></param>
    public void Init(List<string> words, string hideWord, List<string> images = null, List<string> audios = null, Action action = null, Action playAction = null)
    {
        // Each question starts with upImage shown.
        SetSwich(false);
        count = 0;
        if (words.Count == 0 || imageList.Count == 0)
            return;
        StartCoroutine(ShowImage(words, hideWord, images, audios, action, playAction));
    }

    IEnumerator ShowImage(List<string> words, string hideword, Action action = null, Action playAction = null)
    {
        for (int i = 0; i < words.Count; i++)
        {
            imageList[i].transform.name = words[i];
            imageList[i].GetComponent<WhatsMissItemImageCtrl>().Init(words[i]);
            Drop(imageList[i], hideword, action,playAction);
            //播放单词图片的声音
            string sound = Tools.RemoveSymbol(words[i]);
            string path = Constants.pathWordAudio+sound;
            AudioClip clip = Tools.LoadAudio(sound,"word");
            if (!audioController.isPlaying && clip != null)
            {
                audioController.PlaySound(clip);
                yield return new WaitForSeconds(clip.length);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    IEnumerator ShowImage(List<string> words, string hideword, List<string> images = null, List<string> audios = null, Action action = null, Action playAction = null)
    {
        for (int i = 0; i < words.Count; i++)
        {
            imageList[i].transform.name = words[i];
            // Each picture is named and set up from words[i], and HideImage matches against that
            // name.
            imageList[i].GetComponent<WhatsMissItemImageCtrl>().Init(words[i]);
            Drop(imageList[i],hideword, action, playAction);
            //播放单词图片的声音
            string sound = Tools.RemoveSymbol(words[i]);
            string path = Constants.pathWordAudio+sound;
            if (Director.inType==Director.InType.Class)
            {
                string pathc = Constants.pathExplain + Data.interactiveClass.bookID + "/" + Data.interactiveClass.unitID + "/" + "Audio/" + sound;
            }
            AudioClip clip = Tools.LoadAudio(sound, "word");
            // When a clip plays, the next picture falls clip.length + 1 s later; otherwise after 1
            // s.
            if (!audioController.isPlaying && clip != null)
            {
                audioController.PlaySound(clip);
                yield return new WaitForSeconds(clip.length);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    ///动态翻转图片
    /// </summary>
    /// <param name="word"></param>
    /// <param name="action"></param>
    /// <param name="playAction"></param>
    /// <returns></returns>
    IEnumerator HideImage(string word, Action action = null, Action playAction = null)
    {
        // upImage is shown during the 1.5 s pause after the last drop.
        SetSwich(false);
        yield return new WaitForSeconds(1.5f);
        foreach (var item in imageList)
        {
            if (item.transform.name == word)
            {
                SetSwich(true);
                hideImage = item;
                playAction?.Invoke();
                // The + operator combines the delegates: the caller's action runs first, then the
                // background switches back. A null action leaves only the switch. playAction is
                // called here and also passed to DropImage.
                item.GetComponent<WhatsMissItemImageCtrl>().DropImage(action+(()=>{SetSwich(false); }),playAction);
            }
        }
    }
    private void Drop(Transform transform,string hideword, Action action = null, Action playAction = null)
    {
        // Every drop shows downImage, which stays until HideImage switches back.
        SetSwich(true);
        // A single 1 s ease down to local Y 0, with no bounce.
        Tween dropUp = transform.GetComponent<RectTransform>().DOLocalMoveY(0f, 1f).SetUpdate(false).SetEase(Ease.OutSine);
        Sequence sequence = DOTween.Sequence();
        sequence.SetUpdate(false);
        sequence.Append(dropUp);
        count += 1;
        sequence.AppendCallback(() =>
        {
            if (count == imageList.Count)
            {
                StartCoroutine(HideImage(hideword,action, playAction));
            }            

        });
    }

    public void ClearScene(Action action)
    {
        SetSwich(true);
        // The count reset and the lifts wait until the hidden picture's DropShowImage calls back.
        ShowImage(() =>
        {
            count = 0;
            foreach (var item in imageList)
            {
                // Only the last lift attaches this combined action, so the caller's action and the
                // switch to upImage run once.
                UpWard(item, action+(() => { SetSwich(false); }));
            }
        });
    }


   

    public void ShowImage(Action action = null)
    {
        hideImage.GetComponent<WhatsMissItemImageCtrl>().DropShowImage(action);
    }

    private void UpWard(Transform transform, Action action)
    {
        // Moves each picture to local Y -1200 over 1.5 s.
        Tween upWard = transform.GetComponent<RectTransform>().DOLocalMoveY(-1200f, 1.5f).SetUpdate(false).SetEase(Ease.OutSine);
        Sequence sequence = DOTween.Sequence();
        sequence.SetUpdate(false);
        sequence.Append(upWard);
        //最后一个图片移走后，回调方法
        count += 1;
        if (count == imageList.Count)
        {
            sequence.AppendCallback(() =>
            {
                if (action != null)
                    action();
            });
        }
    }

    /// <summary>
    /// Exactly one background is active: false shows upImage, and true shows downImage.
    /// </summary>
    public void SetSwich(bool isDown)//切换背景
    {
        upImage.SetActive(isDown==false);
        downImage.SetActive(isDown == true);
    }
}
