/*
 * Holds static state shared by the sentence game, its drag cards and its text selector: the card
 * being dragged, the count of blanks left, the group size and a completion action. The count
 * methods call action when the remaining count reaches zero. MoveTF tweens a UI panel and then
 * runs a completion callback.
 */
using DG.Tweening;
using UnityEngine;

public class OBTENORSentenceGameManager
{
    /// <summary>
    /// 拖拽中的物体
    /// </summary>
    public static Transform dragUI;
    /// <summary>
    /// 拖拽中的参数
    /// </summary>
    public static string dragStr;
    /// <summary>
    /// 所有次数
    /// </summary>
    public  static int allCount;
    /// <summary>
    /// 剩余次数
    /// </summary>
    public static int residueCount;
    /// <summary>
    /// 每行词卡个数
    /// </summary>
    public static int CountPerGroup = 4;
    /// <summary>
    /// 回调
    /// </summary>
    public static System.Action action;
    /// <summary>
    /// 次数递减
    /// </summary>
    public static void CompleteGameDEC_Count()
    {
        // dragUI must be set, as OnBeginDrag does; the card is returned to its slot and hidden,
        // and the drag state is cleared.
        dragUI.GetComponent<OBTENORCompleteGame_DragUICtrl>().ResetToParent();
        dragUI.gameObject.SetActive(false);
        dragUI = null;
        dragStr = "";
        residueCount--;
        // The action fires only on the step to exactly zero, e.g. with two blanks on the second
        // call.
        if (residueCount == 0)
        {
            action?.Invoke();
        }
    }
    /// <summary>
    /// 找错误词次数递减
    /// </summary>
    public static void FindWrongWordGameDEC_Count()
    {
        residueCount--;
        if (residueCount == 0)
        {
            action?.Invoke();
        }
    }

    /// <summary>
    /// 移动位置
    /// </summary>
    /// <param name="targetTF">目标</param>
    /// <param name="movePos">所移动到地点TF</param>
    /// <param name="action"></param>
    public static void MoveTF(Transform targetTF,Transform movePos, System.Action action = null)
    {
        var sequence = DOTween.Sequence();
        // A one-second move to movePos's local position value, followed by a 0.01 s tween to the
        // same point before the callback runs.
        sequence.Append(targetTF.GetComponent<RectTransform>().DOLocalMove(movePos.localPosition, 1));
        sequence.Append(targetTF.GetComponent<RectTransform>().DOLocalMove(movePos.localPosition, 0.01f));
        sequence.AppendCallback(() => 
        {
            action?.Invoke();
        });
    }
}
