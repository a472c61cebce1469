/*
 * Keeps the state icons of device nodes in a TreeView current. The constructor picks the
 * icon-refresh callback and makes one pass over all nodes whose device implements
 * IConnectionState. It then subscribes to ModuleManager.Instance.AlarmRaised, so each alarm
 * refreshes the node whose Tag is the alarm's device. Disposing the tree removes that
 * subscription.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.Utility
{
    public class TreeConnectStateService
    {
        /// <summary>
        /// 刷新设备树节点状态图标
        /// </summary>
        /// <param name="tn"></param>
        public delegate void RefreshDeviceNodeIconPrototype(TreeNode tn);

        /// <summary>
        /// 注册树状态图标服务。
        /// </summary>
        /// <param name="tv">设备树</param>
        static public void Register(TreeView tv, RefreshDeviceNodeIconPrototype fun)
        {
            new TreeConnectStateService(tv, fun);
        }

        static public void Register(TreeView tv)
        {
            Register(tv, null);
        }


        private TreeView m_Owner;
        private RefreshDeviceNodeIconPrototype fun = null;

        private TreeConnectStateService(TreeView tv, RefreshDeviceNodeIconPrototype fun)
        {
            m_Owner = tv;
            if (fun != null)
            {
                this.fun = fun;
            }
            else
            {
                // A null callback, as passed by the one-argument Register, falls back to
                // ImageListHelper.UpdateTreeViewIcon.
                this.fun = new RefreshDeviceNodeIconPrototype(ImageListHelper.UpdateTreeViewIcon);
            }
            ShowStateIcon();

            ModuleManager.Instance.AlarmRaised +=new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
            tv.Disposed += new EventHandler(tv_Disposed);
        }

        void Instance_AlarmRaised(object sender, AlarmEventArgs e)
        {
            //更新设备树节点图标
            Alarm actArm = e.Alarm;
            // Unlike the initial pass, this refresh does not check for IConnectionState. Alarms
            // for devices that have no node in this tree are ignored.
            TreeNode tn = TreeViewHelper.GetNodeByTag(m_Owner, actArm.Device);
            if (tn != null)
            {
                RefreshIconForDevice(tn);
            }

        }

        //刷新
        private void RefreshIconForDevice(TreeNode tn) 
        {
            if (fun != null)
            {
                fun(tn);
            }
        }


        private void tv_Disposed(object sender, EventArgs e)
        {
            // The AlarmRaised subscription holds a reference to this instance, so removing it is
            // what lets the instance and the tree be released after disposal.
            ModuleManager.Instance.AlarmRaised -= new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
            m_Owner.Disposed -= new EventHandler(tv_Disposed);
        }


        private void ShowStateIcon()
        {
            foreach (TreeNode tn in TreeViewHelper.GetAllNodes(m_Owner))
            {
                if (tn.Tag is Device)
                {
                    Device device = tn.Tag as Device;
                    if (device is IConnectionState) //看看是不是该刷新节点
                    {
                        RefreshIconForDevice(tn);
                    }
                }
            }
        }
    }
}
