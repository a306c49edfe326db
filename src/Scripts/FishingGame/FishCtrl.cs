/*
 * A clickable fish that carries one candidate word, swims in and out with DOTween and reports each
 * click to a callback with whether its word is the correct one. Init resets the fish for a round
 * and starts the swim in. ShowJudge flashes a right or wrong marker for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class FishCtrl : MonoBehaviour
{
    public string correctString;
    public Text wordText;

    public GameObject correctImage;
    public GameObject errorImage;

    public Transform parent;
    public Transform inPos;
    public Transform outPos;

    public Direction direction;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Click gate: Init sets it to true, and the click handler does nothing while it is false. This
    /// lets an outside caller lock every fish after one answer.
    /// </summary>
    public bool isClicked = true;
    //单鱼初始化
    public void Init(string word, string correct, Action<bool, Transform> action = null)
    {
        // A previous round may have left the fish parented to a hook, so it is moved back under
        // the stored parent. If parent is unset, the current parent is recorded instead.
        if (parent != null)
        {
            transform.SetParent(parent);
        }
        isClicked = true;
        parent = transform.parent;

        correctString = correct;
        wordText.text = word;

        transform.localPosition = outPos.localPosition;

        

        // Listeners are cleared first because Init runs every round on the same button. Without
        // this, each round would add another handler.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (isClicked)
            {
                bool isTrue = correctString == wordText.text;

                if (isTrue)
                {
                    // Stopping the bobbing keeps the correct fish still so the hook lands on its
                    // position.
                    GetComponent<Floater>().enabled = false;

                }
                action(isTrue, transform);

                StartCoroutine(ShowJudge(isTrue));

            }
        });

        FishingIn();
    }


    public void FishingIn(Action action = null)
    {
        Sequence s = DOTween.Sequence();
        s.Append(transform.GetComponent<RectTransform>().DOLocalMove(inPos.localPosition, 2f));
        s.AppendCallback(delegate
        {
            if (action != null) action();
        });
    }

    public void FishingOut(Action action = null)
    {
        // The correct fish is snapped to outPos, so the one-second tween only moves wrong fish.
        // The callback still runs when the tween ends.
        if (wordText.text == correctString)
        {
            transform.localPosition = outPos.localPosition;
        }
        Sequence s = DOTween.Sequence();
        s.Append( transform.GetComponent<RectTransform>().DOLocalMove(outPos.localPosition, 1f));
        s.AppendCallback(delegate
        {
            if (action != null) action();
        });
    }


    IEnumerator ShowJudge(bool b)
    {
        if (b)
        {
            correctImage.SetActive(true);
        }
        else
        {
            errorImage.SetActive(true);
        }
        yield return new WaitForSeconds(1f);
        correctImage.SetActive(false);
        errorImage.SetActive(false);
    }
}
