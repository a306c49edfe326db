/*
 * Fills a SuperScrollView loop list with the interchange dialogue, but only while
 * InterchangeMgr.timesIndex is 0. StartDialogue empties the list, resets
 * InterchangeMgr.dialogueList and loads data through DiaTreeViewMgr. It then registers tree items
 * in a TreeViewItemCountMgr and sizes the list view from them. Finally it turns off vertical
 * scrolling and collapses every item. onGetItemByIndex is the provider the list view calls for
 * each visible row. It fills the row from DiaTreeViewMgr and shows the user's portrait and "You"
 * for the line whose sentenceID equals timesIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogueItemMgr : MonoBehaviour
{
    public SuperScrollView.LoopListView2 dialogueDic;

    private SuperScrollView.TreeViewItemCountMgr mTreeItemCountMgr;
    private bool scrollviewInited;

    public void StartDialogue()
    {
        if (InterchangeMgr.timesIndex == 0)
        {
            dialogueDic.SetListItemCount(0,true);
            InterchangeMgr.dialogueList = new List<GameObject>();
            DiaTreeViewMgr.Get.LoadDiaLogueList();
            mTreeItemCountMgr = new SuperScrollView.TreeViewItemCountMgr();
            int Count = DiaTreeViewMgr.Get.TreeViewItemCount;
            // Each of the Count items is added expanded, with TreeViewItemCount as its child
            // count.
            for (int i = 0; i < Count; ++i)
            {
                int childCount = DiaTreeViewMgr.Get.TreeViewItemCount;
                mTreeItemCountMgr.AddTreeItem(childCount, true);
            }
            // The first call initialises the list view with its item provider; later calls only
            // resize and refresh the shown items.
            if (scrollviewInited)
            {
                dialogueDic.SetListItemCount(mTreeItemCountMgr.GetTotalItemAndChildCount(), true);
                dialogueDic.RefreshAllShownItem();
            }
            else
            {
                dialogueDic.InitListView(mTreeItemCountMgr.GetTotalItemAndChildCount(), onGetItemByIndex);
                scrollviewInited = true;
            }

            dialogueDic.GetComponent<ScrollRect>().vertical = false;
            // Collapses every tree item and resizes the list to the resulting total count without
            // resetting its position.
            OnCollapseAll();
        }
    }
    SuperScrollView.LoopListViewItem2 onGetItemByIndex(SuperScrollView.LoopListView2 listView, int index)
    {
        // A negative index, or one with no tree item mapped to it, yields no row.
        if (index < 0)
        {
            return null;
        }
        SuperScrollView.TreeViewItemCountData tN = mTreeItemCountMgr.QueryTreeItemByTotalIndex(index);
        if (tN == null)
        {
            return null;
        }
        int itemIndex = tN.mTreeItemIndex;
        DiaTreeViewMgr.Get.GetItemDataByIndex(itemIndex);
        SuperScrollView.LoopListViewItem2 item = listView.NewListViewItem("dialogue1");
        if (DiaTreeViewMgr.Get.GetItemDataByIndex(index).sentenceID == InterchangeMgr.timesIndex)
        {
            // The sprite covers the whole user portrait texture, with its pivot at the lower-left
            // corner.
            item.transform.Find("message").Find("Image").Find("Image").GetComponent<Image>().sprite = Sprite.Create(WebData.UserPortrait, new Rect(0.0f, 0.0f, WebData.UserPortrait.width, WebData.UserPortrait.height), Vector2.zero);
            item.transform.Find("message").Find("name").GetComponent<Text>().text = "You";
        }
        else
        {
            item.transform.Find("message").Find("Image").Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Chat/Portrait_Teacher_PH");
        }
        SuperScrollView.ListItem17 listItem17 = item.GetComponent<SuperScrollView.ListItem17>();
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
        }
        int dialoguetListCount = InterchangeMgr.dialogueList.Count;
        int dialogueItemCount = DiaTreeViewMgr.Get.TreeViewItemCount;
        // Name, text and sentence ID all come from the data at the list index.
        listItem17.mName.text = DiaTreeViewMgr.Get.GetItemDataByIndex(index).speakerName;
        listItem17.content.text = DiaTreeViewMgr.Get.GetItemDataByIndex(index).sentence;
        //将句子ID设置到列表数据
        listItem17.speakerIndex = DiaTreeViewMgr.Get.GetItemDataByIndex(index).sentenceID;
        Debug.Log("Classes/" + Data.courseObj.courseid + "/Paragraphs/" + DiaTreeViewMgr.Get.GetItemDataByIndex(index).dialogueID);
        return item;
    }

    void OnCollapseAll()
    {
        int count = mTreeItemCountMgr.TreeViewItemCount;
        for (int i = 0; i < count; ++i)
        {
            mTreeItemCountMgr.SetItemExpand(i, false);
        }
        dialogueDic.SetListItemCount(mTreeItemCountMgr.GetTotalItemAndChildCount(), false);
    }
}
