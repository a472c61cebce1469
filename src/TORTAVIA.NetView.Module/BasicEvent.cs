/*
 * Event argument types that carry the object an event concerns from the code raising it to its
 * handlers. Most are read-only values fixed at construction. The Deleting, Creating and Logouting
 * variants also expose writable flags, so a handler can set Cancel and the raising code can read
 * it back after the event returns to decide whether to go on. The progress, connection state and
 * business error arguments each carry a single value.
 */
using System;
using System.ComponentModel;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// Generic holder for one entity. The constraint limits T to IIDName types, and the entity is
    /// fixed at construction with no setter.
    /// </summary>
    public class EntityEventArgs<T> : EventArgs where T :IIDName 
    {
        T m_Item;
        public T Entity
        {
            get { return m_Item; }
        }
        public EntityEventArgs(T entity)
        {
            this.m_Item = entity;
        }

    }
    /// <summary>
    /// 单条目事件参数
    /// </summary>
    public class ItemEventArgs:EventArgs
    {
        /// <summary>
        /// Set once by the constructor. The subclasses pass their item through base(bi), so Item is
        /// the same object for all of them.
        /// </summary>
        private Entity.BaseItem m_Item;
        /// <summary>
        /// 受影响的条目
        /// </summary>
        public TORTAVIA.NetView.Module.Entity.BaseItem Item
        {
            get { return m_Item; }
        }
        /// <summary>
        /// 构造单条目事件参数
        /// </summary>
        /// <param name="bi"></param>
        public ItemEventArgs(TORTAVIA.NetView.Module.Entity.BaseItem bi)
        {
            this.m_Item = bi;
        }
    }
    /// <summary>
    /// 删除条目事件的参数
    /// </summary>
    /// <remarks>
    /// 继承于单条目事件
    /// </remarks>
    public class ItemDeletingEventArgs:ItemEventArgs
    {
        /// <summary>
        /// Defaults to false, so a deletion goes ahead unless some handler sets Cancel to true.
        /// </summary>
        bool m_Cancel;
        /// <summary>
        /// 取消删除
        /// </summary>
        public bool Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }
        /// <summary>
        /// 创建删除事件的参数
        /// </summary>
        /// <param name="bi">删除的条目</param>
        public ItemDeletingEventArgs(TORTAVIA.NetView.Module.Entity.BaseItem bi)
            : base(bi)
        { }
    }
    /// <summary>
    /// 新建条目事件参数
    /// </summary>
    public class ItemCreatingEventArgs:ItemEventArgs
    {
        /// <summary>
        /// The parent office is given at construction and is read-only. It is held separately from
        /// the item being created.
        /// </summary>
        TORTAVIA.NetView.Module.Entity.Office m_ParentOffice;
        bool m_Cancel;
        /// <summary>
        /// Defaults to false. Handlers may set it, and the raising code reads it back after the
        /// event.
        /// </summary>
        bool m_InternalSave;
        /// <summary>
        /// 父机构
        /// </summary>
        public TORTAVIA.NetView.Module.Entity.Office ParentOffice
        {
            get { return m_ParentOffice; }
        }
        /// <summary>
        /// 取消
        /// </summary>
        public bool Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }
        /// <summary>
        /// 内部处理
        /// </summary>
        public bool InternalSave
        {
            get { return m_InternalSave; }
            set { m_InternalSave = value; }
        }
        /// <summary>
        /// 创建新建事件参数
        /// </summary>
        /// <param name="o"></param>
        /// <param name="bi"></param>
        public ItemCreatingEventArgs(TORTAVIA.NetView.Module.Entity.Office o, TORTAVIA.NetView.Module.Entity.BaseItem bi)
            : base(bi) 
        {
            this.m_ParentOffice = o;
        }
    }
    /// <summary>
    /// 载入进度事件参数
    /// </summary>
    public class LoadEventArgs
        :EventArgs 
    {
        /// <summary>
        /// Fixed at construction. The type does not clamp the value to any range.
        /// </summary>
        int m_Percent; 
        public int Percent
        {
            get { return m_Percent; }
        }
        /// <summary>
        /// 描述文本
        /// </summary>
        public string Description
        {
            get { return m_Description; }
            // Only code in this assembly can set the description, so outside handlers can only
            // read it. It starts as an empty string rather than null.
            internal set { m_Description = value; }
        }
        string m_Description = string.Empty;
        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="percent"></param>
        public LoadEventArgs(int percent)
        {
            this.m_Percent = percent;
        }
    }
    public class ConnStateEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed at construction. The property has no setter, so handlers can't change it.
        /// </summary>
        bool m_State=false;
        public bool State
        {
            get {
                return m_State;
            }
        }

        public ConnStateEventArgs(bool mState)
        {
            m_State = mState;
        }

    }
    public class BussinessErrorEventArgs : EventArgs
    {
        /// <summary>
        /// A public field with no constructor parameter, so it stays null until the raising code
        /// assigns it.
        /// </summary>
        public string ErrorMessage;

        public BussinessErrorEventArgs()
            : base()
        { }
    }
    /// <summary>
    /// 注销事件，增加注销是否要挂起
    /// </summary>
    public class LogoutingEventArgs : EventArgs
    {
        /// <summary>
        /// The initial value comes from the constructor argument, so the raising code can start
        /// with logout already cancelled. Handlers may overwrite it.
        /// </summary>
        private bool cancel;
        /// <summary>
        /// Backing value for BeenPopuped. It defaults to false and changes only through the
        /// property setter.
        /// </summary>
        private bool popuped;
        public bool Cancel
        {
            set { cancel = value; }
            get { return cancel; }
        }

        public bool BeenPopuped
        {
            get { return popuped; }
            set { popuped = value; }
        }
        public LogoutingEventArgs(bool c)
        {
            this.cancel = c;
        }
    }
}
