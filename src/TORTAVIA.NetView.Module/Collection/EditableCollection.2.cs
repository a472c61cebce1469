/*
 * Snapshots the list's items when editing begins, so a cancel can restore the original membership
 * and order. It also passes each BeginEdit, CancelEdit and EndEdit on to elements that implement
 * IEditableObject. The snapshot field is shared state: BeginEdit fills it, and CancelEdit and
 * EndEdit empty it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TORTAVIA.NetView.Module.Collection
{
    public class EditableCollection<T>:Collection<T>,IEditableObject
    {
        private Collection<T> m_Collection = new Collection<T>();

        public void BeginEdit()
        {
            foreach (T value in Items)
            {
                m_Collection.Add(value);
                if (value != null && value is IEditableObject)
                {
                    (value as IEditableObject).BeginEdit();
                }
            }
        }

        public void CancelEdit()
        {
            // Rebuilding through Items skips the overridable ClearItems and InsertItem hooks, so
            // derived collections get no per-item handling here.
            Items.Clear();
            foreach (T value in m_Collection)
            {
                if (value != null && value is IEditableObject)
                {
                    (value as IEditableObject).CancelEdit();
                }
                Items.Add(value);
            }
            m_Collection.Clear();
        }

        public void EndEdit()
        {
            foreach (T value in m_Collection)
            {
                if (value != null && value is IEditableObject)
                {
                    (value as IEditableObject).EndEdit();
                }
            }
            m_Collection.Clear();
        }
    }
}
