/*
 * Base for items that sit inside a public camera group: it keeps the parent group and the parent's
 * ID, and on deletion unlinks the item from its parent before disposing it.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module.WatchView
{
    /// <summary>
    /// 公共摄像机项基础类
    /// </summary>
    public abstract class PubCameraBaseItem : BaseItem
    {
        #region PubCameraBaseItem InnerProperties
        private string m_ParentID;
        /// <summary>
        /// 公共摄像机设备组的ID
        /// </summary>
        internal string ParentID
        {
            get { return m_ParentID; }
            set { m_ParentID = value; }
        }
        private PubCameraGroup m_Parent = null;
        /// <summary>
        /// 公共摄像机的父组
        /// </summary>
        public virtual PubCameraGroup Parent
        {
            get { return m_Parent; }
            internal set { m_Parent = value; }
        }
        #endregion

        #region Overrids
        /// <summary>
        /// 删除公共摄像机项
        /// </summary>
        protected internal override void InternalDelete()
        {
            base.InternalDelete();
            // Removal from Parent.Items comes after the base deletion and before Dispose; a group
            // that deletes its children in a loop depends on this removal to shrink its list.
            if (this.Parent != null)
            {
                this.Parent.Items.Remove(this);
            }
            this.Dispose();
        }
        #endregion
    }
}
