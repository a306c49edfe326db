/*
 * Lowers the left or right hook onto a chosen fish and later raises a hook, each as a one-second
 * DOTween move that ends in a callback.
 */
using UnityEngine;
using DG.Tweening;
using System;
public class FishHookCtrl : MonoBehaviour
{
    public Transform leftHook;
    public Transform rightHook;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Drop(FishCtrl fish, Action actionDrop = null, Action actionUp = null)
    {
        Sequence s = DOTween.Sequence();

        RectTransform rt = null;
        // Any direction other than LEFT or RIGHT leaves rt null, and Drop then returns without
        // moving anything or calling back.
        switch (fish.direction)
        {
            case Direction.LEFT:
                rt = leftHook.GetComponent<RectTransform>();
                break;
            case Direction.RIGHT:
                rt = rightHook.GetComponent<RectTransform>();
                break;
        }
        if (rt == null)
        {
            return;
        }
        // The hook jumps to the fish's x and keeps its own y, so only y is animated and it drops
        // straight down.
        rt.localPosition = new Vector3(fish.transform.localPosition.x, rt.localPosition.y);
        s.Append(rt.DOLocalMoveY(fish.transform.localPosition.y, 1f));
        s.AppendCallback(delegate ()
        {
            // Parenting the fish to the hook makes it rise with the hook when Up moves that hook.
            fish.transform.SetParent(rt.transform);
            if (actionDrop != null) actionDrop();
        });
    }


    public void Up(RectTransform rectTransform, Action action = null)
    {
        Sequence s = DOTween.Sequence();
        // The hook rises to a fixed local y of 800, whatever the fish's height was.
        s.Append(rectTransform.DOLocalMoveY(800f, 1f));
        s.AppendCallback(delegate ()
        {
            if (action != null) action();
        });
    }



}
