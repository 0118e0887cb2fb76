using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The game's list: one cell per item, made from the cell view named by the view key "cell" of its object,
    /// under its "Content" child (or itself). Cells are kept in item order and reused; each is named after the
    /// cell view and its index.
    /// </summary>
    public class LoopScrollRect : UIBehaviour
    {
        public int totalCount;
        public ScrollRect.ScrollRectEvent onValueChanged = new ScrollRect.ScrollRectEvent();
        public Action<bool> OnBeginDragEvent;
        public Action<GameObject> OnAddNewItemEvent;
        public Action<Transform> OnDelItemEvent;
        public Action<object> OnClickScrollItemCallEvent;
        /// <summary>Index of the cell the list was last scrolled to.</summary>
        public int m_nScrollIndex;

        private object[] m_arrData = new object[0];
        private Action<Transform, object, int> m_aOnSetCellContent;
        private readonly List<Transform> m_ltCells = new List<Transform>();
        private GameObject m_aCellPrefab;

        public void SetObjectsToFill(object[] arrData, Action<Transform, object, int> onSetCellContent)
        {
            m_arrData = arrData ?? new object[0];
            m_aOnSetCellContent = onSetCellContent;
        }

        /// <summary>
        /// Back to the first cell: makes the missing cells, drops the extra ones and fills them all.
        /// </summary>
        public void RefillCells()
        {
            m_nScrollIndex = 0;
            FillCells();
        }

        /// <summary>
        /// Fills the cells again with the current items, keeping the scroll index.
        /// </summary>
        public void RefreshCells()
        {
            FillCells();
        }

        public void ClearCells()
        {
            totalCount = 0;
            FillCells();
        }

        public void SrollToCell(int index, float speed)
        {
            m_nScrollIndex = index;
        }

        private void FillCells()
        {
            while (m_ltCells.Count > totalCount)
            {
                Transform aCell = m_ltCells[m_ltCells.Count - 1];
                m_ltCells.RemoveAt(m_ltCells.Count - 1);
                OnDelItemEvent?.Invoke(aCell);
                Destroy(aCell.gameObject);
            }
            for (int i = 0; i < totalCount; i++)
            {
                if (i == m_ltCells.Count)
                {
                    if (m_aCellPrefab == null)
                        m_aCellPrefab = Resources.Load<GameObject>(gameObject.GetViewKey("cell"));
                    GameObject aCell = (GameObject)Instantiate(m_aCellPrefab, transform.Find("Content") ?? transform);
                    aCell.name = m_aCellPrefab.name + "_" + i;
                    m_ltCells.Add(aCell.transform);
                    OnAddNewItemEvent?.Invoke(aCell);
                }
                m_aOnSetCellContent?.Invoke(m_ltCells[i], i < m_arrData.Length ? m_arrData[i] : null, i);
            }
        }
    }
}
