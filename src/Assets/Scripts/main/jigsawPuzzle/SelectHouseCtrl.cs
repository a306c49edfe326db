/*
 * Pages through groups of house icons with left and right buttons. Each group sits at one of three
 * anchors (left, middle, right). Paging tweens the current group off to one side and the
 * neighbouring group into the middle with DOTween, and greys out a button at either end of
 * houseGroupsList. InitHouseGroupPos places every group without animation from
 * MyHouseCtrl.Instance.houseIndex, at three houses per group, and sets houseGroupIndex, which
 * paging then updates.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectHouseCtrl : MonoBehaviour
{
    public Sprite leftDisable;     //左侧按钮不可按
    public Sprite leftNomal;       //左侧按钮可按
    public Sprite rightDisable;    //右侧按钮不可按
    public Sprite rightNomal;      //右侧按钮可按
    public Button leftButton;      //左侧切换按钮
    public Button rightButton;     //右侧切换按钮
    public RectTransform[] houseGroupsList;    //香囊组
    public Sprite[] houseSprites;  //香囊图标
    public AudioSource audioSource;

    /// <summary>
    /// Index of the group now at the middle anchor; paging keeps it within 0..Length-1.
    /// </summary>
    private int houseGroupIndex;   //当前香囊组Index

    public int houseIndex;    //当前选择香囊的ID

    public Transform leftArea;   //左侧位置
    public Transform middleArea; //中间位置
    public Transform rightArea;  //右侧位置

    void Start()
    {

    }

    void Update()
    {

    }

    //点击左右条按钮
    public void OnLeftNextButtonClicked(int dir)
    {
        // dir is an int so a UI Button event can pass it. Both buttons are first re-enabled, then
        // the end checks disable one again. Example with three groups at index 1: RIGHT slides
        // group 1 to the left anchor and brings group 2 to the middle, and since 2 is the last
        // index the right button is disabled.
        Direction direction = (Direction)dir;
        leftButton.GetComponent<Image>().sprite = leftNomal;
        leftButton.interactable = true;
        rightButton.GetComponent<Image>().sprite = rightNomal;
        rightButton.interactable = true;
        audioSource.Play();
        switch (direction)
        {
            case Direction.LEFT:
                {
                    // Already at the first group: nothing moves, and the button is only disabled.
                    if (houseGroupIndex <= 0)
                    {
                        leftButton.GetComponent<Image>().sprite = leftDisable;
                        leftButton.interactable = false;
                    }
                    else
                    {
                        MoveHouseGroup(houseGroupsList[houseGroupIndex], "right");
                        houseGroupIndex--;
                        MoveHouseGroup(houseGroupsList[houseGroupIndex], "middle");
                        leftButton.GetComponent<Image>().sprite = leftNomal;
                        leftButton.interactable = true;
                        if (houseGroupIndex <= 0)
                        {
                            leftButton.GetComponent<Image>().sprite = leftDisable;
                            leftButton.interactable = false;
                        }
                    }
                }
                break;
            case Direction.RIGHT:
                {
                    // Already at the last group: nothing moves, and the button is only disabled.
                    if (houseGroupIndex >= houseGroupsList.Length - 1)
                    {
                        rightButton.GetComponent<Image>().sprite = rightDisable;
                        rightButton.interactable = false;
                    }
                    else
                    {
                        MoveHouseGroup(houseGroupsList[houseGroupIndex], "left");
                        houseGroupIndex++;
                        MoveHouseGroup(houseGroupsList[houseGroupIndex], "middle");
                        rightButton.GetComponent<Image>().sprite = rightNomal;
                        rightButton.interactable = true;
                        if (houseGroupIndex >= houseGroupsList.Length - 1)
                        {
                            rightButton.GetComponent<Image>().sprite = rightDisable;
                            rightButton.interactable = false;
                        }
                    }
                }
                break;
        }
    }

    //香囊组移动
    public void MoveHouseGroup(RectTransform rectTransform, string direction, Action action = null)
    {
        var seq = DOTween.Sequence();
        // An unrecognised direction string leaves the target at leftArea.
        Transform areaTrans = leftArea;
        switch (direction)
        {
            case "left":
                areaTrans = leftArea;
                break;
            case "right":
                areaTrans = rightArea;            
                break;
            case "middle":
                areaTrans = middleArea;
                break;
        }
        // Only local X is tweened, over 2 seconds; the optional action runs from the sequence
        // callback once that tween ends.
        seq.Append(rectTransform.DOLocalMoveX(areaTrans.localPosition.x, 2));
        seq.AppendCallback(() => 
        {
            if (action != null)
            {
                action();
            }
        });
    }

    // 初始化图库位置
    public void InitHouseGroupPos()
    {
        // Three houses per group by integer division: houseIndex 7 gives group 2.
        houseGroupIndex = MyHouseCtrl.Instance.houseIndex / 3;
        Debug.Log("[house index]-->" + MyHouseCtrl.Instance.houseIndex+"    "+houseGroupIndex);
        leftButton.GetComponent<Image>().sprite = leftNomal;
        leftButton.interactable = true;
        rightButton.GetComponent<Image>().sprite = rightNomal;
        rightButton.interactable = true;
        // Group 0 goes to the middle and all others to the right; with a single group, both
        // buttons end up disabled.
        if (houseGroupIndex == 0)
        {
            leftButton.GetComponent<Image>().sprite = leftDisable;
            leftButton.interactable = false;
            houseGroupsList[0].localPosition = middleArea.localPosition;
            for (int i = 1; i < houseGroupsList.Length; i++)
            {
                houseGroupsList[i].localPosition = rightArea.localPosition;
            }
            if (houseGroupIndex == houseGroupsList.Length-1)
            {
                rightButton.GetComponent<Image>().sprite = rightDisable;
                rightButton.interactable = false;
            }
        }
        else
        {
            // Last group: earlier groups go left and this one takes the middle; there is nothing
            // to place on the right.
            if(houseGroupIndex == houseGroupsList.Length - 1)
            {
                rightButton.GetComponent<Image>().sprite = rightDisable;
                rightButton.interactable = false;
                for (int i = 0; i < houseGroupIndex; i++)
                {
                    houseGroupsList[i].localPosition = leftArea.localPosition;
                }
                houseGroupsList[houseGroupIndex].localPosition = middleArea.localPosition;
                return;
            }
            // Any inner group: earlier groups go left, this one to the middle and later ones
            // right, with both buttons left enabled.
            for (int i = 0; i < houseGroupIndex; i++)
            {
                houseGroupsList[i].localPosition = leftArea.localPosition;
            }
            houseGroupsList[houseGroupIndex].localPosition = middleArea.localPosition;
            for (int i = houseGroupIndex + 1; i < houseGroupsList.Length; i++)
            {
                houseGroupsList[i].localPosition = rightArea.localPosition;
            }
        }
    }

    
}
