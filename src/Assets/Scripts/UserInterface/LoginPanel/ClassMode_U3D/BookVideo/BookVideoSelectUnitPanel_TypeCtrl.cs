using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BookVideoSelectUnitPanel_TypeCtrl : MonoBehaviour
{
    public List<BookVideoSelectUnitPanel_UnitCtrl> unitTfList = new List<BookVideoSelectUnitPanel_UnitCtrl>();

    void OnEnable()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 输入书的ID,初始化所有子单元
    /// </summary>
    /// <param name="bookid"></param>
    public void Init(string bookid)
    {
        // Inactive children are included, so hidden units also receive the book id. The list is
        // rebuilt on every call.
        unitTfList = new List<BookVideoSelectUnitPanel_UnitCtrl>(GetComponentsInChildren<BookVideoSelectUnitPanel_UnitCtrl>(true));
       
        foreach (var item in unitTfList)
        {
            item.Init(bookid);
        }
    }
}
