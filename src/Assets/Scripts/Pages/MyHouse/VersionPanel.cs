/*
 * Lists the versions of the books in Data.courseStruct in a recycling scroll view. Each enable
 * rebuilds the version list; the view is initialised once with OnGetItemByIndex as its item
 * source, and later enables only reset the item count and refresh the visible items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

public class VersionPanel : MonoBehaviour
{
    public LoopListView2 versionSV;
    private bool scrollviewInited = false;
    private List<string> availableVersions = null;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    private void OnEnable()
    {
        availableVersions = new List<string>();
        foreach (CourseData.CoursesStruct.BookStruct book in Data.courseStruct.books)
        {
            availableVersions.Add(book.version);
        }
        // InitListView runs only on the first enable; afterwards the count is reset, since the
        // course data may hold a different number of books.
        if (scrollviewInited)
        {
            versionSV.SetListItemCount(availableVersions.Count, true);
            versionSV.RefreshAllShownItem();
        }
        else
        {
            versionSV.InitListView(availableVersions.Count, OnGetItemByIndex);
            scrollviewInited = true;
        }
    }
    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0 || index >= availableVersions.Count)
        {
            return null;
        }
        LoopListViewItem2 item = listView.NewListViewItem(Constants.prefabSimpleListItem);
        SimpleListItem itemScript = item.GetComponent<SimpleListItem>();
        // The list can hand back reused items, so Init runs only the first time an item is set up.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
            itemScript.Init();
        }
        string version = availableVersions[index];
        string versionName = Data.GetVersionName(version);
        itemScript.SetItemData(versionName, version, index);
        return item;
    }
}
