/*
 * Models a favorites group: a named node with a parent and a collection of child groups and device
 * links. CreateMemento and SetMemento save and restore the whole subtree as nested Properties
 * keyed by item ID. Child creation and removal go through a FavoriteItemCollection, and renaming
 * goes through the Name setter, so FavoriteService hears about each change.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module;

namespace FavoriteManager
{
    /// <summary>
    /// 收藏夹内的收藏组对象，可以包含设备快捷方式
    /// </summary>
    public class FavoriteGroup : FavoriteBaseItem
    {
        private FavoriteGroup m_Parent;
        private string m_ID;
        private string m_Name;

        public override FavoriteGroup Parent
        {
            get { return m_Parent; }
            internal set { m_Parent = value; }
        }

        /// <summary>
        /// A GUID is generated on the first read of an empty ID and kept afterwards; SetMemento
        /// overwrites it with the saved key so restored groups keep their IDs.
        /// </summary>
        public override string ID
        {
            get
            {
                if (string.IsNullOrEmpty(m_ID))
                {
                    m_ID = Guid.NewGuid().ToString();
                }
                return m_ID;
            }
            internal set
            {
                m_ID = value;
            }
        }

        public override string Name
        {
            get { return m_Name; }
            internal set
            {
                // Setting the same name again raises no update event.
                if (m_Name != value)
                {
                    m_Name = value;
                    FavoriteService.RaiseItemUpdatedEvent(
                        new FavoriteItemEventArgs(this));
                }
            }
        }

        /// <summary>
        /// 获取当前节点的状态
        /// </summary>
        public override Properties CreateMemento()
        {
            // The memento has "Groups" and "Items" sections keyed by child ID plus a "Name" entry;
            // children of any other type are not saved.
            Properties properties = new Properties();
            //group
            Properties groupProperties = new Properties();
            //favorite
            Properties itemProperties = new Properties();
            foreach (IIDName item in Items)
            {
                if (item is FavoriteGroup)
                {
                    groupProperties.Set(item.ID, (item as FavoriteGroup).CreateMemento());
                    continue;
                }
                if (item is FavoriteLinkItem)
                {
                    itemProperties.Set(item.ID, (item as FavoriteLinkItem).CreateMemento());
                }
            }
            properties.Set("Groups", groupProperties);
            properties.Set("Items", itemProperties);
            properties.Set("Name", Name);
            return properties;
        }

        /// <summary>
        /// 设置当前节点的状态
        /// </summary>
        public override void SetMemento(Properties memento)
        {
            // A memento without a "Name" entry gets a fixed default name.
            Name = memento.Get("Name", "新收藏夹");
            Properties groups = memento.Get("Groups") as Properties;
            string[] elements = groups.Elements;
            foreach (string elem in elements)
            {
                // Each child group receives its ID and Parent and joins Items before its own
                // subtree is restored from the nested Properties.
                FavoriteGroup item = new FavoriteGroup();
                item.ID = elem;
                item.Parent = this;
                Items.Add(item);
                item.SetMemento(groups.Get(elem) as Properties);
            }
            Properties links = memento.Get("Items") as Properties;
            elements = links.Elements;
            // All groups are restored before any links, so after loading, subgroups come before
            // links whatever order the items had when saved.
            foreach (string elem in elements)
            {
                // Link items get their parent through the constructor and are added only after
                // their device is resolved.
                FavoriteLinkItem item = new FavoriteLinkItem(this);
                item.ID = elem;
                item.SetMemento(links.Get(elem) as Properties);
                if (item.Device != null)
                {
                    Items.Add(item);
                }
            }
        }

        private IDNameCollection<FavoriteBaseItem> m_Items;

        public IDNameCollection<FavoriteBaseItem> Items
        {
            get
            {
                if (m_Items == null)
                {
                    // Created lazily so every group owns a FavoriteItemCollection that knows this
                    // group.
                    m_Items = new FavoriteItemCollection(this);
                }
                return m_Items;
            }
        }

        public override void Dispose()
        {
            foreach (IIDName item in Items)
            {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            Items.Clear();
        }

        /// <summary>
        /// 添加一个收藏组到集合当中
        /// </summary>
        /// <param name="name">收藏组的名称</param>
        /// <returns>新添加的收藏组</returns>
        public FavoriteGroup AddFavoriteGroup(string name)
        {
            FavoriteGroup group = new FavoriteGroup();
            // The name is set before the group joins Items, so its update event is raised while
            // the group is not yet in any collection.
            group.Name = name;
            group.m_Parent = this;
            this.Items.Add(group);
            return group;
        }

        /// <summary>
        /// 添加一个收藏节点到集合当中
        /// </summary>
        /// <param name="device">设备</param>
        /// <returns>新添加的收藏节点</returns>
        public FavoriteLinkItem AddLinkItem(TORTAVIA.NetView.Module.Entity.Device device)
        {
            FavoriteLinkItem linkItem = new FavoriteLinkItem(this,device);
            this.Items.Add(linkItem);
            return linkItem;
        }

        /// <summary>
        /// 删除收藏组所有包含的项
        /// </summary>
        public override void Remove()
        {
            // A group without a parent is handed to the base method before any child is touched.
            if (Parent == null)
            {
                base.Remove();
                return;
            }
            //删除收藏组的所有子项
            while(this.Items.Count>0)
            {
                // The loop always takes the first child and ends only when each child's Remove
                // takes it out of this collection; a child group clears its own children the same
                // way first.
                this.Items[0].Remove();
            }
            base.Remove();
        }
    }
}
