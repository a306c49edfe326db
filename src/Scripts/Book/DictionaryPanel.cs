/*
 * Starts dictionary study for a chosen course and switches its book entries in and out of delete
 * mode. OnClickButton shows the loading panel, records the book in Data and creates dictionary
 * tracking data. A coroutine then loads the word and book bundles before selecting letters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using new_Engine;

public class DictionaryPanel : MonoBehaviour
{
    public GameObject deleteButton;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnClickButton(string pCourseId)
    {      
        PageManager.Get.LoodBookPanel.SetActive(true);
        AudioController.Instance.Play();
        Data.BookID = pCourseId;
        Data.StartStudyDic();
        Director.inType = Director.InType.Dictionary;

        TKData_Sent.Get.DictData = new TKSendData(Director.inType);
        TKData_Sent.Get.DictData.Setdata("courseID", Data.BookID);
        Debug.Log("-----------TKData--字典初始化---------");

        // The study timer is started only outside the IsYun build.
        if (!Constants.IsYun)
        {
            GlobalDetection.Get.BeginTime(Data.BookID);
        }
        StartCoroutine(onButtonClick(pCourseId));
    }

    public IEnumerator onButtonClick(string bookid)
    {
        AssetbundleManager.LoadWordBundle();
        // Fixed waits of 0.5 s and 0.05 s separate the steps; the bundle name is lower-cased, so
        // book id 7 loads "school_7_0".
        yield return new WaitForSeconds(.5f);

        AssetbundleManager.LoadBookBundle(Tools.ToLower("SCHOOL_" + bookid + "_0"));
        yield return new WaitForSeconds(.05f);
        Tools.SelectLetter(bookid);
    }
    public void onOkButtonClicked()
    {
        deleteButton.SetActive(true);
        // Turning the panel off and on makes the OnEnable of it and its children run again to
        // rebuild the normal view.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void onDeleteButtonClicked()
    {
        deleteButton.SetActive(false);
        foreach (ExerPanelBookCtrl e in GetComponentsInChildren<ExerPanelBookCtrl>())
        {
            e.downLoadButton.gameObject.SetActive(false);
            e.updateButton.gameObject.SetActive(false);
            // Entries backed by an asset bundle show a delete button; the others show their
            // background image.
            if (e.isAB)
            {
                e.deleteButton.gameObject.SetActive(true);
            }
            else
            {
                e.bgImage.SetActive(true);
            }
        }
    }
}
