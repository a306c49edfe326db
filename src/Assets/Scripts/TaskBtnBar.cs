/*
 * Slides a button bar between open and closed anchor positions with a half-second DOTween move,
 * and toggles whether the review and work buttons can be pressed. Get points at the last instance
 * woken.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TaskBtnBar : MonoBehaviour
{
    public static TaskBtnBar Get;

    public Transform OpenPos;//按钮开启位置
    public Transform ClosePos;//按钮关闭位置
    public Transform BtnBar;
    public Button ReviewBtn;
    public Button WorkBtn;
    /// <summary>
    /// Set for the half second of a move. Open and Close are ignored meanwhile, so a request made
    /// during a slide is dropped rather than queued.
    /// </summary>
    private bool isMove;

    void Awake()
    {
        Get = this;
    }

    public void Open()
    {
        if (isMove)
        {
            return;
        }
        StartCoroutine(BarMove(OpenPos.position));
    }

    public void Close()
    {
        if (isMove)
        {
            return;
        }
        StartCoroutine(BarMove(ClosePos.position));
    }

    IEnumerator BarMove(Vector3 pos)
    {
        isMove = true;
        BtnBar.DOMove(pos, 0.5f);
        // The wait matches the tween's 0.5 seconds, so isMove clears as the bar arrives.
        yield return new WaitForSeconds(0.5f);
        isMove = false;
    }

    public void SetWorkBtn(bool active)
    {
        WorkBtn.interactable = active;
    }
    public void SetReviewBtn(bool active)
    {
        ReviewBtn.interactable = active;
    }
}
