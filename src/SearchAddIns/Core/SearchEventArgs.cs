/*
 * Event data for SearchManager's static events. DisplayStateEventArgs carries the view when a
 * whole search ends. ExceptionEventArgs carries the condition, its owner and the error text when
 * one condition fails, and LoadEventArgs carries the condition and owner when one succeeds. Item
 * is the condition's Owner cast to IIDName, so it is null whenever the owner is not an IIDName.
 * None of these classes can be changed after construction.
 */
using System;
using TORTAVIA.NetView.Module;
using SearchAddIns.Core;

namespace SearchAddIns.Core
{
    /// <summary>
    /// 一次查询全部结束（完成或取消）
    /// </summary>
    public class DisplayStateEventArgs : EventArgs
    {
        private ISearchView m_View;

        /// <summary>
        /// The view may be null, because SearchManager also runs and finishes searches started
        /// without one.
        /// </summary>
        public DisplayStateEventArgs(ISearchView view)
        {
            m_View = view;
        }

        /// <summary>
        /// 显示这次查询结果的视图
        /// </summary>
        public ISearchView IView
        {
            get { return m_View; }
        }
    }

    /// <summary>
    /// 一个条件的查询出错
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        private IIDName m_Item;
        private IConditions m_Condition;
        private string m_ExceptionString;

        public ExceptionEventArgs(IIDName item, IConditions condition, string exceptionString)
        {
            m_Item = item;
            m_Condition = condition;
            m_ExceptionString = exceptionString;
        }

        /// <summary>
        /// 条件所查询的对象
        /// </summary>
        public IIDName Item
        {
            get { return m_Item; }
        }

        public IConditions Condition
        {
            get { return m_Condition; }
        }

        public string ExceptionString
        {
            get { return m_ExceptionString; }
        }
    }
}

namespace SearchAddIns
{
    /// <summary>
    /// 一个条件的查询完成（与 TORTAVIA.NetView.Module.LoadEventArgs 同名，放在 SearchAddIns 下，
    /// 引用两个命名空间的文件取到的是这一个）
    /// </summary>
    public class LoadEventArgs : EventArgs
    {
        private IIDName m_Item;
        private IConditions m_Condition;

        public LoadEventArgs(IIDName item, IConditions condition)
        {
            m_Item = item;
            m_Condition = condition;
        }

        /// <summary>
        /// 条件所查询的对象
        /// </summary>
        public IIDName Item
        {
            get { return m_Item; }
        }

        public IConditions Condition
        {
            get { return m_Condition; }
        }
    }
}
