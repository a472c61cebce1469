/*
 * Collection of device relations that raises Changed after every insert, replace, remove or clear,
 * passing what changed.
 */
using System;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 关系的集合
    /// </summary>
    public class RelationCollection : ExtendCollection<IDeviceRelation>
    {
        /// <summary>
        /// 集合中的元素被改变时触发的事件
        /// </summary>
        public event EventHandler<RelationCollectionChangedEventArgs> Changed;

        /// <summary>
        /// Raised after the base insert, so handlers already see the new item in the collection;
        /// ReplacedWith is null.
        /// </summary>
        protected override void InsertItem(int index, IDeviceRelation newItem)
        {
            base.InsertItem(index, newItem);
            if (this.Changed != null)
            {
                this.Changed(this, new RelationCollectionChangedEventArgs(
                    ChangeType.Added, newItem, null));
            }
        }

        protected override void SetItem(int index, IDeviceRelation newItem)
        {
            // Read before the base call, because afterwards this index holds the new item.
            IDeviceRelation oldItem = this.Items[index];
            base.SetItem(index, newItem);
            if (this.Changed != null)
            {
                this.Changed(this, new RelationCollectionChangedEventArgs(
                    ChangeType.Replaced, oldItem, newItem));
            }
        }

        protected override void RemoveItem(int index)
        {
            // Read before removal, because afterwards the index points at the next item or past
            // the end.
            IDeviceRelation oldItem = this.Items[index];
            base.RemoveItem(index);
            if (this.Changed != null)
            {
                this.Changed(this, new RelationCollectionChangedEventArgs(
                    ChangeType.Removed, oldItem, null));
            }
        }

        protected override void ClearItems()
        {
            // The Cleared event carries no items, so handlers cannot tell which relations were
            // dropped.
            base.ClearItems();
            if (this.Changed != null)
            {
                this.Changed(this, new RelationCollectionChangedEventArgs(
                    ChangeType.Cleared, null, null));
            }
        }
    }

    /// <summary>
    /// RelationCollection集合中元素改变时相关的事件参数
    /// </summary>
    public class RelationCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The added or removed relation, or the old one for a replace; null for a clear.
        /// </summary>
        public readonly IDeviceRelation ChangedItem;

        public readonly ChangeType ChangeType;

        /// <summary>
        /// The new relation for a replace; otherwise null.
        /// </summary>
        public readonly IDeviceRelation ReplacedWith;

        public RelationCollectionChangedEventArgs(ChangeType change,
            IDeviceRelation item, IDeviceRelation replacement)
        {
            this.ChangeType = change;
            this.ChangedItem = item;
            this.ReplacedWith = replacement;
        }
    }
}
