/*
 * Animates the bottom tab bar and sends tab clicks to PageManager pages or to the MyHouse scene.
 * Each tab has children named Button and Image. The selected tab shows its Image and the others
 * show their Button, swapped by chained DOTween rotations. currentBtnRect holds the selected tab:
 * ResetBtnRect flips the old tab back before the field is replaced, and DoReversalBtn flips the
 * new one.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BottonBar : MonoBehaviour
{
    public AudioSource audioSource;

    public RectTransform classBtnRect;

    public RectTransform bookBtnRect;

    public RectTransform wordBtnRect;

    public RectTransform ipaBtnRect;

    public RectTransform prizeBtnRect;

    public RectTransform currentBtnRect;

    void Start()
    {
        ResetBtnRect();
        // When not logged in, or for any other inType, currentBtnRect keeps its inspector value.
        if (LoginTools.isLogin && Director.inType == Director.InType.Book)
        {
            currentBtnRect = bookBtnRect;
        }
        else if (LoginTools.isLogin && Director.inType == Director.InType.Dictionary)
        {
            currentBtnRect = wordBtnRect;
        }
        else if (LoginTools.isLogin && Director.inType == Director.InType.Class)
        {
            currentBtnRect = classBtnRect;
        }
        DoReversalBtn();
    }

    void Update()
    {

    }

    public void onClassButtonClicked()
    {
        audioSource.Play();
        // Clicking the tab already open only plays the sound, so the flip does not run twice.
        if (PageManager.Get.CurrentPage != Constants.AppPage.BookVideo)
        {
            ResetBtnRect();
            currentBtnRect = classBtnRect;
            DoReversalBtn();
            PageManager.Get.ChangePage(Constants.AppPage.BookVideo);
        }
    }

    public void onExerButtonClicked()
    {
        audioSource.Play();
        if (PageManager.Get.CurrentPage != Constants.AppPage.Exer)
        {
            ResetBtnRect();
            currentBtnRect = bookBtnRect;
            DoReversalBtn();
            PageManager.Get.ChangePage(Constants.AppPage.Exer);
        }
    }

    public void onDictionaryButtonClicked()
    {
        audioSource.Play();
        if (PageManager.Get.CurrentPage != Constants.AppPage.Dictionary)
        {
            ResetBtnRect();
            currentBtnRect = wordBtnRect;
            DoReversalBtn();
            PageManager.Get.ChangePage(Constants.AppPage.Dictionary);

        }
    }

    public void onIPAButtonClicked()
    {
        audioSource.Play();
        if (PageManager.Get.CurrentPage != Constants.AppPage.IPA)
        {
            ResetBtnRect();
            currentBtnRect = ipaBtnRect;
            DoReversalBtn();
            PageManager.Get.ChangePage(Constants.AppPage.IPA);
        }
    }

    public void onSetButtonClicked()
    {
        audioSource.Play();
        PageManager.Get.settingPanel.SetActive(true);
    }

    public void OnPrizeButtonClicked()
    {
        audioSource.Play();
        // The prize tab is recorded without a flip or a PageManager page; the MyHouse scene then
        // replaces the current scene.
        currentBtnRect = prizeBtnRect;
        SceneManager.LoadScene("MyHouse");
    }

    /// <summary>
    /// 重置按钮Rect
    /// </summary>
    private void ResetBtnRect()
    {
        // The old tab is copied to a local before callers replace currentBtnRect, so the delayed
        // second step still restores that same tab.
        var pBtn = currentBtnRect;
        if (pBtn != null)
        {
            // The Image turns edge-on at -90 degrees on y, then the Button turns back to face
            // front; at 0.5 s per step the swap takes 1 s.
            DoRotateRect(pBtn.transform.Find("Image").GetComponent<RectTransform>(), new Vector3(0, -90, 0), 0.5f, () =>
            {
                DoRotateRect(pBtn.transform.Find("Button").GetComponent<RectTransform>(), new Vector3(0, 0, 0), 0.5f, null);
            });
        }
    }

    /// <summary>
    /// 按钮Rect翻转
    /// </summary>
    private void DoReversalBtn()
    {
        if (currentBtnRect != null)
        {
            DoRotateRect(currentBtnRect.transform.Find("Button").GetComponent<RectTransform>(), new Vector3(0, 90, 0), 0.5f, () =>
            {
                DoRotateRect(currentBtnRect.transform.Find("Image").GetComponent<RectTransform>(), new Vector3(0, 0, 0), 0.5f, null);
            });
        }
    }

    /// <summary>
    /// 按钮Rect翻转
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="vector3"></param>
    /// <param name="ti"></param>
    /// <param name="action"></param>
    private void DoRotateRect(RectTransform rect, Vector3 vector3, float ti, System.Action action)
    {
        // The rotation and the callback share one sequence, so the callback fires only after the
        // ti seconds of rotation end; DOTween plays the sequence on its own.
        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(rect.DOLocalRotate(vector3, ti));

        mySequence.AppendCallback(() =>
        {
            action?.Invoke();
        });
    }
}
