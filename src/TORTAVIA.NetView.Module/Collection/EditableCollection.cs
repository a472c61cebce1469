/*
 * Wraps Collection<T> in a single-level edit transaction. BeginEdit fills the private snapshot and
 * forwards BeginEdit to editable items. CancelEdit or EndEdit then either rebuilds the live list
 * from the snapshot or commits, and both clear it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TORTAVIA.NetView.Module.Collection
{
    /// <summary>
    /// Snapshots the items on BeginEdit so CancelEdit can restore membership and order. Items
    /// implementing IEditableObject get the matching call.
    /// </summary>
    public class EditableCollection<T> : Collection<T>, IEditableObject
    {
        #region 私有
        /// <summary>
        /// Holds the snapshot only between BeginEdit and the next CancelEdit or EndEdit.
        /// </summary>
        Collection<T> m_Collection = new Collection<T>();
        bool m_IsEditing = false;
        #endregion

        #region 公共

        #region IEditableObject 成员
        public void BeginEdit()
        {
            if (m_IsEditing)
            {
                // A repeated BeginEdit keeps the first snapshot, so edits do not nest.
                return;
            }
            m_IsEditing = true;

            // 只记录Items集合中的对象
            foreach (T t in Items)
            {
                // Items added after this point are missing from the snapshot, so CancelEdit drops
                // them and they never get CancelEdit or EndEdit.
                m_Collection.Add(t);
                if (t != null)
                {
                    if (t is IEditableObject)
                    {
                        (t as IEditableObject).BeginEdit();
                    }
                }
            }
        }

        public void CancelEdit()
        {
            if (!m_IsEditing)
            {
                return;
            }

            // 将Collection点集合重新设置回Items集合
            Items.Clear();

            // 只处理Items点集合中的对象
            foreach (T t in m_Collection)
            {
                if (t != null)
                {
                    if (t is IEditableObject)
                    {
                        (t as IEditableObject).CancelEdit();
                    }
                }

                // Restores snapshot order: snapshot [a,b] and live [b,c] become [a,b].
                Items.Add(t);
            }

            m_Collection.Clear();
            m_IsEditing = false;
        }

        /// <summary>
        /// Without an edit in progress the snapshot is empty, so this only resets the flag.
        /// </summary>
        public void EndEdit()
        {
            // 只处理Items点集合中的对象
            foreach (T t in m_Collection)
            {
                if (t != null)
                {
                    if (t is IEditableObject)
                    {
                        (t as IEditableObject).EndEdit();
                    }
                }
            }

            m_Collection.Clear();
            m_IsEditing = false;
        }
        #endregion

        #endregion
    }
}
