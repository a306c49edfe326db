/*
 * Deals the word cards: image controls are collected from the children once and then shuffled.
 * Five slot indices from Tools.CreateRandom get picture cards for the first words. Every other
 * slot gets a text card of the next word until the words run out. Finally the whole group slides
 * to local Y 50 over one second.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WordMemoryItemGroupCtrl : MonoBehaviour
{

    #region 成员变量
    /// <summary>
    /// 图片控件组
    /// </summary>
    private List<WordMemoryItemImageCtrl> itemImageList = null;
    #endregion

    #region   模块开始与更新

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    #endregion

    #region   委托 重写

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(List<ElementData> elementDatas)
    {
        if (itemImageList == null)
        {
            itemImageList = new List<WordMemoryItemImageCtrl>(transform.GetComponentsInChildren<WordMemoryItemImageCtrl>());
        }
        itemImageList = Tools.GetRandomList(itemImageList);
        List<int> list = Tools.CreateRandom(5, 10);
        for (int i = 0; i < list.Count; i++)
        {
            // Needs elementDatas to hold at least as many entries as list, and every index in list
            // must fit inside itemImageList.
            itemImageList[list[i]].Init(elementDatas[i].id, "image");
        }
        int textIndex = 0;
        for (int i2 = 0; i2 < itemImageList.Count; i2++)
        {
            if (!list.Contains(i2) && textIndex < elementDatas.Count)
            {
                itemImageList[i2].Init(elementDatas[textIndex].id, "text");
                textIndex++;
            }
        }
        //DOTween
        Sequence sequence = DG.Tweening.DOTween.Sequence();
        sequence.Append(GetComponent<RectTransform>().DOLocalMoveY(50, 1));
    }

    #endregion
}
