/*
 * Holds the leaves of one row. Init gives each child leaf a word and a click handler that records
 * the first tapped leaf and locks the row. The hide methods later fade the other leaves away and
 * fade out the selected one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ladybird_LeafGroupCtrl : MonoBehaviour
{
    private List<Ladybird_LeafCtrl> ladybird_LeafCtrls;
    private bool isEnableClicked = true;
    private Vector3 initPosition;
    private Ladybird_LeafCtrl selectLeaf;
    void Start()
    {
        
    }

    private void Update()
    {
    }

    /// <summary>
    /// 初始化。
    /// </summary>
    public void Init(string[] words,bool isClick)
    {
        if(isClick)
        {
            // Only a clickable init unlocks the row and hides its mask; a preview init leaves both
            // as they were.
            isEnableClicked = true;
            transform.Find("mask").gameObject.SetActive(false);
        }

        ladybird_LeafCtrls = new List<Ladybird_LeafCtrl>(GetComponentsInChildren<Ladybird_LeafCtrl>());
        // Words are matched to leaves by child order, so words needs at least as many entries as
        // there are leaves. An empty array leaves the leaves untouched.
        if(words.Length != 0)
        {
            foreach (var item in ladybird_LeafCtrls)
            {
                item.Init(words[ladybird_LeafCtrls.IndexOf(item)]);
                // Old listeners are removed first so a reused row does not stack handlers.
                item.GetComponent<Button>().onClick.RemoveAllListeners();
                item.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    // Only the first tap after unlocking is kept.
                    if (isEnableClicked)
                    {
                        Debug.Log(item.transform.name);
                        selectLeaf = item;
                        isEnableClicked = false;
                    }
                });
            }
        }
    }

    /// <summary>
    /// 隐藏其它树叶。
    /// </summary>
    public void HideOtherLeaf()
    {
        for (int i = 0; i < ladybird_LeafCtrls.Count; i++)
        {
            if(ladybird_LeafCtrls[i]!=selectLeaf)
            {
                ladybird_LeafCtrls[i].Hide(true);
            }
        }
    }

    /// <summary>
    /// selectLeaf must have been set by a tap. The leaf fades but stays active, and action runs
    /// after the two-second fade.
    /// </summary>
    public void HideSelectLeaf(System.Action action = null)
    {
        selectLeaf.Hide(false, ()=>
        {
            action?.Invoke();
        });
    }
}
