// 字典管理列表数据管理
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One named group in the dictionary tree holding its word entries; ChildCount and GetChild read
/// the private list, and GetChild returns null for an index outside it.
/// </summary>
public class TreeViewItemData
{
    public string mName;

    public int ChildCount
    {
        get
        {
            return mChildItemDataList.Count;
        }
    }

    public void AddChild(WordBankData.WordBankObj data)
    {
        mChildItemDataList.Add(data);
    }

    public WordBankData.WordBankObj GetChild(int index)
    {
        if (index < 0 || index >= mChildItemDataList.Count)
        {
            return null;
        }
        return mChildItemDataList[index];
    }

    private List<WordBankData.WordBankObj> mChildItemDataList = new List<WordBankData.WordBankObj>();
}



/// <summary>
/// Scene component that answers index queries over the tree groups; an out-of-range group or child
/// index gives null rather than throwing.
/// </summary>
public class DictTreeViewDataMgr : MonoBehaviour
{
    private static DictTreeViewDataMgr instance;
    /// <summary>
    /// Finds the component in the scene on first use and caches it. While none exists it returns
    /// null and searches again on the next call.
    /// </summary>
    public static DictTreeViewDataMgr Get
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DictTreeViewDataMgr>();
            }
            return instance;
        }
    }

    public TreeViewItemData GetItemDataByIndex(int index)
    {
        if (index < 0 || index >= mItemDataList.Count)
        {
            return null;
        }
        return mItemDataList[index];
    }

    public WordBankData.WordBankObj GetItemChildDataByIndex(int itemIndex, int childIndex)
    {
        TreeViewItemData itemData = GetItemDataByIndex(itemIndex);
        if (itemData == null)
        {
            return null;
        }
        return itemData.GetChild(childIndex);
    }

    private List<TreeViewItemData> mItemDataList = new List<TreeViewItemData>();
    public int TreeViewItemCount
    {
        get
        {
            return mItemDataList.Count;
        }
    }

    /// <summary>
    /// Sums the children of all groups without counting the groups themselves: two groups with 3
    /// and 4 words give 7.
    /// </summary>
    public int TotalTreeViewItemAndChildCount
    {
        get
        {
            int itemCount = mItemDataList.Count;
            int totalTreeViewChildCount = 0;
            for (int i = 0; i < itemCount; i++)
            {
                totalTreeViewChildCount += mItemDataList[i].ChildCount;
            }
            return totalTreeViewChildCount;
        }
    }
}
