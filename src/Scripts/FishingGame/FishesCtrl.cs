/*
 * Manages the fish pool for one question. Init shows one fish per word, in the order returned by
 * Tools.GetRandomList. CleanScene swims the wrong fish out and signals once, and the other methods
 * hide all fish or lock their clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class FishesCtrl : MonoBehaviour
{
    public List <FishCtrl> fishCtrls = new List<FishCtrl>();
    public string corrString;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(List<string> words, string correct, Action<bool, Transform> action = null)
    {
        gameObject.SetActive(true);

        corrString = correct;
        words = Tools.GetRandomList(words);

        foreach (FishCtrl fish in fishCtrls)
        {
            fish.gameObject.SetActive(false);
        }

        // There is one fish per word, so words.Count must not exceed fishCtrls.Count, and any
        // extra fish stay hidden. Floater is re-enabled because a correct click turns it off.
        for (int i = 0; i < words.Count; i++)
        {
            fishCtrls[i].GetComponent<Floater>().enabled = true;
            fishCtrls[i].gameObject.SetActive(true);
            fishCtrls[i].Init(words[i], correct, action);
        }
    }


    public void CleanScene(Action action = null)
    {
        // Only the fish at lastIndex triggers action. All wrong fish start the same one-second
        // swim together, so it fires about when they are all out. If every fish shows the correct
        // word, lastIndex is -1 and action never runs.
        int lastIndex = fishCtrls.FindLastIndex(f => f.wordText.text != corrString);
        foreach (FishCtrl fish in fishCtrls)
        {
            if (fish.wordText.text != corrString)
            {
                fish.FishingOut(delegate ()
                {
                    if (fishCtrls.IndexOf(fish) == lastIndex)
                    {
                        if (action != null) action();
                    }
                });
            }
        }
    }


    public void HideFishes()
    {
        foreach (FishCtrl fish in fishCtrls)
        {
            fish.gameObject.SetActive(false);

        }
    }

    public void EnableClicked()
    {
        foreach (FishCtrl fish in fishCtrls)
        {
            // Sets isClicked to false on every fish, so further clicks are ignored until the next
            // Init.
            fish.isClicked = false;
        }
    }
}
