/*
 * Book list page. The delete and confirm buttons open or close the delete bar on each book's
 * DownLoadBar, a book click opens the unit panel for that ID, and disabling the page also hides
 * the unit panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 视频
/// </summary>
public class BookVideoPanel : MonoBehaviour
{
    public BookVideoSelectUnitPanel unitPanel;
    public List<GameObject> bookobj;
    void Start()
    {
    }

    void Update()
    {
    }
    public void DeleteBtnClick()
    {
        for (int i = 0; i < bookobj.Count; i++)
        {
            bookobj[i].GetComponent<DownLoadBar>().DeleteBarOpen();
        }
    }

    public void DeleteBtnOKClick()
    {
        for (int i = 0; i < bookobj.Count; i++)
        {
            bookobj[i].GetComponent<DownLoadBar>().DeleteBarClose();
        }
    }
    /// <summary>
    /// 当书按钮被点击后
    /// </summary>
    /// <param name="bookID"></param>
    public void OnClickedButton(string bookID)
    {
        unitPanel.ShowUnits(bookID);
    }

    private void OnDisable()
    {
        unitPanel.gameObject.SetActive(false);
    }
}
