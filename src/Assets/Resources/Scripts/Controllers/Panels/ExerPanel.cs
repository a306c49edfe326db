/*
 * Drives the exercise page that lists the course books. On each enable it loads the SCHOOL course,
 * shows the group of book tiles that matches the chosen version, and restores the delete button.
 * Clicking a book records it as the current book, starts a book-type study session with its
 * tracking data, and then loads the word and book asset bundles a short time apart before
 * selecting the book. Delete mode switches every child ExerPanelBookCtrl tile from its download or
 * update buttons to a delete button or a cover.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using new_Engine;

public class ExerPanel : MonoBehaviour
{
    public Text versionText;
    public GameObject TKAPanls, A1Panls, TKPPanls;
    public AudioSource audioSource;
    public GameObject deleteButton;

    private void Start()
    {

    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        Data.LoadCourse("SCHOOL");
        // When no book has been chosen yet, the A1 group is shown.
        if (Data.BookID != null)
            SetChosenVersion(Data.BookID);
        else
            SetChosenVersion("A1");

        deleteButton.SetActive(true);
    }

    /// <summary>
    /// Matching is by substring, and TKA is tested before TKP. For example, "TKA3" shows the TKA
    /// group, and any id containing neither TKA nor TKP falls through to the A1 group.
    /// </summary>
    public void SetChosenVersion(string pVersion)
    {
        if (pVersion.Contains("TKA"))
        {
            TKAPanls.SetActive(true);
            A1Panls.SetActive(false);
            TKPPanls.SetActive(false);

            versionText.text = Data.GetVersionName("TKA");
        }
        else if (pVersion.Contains("TKP"))
        {
            TKAPanls.SetActive(false);
            A1Panls.SetActive(false);
            TKPPanls.SetActive(true);

            versionText.text = Data.GetVersionName("TKP");
        }
        else
        {
            TKAPanls.SetActive(false);
            A1Panls.SetActive(true);
            TKPPanls.SetActive(false);

            versionText.text = Data.GetVersionName("A1");
        }
    }

    public void onCourseButtonClicked(string pCourseId)
    {
        PageManager.Get.LoodBookPanel.SetActive(true);
        audioSource.Play();

        Data.BookID = pCourseId;
        Data.StartStudyBook();

        Director.inType = Director.InType.Book;

        TKData_Sent.Get.BookData = new TKSendData(Director.inType);
        TKData_Sent.Get.BookData.Setdata("bookID", Data.BookID);

        if (!Constants.IsYun)
        {
            GlobalDetection.Get.BeginTime(pCourseId);
        }
        StartCoroutine(onButtonClick(pCourseId));
    }

    public IEnumerator onButtonClick(string bookid)
    {
        // The word bundle is loaded first, then the book bundle named "SCHOOL_<id>_0" passed
        // through Tools.ToLower. The short waits separate each step from the next.
        AssetbundleManager.LoadWordBundle();
        yield return new WaitForSeconds(0.5f);
        AssetbundleManager.LoadBookBundle(Tools.ToLower("SCHOOL_" + bookid + "_0"));
        yield return new WaitForSeconds(0.05f);
        Tools.SelectBook(bookid);
    }

    public void onVersionButtonClicked()
    {
        PageManager.Get.OpenPage(Constants.AppPage.Version);
    }

    public void onOkButtonClicked()
    {
        // Turning the panel off and on reruns OnEnable here and on the active child tiles, which
        // rebuilds each tile's buttons and leaves delete mode.
        deleteButton.SetActive(true);
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    public void onDeleteButtonClicked()
    {
        deleteButton.SetActive(false);
        // GetComponentsInChildren without arguments returns only active tiles, so tiles in hidden
        // version groups are left alone.
        ExerPanelBookCtrl[] exerPanelBookCtrls = GetComponentsInChildren<ExerPanelBookCtrl>();

        foreach (var item in exerPanelBookCtrls)
        {
            item.downLoadButton.gameObject.SetActive(false);
            item.updateButton.gameObject.SetActive(false);

            // Only tiles whose bundle file exists get a delete button; the other tiles just show
            // their cover.
            if (item.isAB)
            {
                item.deleteButton.gameObject.SetActive(true);
            }
            else
            {
                item.bgImage.SetActive(true);
            }
        }
    }



}
