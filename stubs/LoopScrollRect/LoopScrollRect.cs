// Stands in for LoopScrollRect: fills content with totalCount cells taken from the SG pool (prefabSource) and hands
// each its data by message ("ScrollCellContent" with objectsToFill[i], else "ScrollCellIndex" with i);
// SrollToCell moves content at the given speed and then calls back. Headless: every cell is built.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName;

        public GameObject GetObject() => SG.ResourceManager.Instance.GetObjectFromPool(prefabName);
        public void ReturnObject(Transform go) => SG.ResourceManager.Instance.ReturnObjectToPool(go.gameObject);
    }

    public class LoopScrollRect : MonoBehaviour
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();
        public RectTransform content;
        public int totalCount;
        [NonSerialized] public object[] objectsToFill;
        [NonSerialized] readonly List<Transform> cells = new List<Transform>();
        [NonSerialized] int firstIndex;

        public void RefillCells(int offset = 0)
        {
            foreach (Transform cell in cells) prefabSource.ReturnObject(cell);
            cells.Clear();
            firstIndex = offset;
            for (int i = offset; i < totalCount; i++)
            {
                Transform cell = prefabSource.GetObject().transform;
                cell.SetParent(content, false);
                cell.SetAsLastSibling();
                cells.Add(cell);
                ProvideData(cell, i);
            }
        }

        public void RefreshCells()
        {
            for (int i = 0; i < cells.Count; i++) ProvideData(cells[i], firstIndex + i);
        }

        void ProvideData(Transform cell, int idx)
        {
            if (objectsToFill != null) cell.SendMessage("ScrollCellContent", idx < objectsToFill.Length ? objectsToFill[idx] : null);
            else cell.SendMessage("ScrollCellIndex", idx);
        }

        public void SrollToCell(int index, float speed, Action onFinish)
        {
            if (index < 0 || index >= totalCount || speed <= 0)
            {
                Debug.LogWarningFormat("invalid index {0} or speed {1}", index, speed);
                return;
            }
            StopAllCoroutines();
            StartCoroutine(ScrollToCellCoroutine(index, speed, onFinish));
        }

        IEnumerator ScrollToCellCoroutine(int index, float speed, Action onFinish)
        {
            // Every cell is taken to be as tall as the first one, and only the y position moves.
            // LoopScrollRect itself also comes in a horizontal form.
            float cellHeight = cells.Count > 0 && cells[0] is RectTransform rt ? rt.rect.height : 0;
            Vector2 target = new Vector2(content.anchoredPosition.x, index * cellHeight);
            while (content.anchoredPosition != target)
            {
                content.anchoredPosition = Vector2.MoveTowards(content.anchoredPosition, target, speed * Time.deltaTime);
                yield return null;
            }
            onFinish?.Invoke();
        }
    }
}
