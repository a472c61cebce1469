/*
 * Keeps the list of active alarms and mirrors each one into the AnnunciateList of its own device.
 * Add and Remove match alarms by a key of device reference, ChildType and AnnunciateTime, not by
 * object identity. A new alarm is appended to both lists and then announced through
 * ModuleManager.OnAnnunciatorRaised with state Raise. Removal looks up the stored instance and
 * raises a Release event before dropping it from both lists. The login overload of Add records
 * alarms without raising the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 告警灯集合
    /// </summary>
    public class AnnunciateCollection:ICollection<Annunciate>
    {
        /// <summary>
        /// 增加报警
        /// </summary>
        public void Add(Annunciate item)
        {
            // The key test means a second object with the same device, ChildType and time is
            // ignored and raises no event.
            if (!this.Contains(item))
            {
                m_AnnunciateList.Add(item);
                AnnunciateEventArgs args=new AnnunciateEventArgs(item,AnnunciateState.Raise);
                item.AnnunciateDevice.AnnunciateList.Add(item);
                ModuleManager.Instance.OnAnnunciatorRaised(args);
                
            }
        }

        /// <summary>
        /// Same steps as Add, except that when login is true the alarm is stored in both lists
        /// without a Raise event.
        /// </summary>
        public void Add(Annunciate item, bool login)
        {
            if (!this.Contains(item))
            {
                m_AnnunciateList.Add(item);
                AnnunciateEventArgs args = new AnnunciateEventArgs(item, AnnunciateState.Raise);
                item.AnnunciateDevice.AnnunciateList.Add(item);
                if(!login)
                    ModuleManager.Instance.OnAnnunciatorRaised(args);
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Only this list is emptied; the alarms stay in each device's AnnunciateList and no
            // Release event is raised.
            m_AnnunciateList.Clear();
        }

        /// <summary>
        /// Returns the instance held in the list, which may be a different object than item, or
        /// null when no stored alarm has the same device, ChildType and time.
        /// </summary>
        public Annunciate GetAnnunciateInList(Annunciate item)
        {
            foreach (Annunciate a in m_AnnunciateList)
            {
                if (a.AnnunciateDevice == item.AnnunciateDevice && a.ChildType == item.ChildType
                    && a.AnnunciateTime == item.AnnunciateTime )
                    return a;
            }
            return null;
        }

        /// <summary>
        /// 包含
        /// </summary>
        public bool Contains(Annunciate item)
        {
            foreach (Annunciate a in m_AnnunciateList)
            {
                if (a.AnnunciateDevice == item.AnnunciateDevice && a.ChildType == item.ChildType
                    && a.AnnunciateTime == item.AnnunciateTime)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 拷贝
        /// </summary>
        public void CopyTo(Annunciate[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get { return m_AnnunciateList.Count; }
        }

        /// <summary>
        /// Is Read Only
        /// </summary>
        public bool IsReadOnly
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// 删除报警
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(Annunciate item)
        {
            // Working on the stored instance means the event and both removals act on the object
            // actually held, even when item is a separate copy built with the same key.
            Annunciate annunciate = GetAnnunciateInList(item);
            if (annunciate != null)
            {
                AnnunciateEventArgs args = new AnnunciateEventArgs(annunciate, AnnunciateState.Release);
                // The Release event is raised while the alarm is still in both lists, so handlers
                // run before either removal.
                ModuleManager.Instance.OnAnnunciatorRaised(args);
                annunciate.AnnunciateDevice.AnnunciateList.Remove(annunciate);
                return m_AnnunciateList.Remove(annunciate);
            }
            return false;
        }

        /// <summary>
        /// 枚举器
        /// </summary>
        public IEnumerator<Annunciate> GetEnumerator()
        {
            return m_AnnunciateList.GetEnumerator();
        }

        /// <summary>
        /// 枚举器
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        //报警集合
        IList<Annunciate> m_AnnunciateList = new List<Annunciate>();
    }
}
