/*
 * Unit selection panel for one book. ShowUnits activates the child layout whose name matches the
 * first character of the book ID and initialises its unit controls. The yes and no handlers start
 * a class from Data.interactiveClass, either resuming its saved schedule or restarting with zero
 * stars. The OK and delete buttons switch the units between their normal download state and delete
 * mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using new_Engine;

/// <summary>
/// 选择书的单元的界面
/// </summary>
public class BookVideoSelectUnitPanel : MonoBehaviour
{
    public List<Transform> bookTypeList = new List<Transform>();
    public GameObject clearBlocker;
    public GameObject deleteButton; 
    BookVideoSelectUnitPanel_TypeCtrl bookVideoSelectUnitPanel;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
    }

    public void onBackButtonClicked()
    {
        // Back first closes the ClearBlocker prompt if it is showing, and only a second press
        // hides the panel.
        if (clearBlocker.active)
        {
            clearBlocker.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void onYesButtonClicked()
    {
        Director.inType = Director.InType.Class;

        Data.interactiveClass.beginTime = Tools.GetTimeStamp(true);
        PageManager.Get.LoodBookPanel.SetActive(true);
        // The loading panel is shown before the bundles are loaded in the coroutine.
        StartCoroutine(onButtonClick(true));
    }

    public void onNoButtonClicked()
    {
        Director.inType = Director.InType.Class;

        Data.interactiveClass.beginTime = Tools.GetTimeStamp(true);
        // No restarts the class: stars are reset and ExplainManage gets an empty schedule instead
        // of the saved one.
        Data.interactiveClass.starCount = 0;
        PageManager.Get.LoodBookPanel.SetActive(true);
        StartCoroutine(onButtonClick(false));
    }

    public IEnumerator onButtonClick(bool isYes)
    {
        AssetbundleManager.LoadWordBundle();
        yield return new WaitForSeconds(0.5f);
        // The bundle name is the book ID, "P" and the unit number padded to two digits, e.g. unit
        // "3" gives "P03", passed through Tools.ToLower.
        AssetbundleManager.LoadBookBundle(Tools.ToLower(Data.interactiveClass.bookID + "P" + int.Parse(Data.interactiveClass.unitID).ToString("00")));
        yield return new WaitForSeconds(0.05f);
        if (isYes)
        {
            ExplainManage.Init(Data.interactiveClass.schedule);
        }
        else
        {
            ExplainManage.Init("");
        }
    }

    /// <summary>
    /// 显示多个单元
    /// </summary>
    /// <param name="bookid"></param>
    public void ShowUnits(string bookid)
    {
        // The first character of bookid picks the layout, e.g. a book ID starting with "A"
        // activates the child named "A"; all others are hidden.
        string s = bookid[0].ToString();
        foreach (Transform item in bookTypeList)
        {
            if (item.name == s)
            {
                bookVideoSelectUnitPanel = item.GetComponent<BookVideoSelectUnitPanel_TypeCtrl>();
                // Init runs before the layout is activated, so the unit controls' OnEnable sees
                // the new book ID.
                bookVideoSelectUnitPanel.Init(bookid);
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
        gameObject.SetActive(true);
    }

    public void onOkButtonClicked()
    {
        deleteButton.SetActive(true);
        // Toggling the panel off and on re-runs OnEnable on the active unit controls, which
        // restores their download, update and overlay state.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void onDeleteButtonClicked()
    {
        deleteButton.SetActive(false);

        // Uses the layout chosen by the last ShowUnits call. Units whose bundle is on disk get a
        // delete button; the rest get only the background overlay.
        foreach (var item in bookVideoSelectUnitPanel.unitTfList)
        {
            item.downLoadButton.gameObject.SetActive(false);
            item.updateButton.gameObject.SetActive(false);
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
