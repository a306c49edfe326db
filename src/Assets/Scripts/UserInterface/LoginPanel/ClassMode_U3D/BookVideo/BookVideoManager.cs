/*
 * Holds static state shared by the book video screens: the selected book, the selected unit and
 * the class list last fetched for a book. BookVideoBookCtrl writes this state on a book click, and
 * unit controls look classes up through FindInteractiveClass.
 */
using static InteractiveClassData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 视频页面
/// </summary>
public class BookVideoManager : MonoBehaviour
{
    static string bookID = "";
    static string unitID = "";
    public static string BookID
    {
        get { return bookID; }
        set
        {
            // Assigning a different book clears UnitID; assigning the same ID keeps it.
            if (bookID != value)
            {
                UnitID = "";
            }
            bookID = value;
        }
    }

    public static string UnitID { get { return unitID; } set { unitID = value; } }

    static InteractiveClassWebData interactiveClassData;
    public static InteractiveClassWebData _interactiveClassData
    {
        get { return interactiveClassData; }
        set { interactiveClassData = value; }
    }

    /// <summary>
    /// 根据id查找课堂,如果找不到返回空值
    /// </summary>
    /// <param name="classID"></param>
    /// <returns></returns>
    public static InteractiveClass FindInteractiveClass(string classID)
    {
        InteractiveClass interactiveClass = null;
        if (interactiveClassData != null)
        {
            // There is no break, so with duplicate IDs the last match is returned; with no stored
            // data the result is null.
            foreach (InteractiveClass item in interactiveClassData.classes)
            {
                if (item.classID == classID)
                {
                    interactiveClass = item;
                }
            }
        }
        return interactiveClass;
    }
}
