/*
 * Carries one IIDName item as an event's payload; the item is set once in the constructor and can
 * only be read afterwards.
 */
using System;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 携带一个具有编号和名称的对象(设备、局站、文件)的事件参数
    /// </summary>
    public class IDNameEventArgs : EventArgs
    {
        private IIDName m_Item;

        public IDNameEventArgs(IIDName item)
        {
            m_Item = item;
        }

        public IIDName Item
        {
            get { return m_Item; }
        }
    }
}
