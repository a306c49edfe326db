/*
 * Moves a monster across the screen and hands out sentence words as it touches them. Init stores
 * the target slots and places the monster at its side's start x. RunForward tweens it across over
 * the length of audioClip. Each word collider it touches is sent to the next unused slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class MonsterCtrl : MonoBehaviour
{
    private RectTransform rectTransform;
    public List<Transform> targetPosList = new List<Transform>();
    public AudioClip audioClip;
    public Direction direction;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("[name]-->" + collision.name);
        
        // The word becomes clickable, and its collider is disabled so it is not taken twice. The
        // first remaining slot is consumed, so words receive slots in the order they are touched;
        // an empty slot list throws here.
        collision.GetComponent<Image>().raycastTarget = true;
        collision.GetComponent<BoxCollider2D>().enabled = false;
        Transform target = targetPosList[0];
        targetPosList.Remove(target);
        collision.GetComponent<WordMoveCtrl>().Move(target, 1);
        
    }

    public void RunForward(Action action = null)
    {
        rectTransform = GetComponent<RectTransform>();
        GetComponent<AudioSource>().Play();
        Sequence s = DOTween.Sequence();
        switch (direction)
        {
            case Direction.LEFT:
                s.Append(rectTransform.DOLocalMoveX(900, audioClip.length));
                break;
            case Direction.RIGHT:
                s.Append(rectTransform.DOLocalMoveX(-1680, audioClip.length));
                break;
        }
        s.AppendCallback(() => action?.Invoke());
    }

    public void Init(List<Transform> transforms)
    {
        // The caller's list is stored as given, and OnTriggerEnter2D removes entries from it.
        targetPosList = transforms;
        rectTransform = GetComponent<RectTransform>();
        switch (direction)
        {
            case Direction.LEFT:
                rectTransform.localPosition = new Vector3(-1680, rectTransform.anchoredPosition.y, 0);
                break;
            case Direction.RIGHT:
                rectTransform.localPosition = new Vector3(1200, rectTransform.anchoredPosition.y, 0);
                break;
        }
        
    }

}
