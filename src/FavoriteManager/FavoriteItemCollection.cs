/*
 * Collection of a group's children that reports each insertion and removal through FavoriteService
 * events.
 */
using TORTAVIA.NetView.Module.Collection;

namespace FavoriteManager
{
    internal class FavoriteItemCollection : IDNameCollection<FavoriteBaseItem>
    {
        private FavoriteGroup m_Group;

        public FavoriteGroup Group
        {
            get { return m_Group; }
        }

        public FavoriteItemCollection(FavoriteGroup group)
        {
            m_Group = group;
        }

        /// <summary>
        /// 重写插入项的方法，内附发送更新事件
        /// </summary>
        /// <param name="index">插入的位置</param>
        /// <param name="item">插入的项</param>
        protected override void InsertItem(int index, FavoriteBaseItem item)
        {
            // The created event is raised after the base insert, so handlers already see the item
            // in the collection.
            base.InsertItem(index, item);
            FavoriteService.RaiseItemCreatedEvent(new FavoriteItemEventArgs(item));
        }

        /// <summary>
        /// 重写移除项的方法，内附发送更新事件
        /// </summary>
        /// <param name="index">移除的位置</param>
        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal because afterwards that index no longer
            // refers to it; the deleted event still carries it.
            FavoriteBaseItem item = this.Items[index];
            base.RemoveItem(index);
            FavoriteService.RaiseItemDeletedEvent(new FavoriteItemEventArgs(item));
        }
    }
}
