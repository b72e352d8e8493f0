// Stands in for SuperScrollView's LoopListView2 / LoopListViewItem2: shows the items from the first shown index on,
// asking the game's get-item callback for each until it returns null or the item count is reached; items are
// clones of the named prefab, recycled per prefab. Headless: no viewport, so every item from there on is shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    [Serializable]
    public class ItemPrefabConfData
    {
        public GameObject mItemPrefab;
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        public string ItemPrefabName { get; set; }
    }

    public class LoopListView2 : MonoBehaviour
    {
        [SerializeField] List<ItemPrefabConfData> mItemPrefabDataList = new List<ItemPrefabConfData>();
        Func<LoopListView2, int, LoopListViewItem2> mOnGetItemByIndex;
        readonly List<LoopListViewItem2> mItemList = new List<LoopListViewItem2>();
        readonly Dictionary<string, Stack<LoopListViewItem2>> mPools = new Dictionary<string, Stack<LoopListViewItem2>>();
        int mItemTotalCount, mFirstIndex;

        Transform Container
        {
            get { ScrollRect sr = GetComponent<ScrollRect>(); return sr != null && sr.content != null ? sr.content : transform; }
        }

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            foreach (ItemPrefabConfData conf in mItemPrefabDataList)
                if (conf.mItemPrefab != null) conf.mItemPrefab.SetActive(false);
            mItemTotalCount = itemTotalCount;
            mOnGetItemByIndex = onGetItemByIndex;
            mFirstIndex = 0;
            RefreshAllShownItem();
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            if (mPools.TryGetValue(itemPrefabName, out Stack<LoopListViewItem2> pool) && pool.Count > 0)
            {
                LoopListViewItem2 reused = pool.Pop();
                reused.gameObject.SetActive(true);
                return reused;
            }
            ItemPrefabConfData conf = mItemPrefabDataList.Find(c => c.mItemPrefab != null && c.mItemPrefab.name == itemPrefabName);
            if (conf == null) return null;
            GameObject go = Instantiate(conf.mItemPrefab, Container);
            go.name = itemPrefabName;
            go.SetActive(true);
            LoopListViewItem2 item = go.GetComponent<LoopListViewItem2>();
            item.ItemPrefabName = itemPrefabName;
            return item;
        }

        public void RefreshAllShownItem()
        {
            foreach (LoopListViewItem2 old in mItemList) Recycle(old);
            mItemList.Clear();
            if (mOnGetItemByIndex == null) return;
            for (int i = mFirstIndex; mItemTotalCount < 0 || i < mItemTotalCount; i++)
            {
                LoopListViewItem2 item = mOnGetItemByIndex(this, i);
                if (item == null) break;
                item.transform.SetAsLastSibling();
                mItemList.Add(item);
            }
        }

        /// <summary>
        /// offset is ignored and the list simply restarts at itemIndex; the real list scrolls so
        /// the item sits offset from the viewport's top.
        /// </summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            mFirstIndex = Math.Max(0, mItemTotalCount < 0 ? itemIndex : Math.Min(itemIndex, mItemTotalCount - 1));
            RefreshAllShownItem();
        }

        public void ClearSnapData() { }

        void Recycle(LoopListViewItem2 item)
        {
            if (item == null) return;
            item.gameObject.SetActive(false);
            if (!mPools.TryGetValue(item.ItemPrefabName, out Stack<LoopListViewItem2> pool)) mPools[item.ItemPrefabName] = pool = new Stack<LoopListViewItem2>();
            pool.Push(item);
        }
    }
}
