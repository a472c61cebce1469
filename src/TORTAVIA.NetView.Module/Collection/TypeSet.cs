/*
 * Keeps a duplicate-free list of Type objects on top of Collection<Type>, routing every insert,
 * replace, remove and clear through overrides that raise Added or Removed. A counter lets callers
 * nest BeginUpdate/EndUpdate pairs. While the counter is above zero, changes only set a flag, and
 * the outermost EndUpdate reports them once.
 */
using System;
using System.Collections.ObjectModel;

namespace TORTAVIA.NetView.Module.Collection
{
    /// <summary>
    /// 类型的集合，同一类型只保存一次。加入或移去类型时触发Added、Removed事件；
    /// 在BeginUpdate和EndUpdate之间的改变在EndUpdate时合为一次Added事件（Type为空）。
    /// Contains对类型本身或其任一基类在集合中都为真，所以注册的基类（如PlatformDevice）包括其子类。
    /// </summary>
    public class TypeSet : Collection<Type>
    {
        /// <summary>
        /// Nesting depth of BeginUpdate calls; OnChanged suppresses events while it is above zero,
        /// and m_Changed records that something happened meanwhile.
        /// </summary>
        private int m_UpdateCount;
        private bool m_Changed;

        public event EventHandler<TypeSetEventArgs> Added;

        public event EventHandler<TypeSetEventArgs> Removed;

        public void BeginUpdate()
        {
            m_UpdateCount++;
        }

        public void EndUpdate()
        {
            // An unmatched EndUpdate (count already 0) does nothing. Example: Begin, Begin, Add,
            // End leaves the count at 1 with no event; the second End drops it to 0 and fires one
            // Added with a null Type. Removals inside a batch are also reported through Added.
            if (m_UpdateCount > 0 && --m_UpdateCount == 0 && m_Changed)
            {
                m_Changed = false;
                OnChanged(Added, null);
            }
        }

        public new bool Contains(Type item)
        {
            // Contains(null) returns false because the loop body never runs.
            for (Type t = item; t != null; t = t.BaseType)
            {
                if (Items.Contains(t))
                {
                    return true;
                }
            }
            return false;
        }

        protected override void InsertItem(int index, Type item)
        {
            // A duplicate insert is dropped with no event, so Add can leave Count unchanged.
            if (Items.Contains(item))
            {
                return;
            }
            base.InsertItem(index, item);
            OnChanged(Added, item);
        }

        protected override void SetItem(int index, Type item)
        {
            // A replacement fires Removed for the old type, then Added for the new one, or only
            // sets the batch flag during an update.
            Type old = this[index];
            base.SetItem(index, item);
            OnChanged(Removed, old);
            OnChanged(Added, item);
        }

        protected override void RemoveItem(int index)
        {
            Type old = this[index];
            base.RemoveItem(index);
            OnChanged(Removed, old);
        }

        protected override void ClearItems()
        {
            // Clearing an empty set raises nothing; otherwise one Removed with a null Type stands
            // for all cleared items.
            bool hadItems = Count > 0;
            base.ClearItems();
            if (hadItems)
            {
                OnChanged(Removed, null);
            }
        }

        private void OnChanged(EventHandler<TypeSetEventArgs> handler, Type type)
        {
            if (m_UpdateCount > 0)
            {
                m_Changed = true;
                return;
            }
            if (handler != null)
            {
                handler(this, new TypeSetEventArgs(type));
            }
        }
    }

    /// <summary>
    /// TypeSet改变的事件参数
    /// </summary>
    public class TypeSetEventArgs : EventArgs
    {
        private Type m_Type;

        public TypeSetEventArgs(Type type)
        {
            m_Type = type;
        }

        /// <summary>
        /// 加入或移去的类型；多个改变合并时为空
        /// </summary>
        public Type Type
        {
            get { return m_Type; }
        }
    }
}
