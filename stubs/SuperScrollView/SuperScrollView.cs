// 替身：SuperScrollView 的循环列表（LoopListView2、LoopListViewItem2）与树形计数（TreeViewItemCountMgr），只含 src/ 调用的成员。
// 不做虚拟化：列表向回调要每一个序号的项，全部挂在滚动内容下，按序号自上而下排开；刷新时旧项回收、按模板名复用。
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class LoopListViewItem2 : MonoBehaviour
    {
        /// <summary>调用方的初始化标记：项被回收复用时保持不变。</summary>
        public bool IsInitHandlerCalled { get; set; }
        /// <summary>本项当前显示的序号；在回收池中为 -1。</summary>
        public int ItemIndex { get; set; } = -1;
        /// <summary>创建本项的模板名（NewListViewItem 的参数）。</summary>
        public string ItemPrefabName { get; set; }
        /// <summary>创建本项的列表。</summary>
        public LoopListView2 ParentListView { get; set; }
    }

    [RequireComponent(typeof(ScrollRect))]
    public class LoopListView2 : MonoBehaviour
    {
        private Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
        private List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
        private List<LoopListViewItem2> pool = new List<LoopListViewItem2>();
        private int itemTotalCount;
        private bool inited;

        public int ItemTotalCount => itemTotalCount;
        public int ShownItemCount => shown.Count;
        public LoopListViewItem2 GetShownItemByIndex(int i) => i >= 0 && i < shown.Count ? shown[i] : null;
        /// <summary>MovePanelToItemIndex 最后移到的序号与偏移。</summary>
        public int TopItemIndex { get; private set; }
        public float TopItemOffset { get; private set; }

        private ScrollRect Scroll => GetComponent<ScrollRect>();
        /// <summary>项的容器：ScrollRect.content，未设时为列表自身。</summary>
        public Transform ContainerTrans => Scroll != null && Scroll.content != null ? (Transform)Scroll.content : transform;

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            if (inited) { Debug.LogError("LoopListView2.InitListView method can be called only once."); return; }
            inited = true;
            this.onGetItemByIndex = onGetItemByIndex;
            SetListItemCount(itemTotalCount, true);
        }

        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            itemTotalCount = Mathf.Max(0, itemCount);
            if (resetPos) { TopItemIndex = 0; TopItemOffset = 0f; ApplyScroll(); }
            RefreshAllShownItem();
        }

        /// <summary>回收全部已显示的项，再向回调要 0..ItemTotalCount-1 的每一项。</summary>
        public void RefreshAllShownItem()
        {
            foreach (var it in shown) Recycle(it);
            shown.Clear();
            if (onGetItemByIndex == null) return;
            var container = ContainerTrans;
            float y = 0f;
            for (int i = 0; i < itemTotalCount; i++)
            {
                var item = onGetItemByIndex(this, i);
                if (item == null) continue;
                item.ItemIndex = i;
                item.ParentListView = this;
                var t = item.transform;
                if (t.parent != container) t.SetParent(container, false);
                t.SetSiblingIndex(shown.Count);
                // Items always stack top to bottom by their height, with no padding, whatever the
                // list's arrangement. SuperScrollView also lays out bottom-to-top and horizontal
                // lists and applies item padding.
                if (t is RectTransform rt) { rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -y); y += rt.sizeDelta.y; }
                if (!item.gameObject.activeSelf) item.gameObject.SetActive(true);
                shown.Add(item);
            }
        }

        /// <summary>取一个名为 prefabName 的项：先从回收池复用，再克隆列表下同名的模板物体，都没有就新建一个空物体。</summary>
        public LoopListViewItem2 NewListViewItem(string prefabName)
        {
            var item = pool.Find(p => p != null && p.ItemPrefabName == prefabName);
            if (item != null)
            {
                pool.Remove(item);
                item.gameObject.SetActive(true);
                return item;
            }
            GameObject go;
            var template = FindTemplate(prefabName);
            if (template != null)
            {
                go = Instantiate(template, ContainerTrans, false);
                if (!go.activeSelf) go.SetActive(true);
            }
            else
            {
                // An unknown name gives a new empty object here, whereas SuperScrollView returns
                // null when no prefab of that name is registered.
                go = new GameObject(prefabName);
                go.transform.SetParent(ContainerTrans, false);
            }
            item = go.GetComponent<LoopListViewItem2>() ?? go.AddComponent<LoopListViewItem2>();
            item.ItemPrefabName = prefabName;
            item.ParentListView = this;
            item.IsInitHandlerCalled = false;
            item.ItemIndex = -1;
            return item;
        }

        /// <summary>把面板移到使 itemIndex 项位于顶端（偏移 offset）；序号夹到 0..ItemTotalCount-1，并同步 ScrollRect 的位置。</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            TopItemIndex = itemTotalCount == 0 ? 0 : Mathf.Clamp(itemIndex, 0, itemTotalCount - 1);
            TopItemOffset = offset;
            ApplyScroll();
        }

        private void ApplyScroll()
        {
            var s = Scroll;
            if (s == null) return;
            // TopItemOffset is stored but never applied, and the position assumes equal item
            // heights. With 11 items, index 5 gives f = 0.5, so a vertical list is set to 0.5.
            // SuperScrollView places the item from its actual position and applies the offset.
            float f = itemTotalCount > 1 ? (float)TopItemIndex / (itemTotalCount - 1) : 0f;
            if (s.vertical) s.verticalNormalizedPosition = 1f - f;
            else s.horizontalNormalizedPosition = f;
        }

        private void Recycle(LoopListViewItem2 item)
        {
            if (item == null) return;
            item.ItemIndex = -1;
            item.gameObject.SetActive(false);
            if (!pool.Contains(item)) pool.Add(item);
        }

        private GameObject FindTemplate(string prefabName)
        {
            foreach (var t in GetComponentsInChildren<Transform>(true))
            {
                if (t == transform || t.name != prefabName) continue;
                var it = t.GetComponent<LoopListViewItem2>();
                if (it == null || it.ParentListView == null) return t.gameObject;
            }
            return null;
        }
    }

    /// <summary>树形列表的计数：每个树项带若干子项，可展开或收起；把列表的总序号对应到树项。</summary>
    public class TreeViewItemCountData
    {
        public int mTreeItemIndex;
        public int mChildCount;
        public bool mIsExpand = true;
        public int mBeginIndex;
        public int TotalCount => mIsExpand ? mChildCount + 1 : 1;
        public int EndIndex => mBeginIndex + TotalCount - 1;
        public bool IsChild(int totalIndex) => totalIndex != mBeginIndex;
        public int GetChildIndex(int totalIndex) => IsChild(totalIndex) ? totalIndex - mBeginIndex - 1 : -1;
    }

    public class TreeViewItemCountMgr
    {
        private readonly List<TreeViewItemCountData> items = new List<TreeViewItemCountData>();

        public int TreeViewItemCount => items.Count;

        public void AddTreeItem(int count, bool isExpand)
        {
            items.Add(new TreeViewItemCountData { mTreeItemIndex = items.Count, mChildCount = count, mIsExpand = isExpand });
            Reindex();
        }

        public void SetItemExpand(int treeIndex, bool isExpand)
        {
            if (treeIndex < 0 || treeIndex >= items.Count) return;
            items[treeIndex].mIsExpand = isExpand;
            Reindex();
        }

        public int GetTotalItemAndChildCount()
        {
            int n = 0;
            foreach (var d in items) n += d.TotalCount;
            return n;
        }

        /// <summary>总序号 totalIndex 所在的树项（树项本身或它的子项）；超出范围为 null。</summary>
        public TreeViewItemCountData QueryTreeItemByTotalIndex(int totalIndex)
        {
            if (totalIndex < 0) return null;
            foreach (var d in items) if (totalIndex >= d.mBeginIndex && totalIndex <= d.EndIndex) return d;
            return null;
        }

        private void Reindex()
        {
            int begin = 0;
            foreach (var d in items) { d.mBeginIndex = begin; begin += d.TotalCount; }
        }
    }
}
