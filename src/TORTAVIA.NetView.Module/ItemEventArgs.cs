/*
 * Event data for item notifications: the base class carries one BaseItem fixed at construction,
 * and two subclasses add flags that handlers can set during deletion or creation. These are
 * reference types, so a flag set by a handler is visible to any code holding the same instance
 * after the event returns.
 */
using System;
using TORTAVIA.NetView.Module.Entity;


namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 模型类的事件参数,这里不是继承自 EntityEventArgs
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        private BaseItem m_Item;
        /// <summary>
        /// 模型
        /// </summary>
        public BaseItem Item
        {
            get
            {
                return m_Item;
            }
        }

        /// <summary>
        /// 模型类的事件参数,包含指定的 模型
        /// </summary>
        /// <param name="bi">模型</param>
        public ItemEventArgs(BaseItem bi)
        {
            m_Item = bi;
        }
    }
    /// <summary>
    /// 模型类的删除事件参数
    /// </summary>
    public class ItemDeletingEventArgs : ItemEventArgs
    {
        /// <summary>
        /// False unless a handler sets it; this class does not act on it, so it only has an effect
        /// if the code raising the event reads it afterwards.
        /// </summary>
        private bool m_Cancel;
        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel
        {
            get
            {
                return m_Cancel;
            }
            set
            {
                m_Cancel = value;
            }
        }

        /// <summary>
        /// 模型类的删除事件参数, 是否取消
        /// </summary>
        public ItemDeletingEventArgs(BaseItem bi)
            : base(bi)
        {
        }
    }

    /// <summary>
    /// 模型类的创建事件参数
    /// </summary>
    public class ItemCreatingEventArgs : ItemEventArgs
    {
        /// <summary>
        /// The parent office is fixed by the constructor and is null if the caller passes null;
        /// both flags start false and are set only by handlers.
        /// </summary>
        private Office m_ParentOffice;
        private bool m_Cancel;
        private bool m_InternalSave;

        public Office ParentOffice
        {
            get
            {
                return m_ParentOffice;
            }
        }
        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel
        {
            get
            {
                return m_Cancel;
            }
            set
            {
                m_Cancel = value;
            }
        }
        public bool InternalSave
        {
            get
            {
                return m_InternalSave;
            }
            set
            {
                m_InternalSave = value;
            }
        }

        /// <summary>
        /// 模型类的创建事件参数, 配置的父《局点对象》,是否取消
        /// </summary>
        public ItemCreatingEventArgs(Office o, BaseItem bi)
            : base(bi)
        {
            m_ParentOffice = o;
        }
    }
}
