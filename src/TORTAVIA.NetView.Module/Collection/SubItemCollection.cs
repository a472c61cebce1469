/*
 * Keeps each member's ParentOffice pointing at this collection's office: inserting sets it,
 * removing clears it, and replacing an entry by index always throws.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module.Collection
{
    public class SubItemCollection<T>:IDNameCollection<T> where T:SubItem
    {
        private Office m_Office;
        public Office Office
        {
            get { return m_Office; }
        }

        public SubItemCollection(Office o)
        {
            if (o == null)
            {
                throw new ArgumentNullException();
            }
            m_Office = o;
        }

        /// <summary>
        /// Only clears the list; members keep their ParentOffice.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
        }

        protected override void InsertItem(int index, T item)
        {
            // ParentOffice is set before the duplicate check, so re-adding an existing item leaves
            // it in the list once with its office reassigned; a null item throws here.
            item.ParentOffice = m_Office;
            if (Items.IndexOf(item) < 0)
            {
                base.InsertItem(index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            T item = Items[index];
            item.ParentOffice = null;
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            throw new Exception("不能设置集合的选项，只能通过Add和Remove添加和删除！");
        }
    }
}
