/*
 * Walks the role along nodeList one node at a time with chained tweens, counting steps taken since
 * Init. Init must run first: it places the role on the first node and caches the RectTransform
 * that MoveRole animates.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoleMoveCtrl : MonoBehaviour
{

    #region 获取节点

    /// <summary>
    /// 获取节点
    /// </summary>
    public List<Transform> nodeList = new List<Transform>();
    #endregion

    /// <summary>
    /// 角色
    /// </summary>
    #region 
    public Transform role;
    private RectTransform roleRectTransform;
    #endregion
    #region 节点数量

    private int nodeCount;
    #endregion


    /// <summary>
    /// 已经走的个数
    /// </summary>
    private int doStepNum;
    /// <summary>
    /// 当前节点
    /// </summary>
    private Transform currentNode;
    void Start()
    {

        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 移动角色
    /// </summary>
    /// <param name="num">移动的数量</param>
    /// <param name="action">移动完成后回调</param>
    public void MoveRole(int num, Action action = null,Action<Transform> nodeAction=null)
    {

        // Each call tweens one node ahead over one second and then recurses with num reduced by
        // one; the callbacks fire when num reaches zero. Example: num 2 from node 0 moves to node
        // 1, then node 2, and passes node 2 to nodeAction. Once doStepNum exceeds nodeCount the
        // chain stops without calling either callback, which also keeps i + 1 inside nodeList.
        int i = nodeList.IndexOf(currentNode);
        if (num > 0)
        {
            Transform nextNode = nodeList[i + 1];
            var tw = DOTween.Sequence();

            tw.Append(roleRectTransform.DOLocalMove(nextNode.GetComponent<RectTransform>().localPosition, 1)
                .SetEase(Ease.Linear));

            tw.AppendCallback(() =>
            {
                currentNode = nextNode;
                num--;
                doStepNum++;

                Debug.Log("[do step num]-->" + doStepNum + "    [node count]-->" + nodeCount);
                if (doStepNum <= nodeCount)
                {
                    MoveRole(num, action,nodeAction);
                    Debug.Log("[num]-->" + num);
                    if (num == 0)
                    {
                        action?.Invoke();
                        nodeAction?.Invoke(currentNode);
                    }


                }
            });
        }

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Two nodes are left out of the walkable count; GetMaxStepNum reports the same value.
        nodeCount = nodeList.Count - 2;
        currentNode = nodeList[0];
        doStepNum = 0;
        role.position = currentNode.position;
        roleRectTransform = role.GetComponent<RectTransform>();
    }


    /// <summary>
    /// 获取走最大步数
    /// </summary>
    /// <returns></returns>
    public int GetMaxStepNum()
    {

        return nodeList.Count - 2;
    }
}
