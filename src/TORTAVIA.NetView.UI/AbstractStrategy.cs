/*
 * Base for layout strategies that decide which multi-window layout the owning ViewPlayManager
 * shows. The constructor reads the normal and wide layout registers and layout lists from
 * LayoutServices. The ScreenMode value picks which pair the LayoutRegister and Layouts properties
 * expose. The navigation properties find where the owner's current layout sits in that register
 * list and step forward or back from it. The focused-play, lock-layout and extend-layout flags
 * change only through the explicit IStrategy update methods, each raising StateChanged when the
 * value really changes, and subclasses supply GetFreeViewPlay and GotoLayout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Collections;

namespace TORTAVIA.NetView.UI
{
    public abstract class AbstractStrategy : IStrategy
    {
        /// <summary>
        /// 拥有当前策略的对象
        /// </summary>
        protected ViewPlayManager m_Owner = null;

        /// <summary>
        /// 当前是否采用焦点通道模式
        /// </summary>
        protected bool m_IsFocusedPlay = false;

        /// <summary>
        /// 是否自动布局
        /// </summary>
        protected bool m_LockLayout = TORTAVIA.NetView.Module.AttributeService.LayoutLocked;  // 锁定布局

        /// <summary>
        /// 是否允许用户扩展布局
        /// </summary>
        protected bool m_AllowUserExtendLaout = true;

        /// <summary>
        /// 当前正在显示的通道在当前布局里的位置
        /// </summary>
        protected int LockLayoutViewPlayIndex = 0;

        /// <summary>
        /// 当前是否为宽屏播放
        /// </summary>
        protected ScreenMode m_ScreenMode = ScreenMode.Normal;

        /// <summary>
        /// 获取或设置当前的屏幕模式
        /// </summary>
        public ScreenMode ScreenMode
        {
            get
            {
                return m_ScreenMode;
            }
            set
            {
                // Setting the mode it already has does nothing, so no events fire and the layout
                // is not reset.
                if (m_ScreenMode != value)
                {
                    // Stored before the events and the layout switch, so handlers and the
                    // LayoutRegister lookup below already see the new mode.
                    m_ScreenMode = value;
                    OnScreenModeChanged(this, new ScreenModeChangedEventArgs(m_ScreenMode));
                    OnStateChanged(this, new ScreenModeChangedEventArgs(m_ScreenMode));
                    // A mode change always jumps the owner to the first layout registered for the
                    // new mode; for example, going wide shows the first wide layout whatever
                    // layout was shown before.
                    m_Owner.CurrentLayout = LayoutRegister[0].GetLayout();
                }
            }
        }

        /// <summary>
        /// 全屏布局
        /// </summary>
        protected ILayoutRegister m_FullScreenLayoutRegister = null;

        /// <summary>
        /// 获取全屏布局注册
        /// </summary>
        public ILayoutRegister FullScreenLayoutRegister
        {
            get
            {
                // Reads LayoutServices on every call rather than the m_FullScreenLayoutRegister
                // field filled in the constructor.
                return LayoutServices.FullScreenLayoutRegister;
            }
        }
        /// <summary>
        /// 标准布局
        /// </summary>
        protected List<ILayoutRegister> m_NormalLayoutRegisters = new List<ILayoutRegister>();

        /// <summary>
        /// 标准布局
        /// </summary>
        protected IList<LayoutEngine> m_NormalLayouts = new List<LayoutEngine>();


        /// <summary>
        /// 宽屏布局
        /// </summary>
        protected List<ILayoutRegister> m_WideLayoutRegisters = new List<ILayoutRegister>();

        /// <summary>
        /// 宽屏布局
        /// </summary>
        protected IList<LayoutEngine> m_WideLayouts = new List<LayoutEngine>();

        /// <summary>
        /// Captures the owner and reads the layout lists from LayoutServices once, at construction.
        /// </summary>
        public AbstractStrategy(ViewPlayManager owner)
        {
            m_Owner = owner;
            m_NormalLayoutRegisters = LayoutServices.NormalLayoutRegister;
            m_NormalLayouts = LayoutServices.NormalLayouts;
            m_WideLayoutRegisters = LayoutServices.WideLayoutRegister;
            m_WideLayouts = LayoutServices.WideLayouts;
            m_FullScreenLayoutRegister = LayoutServices.FullScreenLayoutRegister;
        }

        /// <summary>
        /// 获取当前布局
        /// </summary>
        public IList<ILayoutRegister> LayoutRegister
        {
            get
            {
                return GetLayoutRegister();
            }
        }

        /// <summary>
        /// 获取当前布局的LayOut
        /// </summary>
        public IList<LayoutEngine> Layouts
        {
            get
            {
                // Any mode other than Width falls back to the normal layouts.
                switch (m_ScreenMode)
                {
                    case ScreenMode.Normal:
                        return m_NormalLayouts;

                    case ScreenMode.Width:
                        return m_WideLayouts;

                    default:
                        return m_NormalLayouts;
                }
            }
        }

        /// <summary>
        /// 获取空闲的通道
        /// </summary>
        /// <returns></returns>
        public abstract IPlay GetFreeViewPlay();

        /// <summary>
        /// 跳转到包含指定ViewPlay的布局
        /// </summary>
        /// <param name="ViewPlay">指定的ViewPlay</param>
        public abstract void GotoLayout(Control ViewPlay);

        /// <summary>
        /// 获取或设置拥有当前策略的对象
        /// </summary>
        public ViewPlayManager Owner
        {
            get
            {
                return m_Owner;
            }
            set
            {
                m_Owner = value;
            }
        }

        /// <summary>
        /// 获取或设置当前是否采用焦点通道模式
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(false)]
        public bool IsFocusedPlay
        {
            get
            {
                return m_IsFocusedPlay;
            }
        }

        /// <summary>
        /// 获取或设置当前是否自动布局
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Browsable(false)]
        public bool LockLayout
        {
            get
            {
                return m_LockLayout;
            }
        }

        /// <summary>
        /// 获取或设置当前是否允许用户扩展布局
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Browsable(false)]
        public bool IsAllowUserExtendLayout
        {
            get
            {
                return m_AllowUserExtendLaout;
            }
        }

        /// <summary>
        /// 获取当前布局
        /// </summary>
        /// <returns></returns>
        private IList<ILayoutRegister> GetLayoutRegister()
        {
            // Unlike Layouts, a mode other than Normal or Width falls back to the wide registers
            // here.
            switch (m_ScreenMode)
            {
                case ScreenMode.Normal:
                    // Callers get a read-only wrapper, so they can index and search the registers
                    // but cannot add or remove any.
                    return m_NormalLayoutRegisters.AsReadOnly();

                case ScreenMode.Width:
                    return m_WideLayoutRegisters.AsReadOnly();

                default:
                    return m_WideLayoutRegisters.AsReadOnly();
            }
        }

        /// <summary>
        /// 当前正在使用的布局，但不允许其他对象对这个属性进行赋值操作。
        /// </summary>
        protected AbstractLayoutEngine CurrentLayout
        {
            get
            {
                // Null when the owner has no layout or its layout does not derive from
                // AbstractLayoutEngine; the navigation properties then start from index 0.
                return m_Owner.CurrentLayout as AbstractLayoutEngine;
            }
        }

        /// <summary>
        /// 获取当前使用的布局在布局注册表中的位置
        /// </summary>
        /// <returns></returns>
        private int GetCurrentLayouIndex()
        {
            // Finds the owner's current layout in the register list of the current screen mode;
            // all four navigation properties start from this index.
            int index = -1;
            if (CurrentLayout != null)
            {
                // A layout with no register back-reference is matched by ID against the layout
                // each register produces.
                if (CurrentLayout.Register == null)
                {
                    foreach (ILayoutRegister register in LayoutRegister)
                    {
                        if (CurrentLayout.ID == register.GetLayout().ID)
                        {
                            index = LayoutRegister.IndexOf(register);
                            break;
                        }
                    }
                }
                else
                {
                    // IndexOf gives -1 when the register is not in the current mode's list.
                    index = LayoutRegister.IndexOf(CurrentLayout.Register);
                }
            }
            // A missing or unmatched layout counts as the first one, so the result is never
            // negative.
            index = index == -1 ? 0 : index;

            return index;
        }

        /// <summary>
        /// 获取循环向后的布局
        /// </summary>
        public virtual AbstractLayoutEngine CycleNextLayout
        {
            get
            {
                int index = GetCurrentLayouIndex();
                // Wraps to the start: with three registers and the current layout at index 2, the
                // index becomes 3, which is not below Count, so layout 0 is returned.
                if (index < 0 || (++index) >= LayoutRegister.Count)
                {
                    index = 0;
                }

                return LayoutRegister[index].GetLayout();
            }
        }

        /// <summary>
        /// 获取下一个布局
        /// </summary>
        public virtual AbstractLayoutEngine NextLayout
        {
            get
            {
                int index = GetCurrentLayouIndex();
                if (index < 0)
                {
                    index = 0;
                }
                // Stops at the end instead of wrapping: with three registers and current index 2
                // the index becomes 3 and is clamped back to 2, so the last layout is returned
                // again.
                if ((++index) >= LayoutRegister.Count)
                {
                    index = LayoutRegister.Count - 1;
                }

                return LayoutRegister[index].GetLayout();
            }
        }

        /// <summary>
        /// 获取前一个布局
        /// </summary>
        public virtual AbstractLayoutEngine PreviewLayout
        {
            get
            {
                int index = GetCurrentLayouIndex();
                if (index >= LayoutRegister.Count)
                {
                    index = LayoutRegister.Count - 1;
                }
                // Stops at the start: current index 0 becomes -1 and is raised back to 0, while
                // current index 2 gives layout 1.
                if ((--index) < 0)
                {
                    index = 0;
                }

                return LayoutRegister[index].GetLayout();
            }
        }

        /// <summary>
        /// 获取循环前一个布局
        /// </summary>
        public virtual AbstractLayoutEngine CyclePreviewLayout
        {
            get
            {
                int index = GetCurrentLayouIndex();
                // Wraps to the end: with three registers and current index 0 the index becomes -1,
                // so layout 2 is returned.
                if ((--index) < 0 || (index) > LayoutRegister.Count)
                {
                    index = LayoutRegister.Count - 1;
                }

                return LayoutRegister[index].GetLayout();
            }
        }

        /// <summary>
        /// 恢复当前正在显示通道的顺序。
        /// </summary>
        public void RestoreOrder()
        {
            // Only raises RestoreDefaultOrder; the reordering itself is done by its subscribers.
            OnRestoreDefaultOrder(this, EventArgs.Empty);
        }

        #region 布局状态变更事件

        /// <summary>
        /// 当状态发生变更时发生的事件
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// 获取或设置当前焦点状态
        /// </summary>
        /// <param name="IsFocusedPlay">当前焦点状态，若为true，表示将采用焦点通道模式</param>
        void IStrategy.UpdateIsFocusedPlay(bool IsFocusedPlay)
        {
            // Explicit interface implementation, so this flag, like the two below, can be changed
            // only through an IStrategy reference; the public properties above are read-only.
            if (m_IsFocusedPlay != IsFocusedPlay)
            {
                m_IsFocusedPlay = IsFocusedPlay;
                OnStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 获取或设置自动布局状态
        /// </summary>
        /// <param name="IsLockLayout">当前布局锁定状态，若为true，表示将锁定布局</param>
        void IStrategy.UpdateIsAutoLayout(bool IsLockLayout)
        {
            if (m_LockLayout != IsLockLayout)
            {
                m_LockLayout = IsLockLayout;
                // Writes the value back to AttributeService, the same source m_LockLayout is
                // initialized from, so a strategy created later starts with this choice.
                TORTAVIA.NetView.Module.AttributeService.LayoutLocked = m_LockLayout; // 保存状态
                if (m_LockLayout)
                {
                    // Locking restarts the round-robin over the current layout's windows at its
                    // first window.
                    LockLayoutViewPlayIndex = 0;
                }
                OnStateChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region 是否允许用户扩展布局

        /// <summary>
        /// 获取或设置是否允许用户扩展布局状态
        /// </summary>
        /// <param name="IsAllowUserExtendLayout">当前是否允许用户扩展布局状态，若为true，表示允许用户扩展布局</param>
        void IStrategy.UpdateIsAllowUserExtendLayout(bool IsAllowUserExtendLayout)
        {
            if (m_AllowUserExtendLaout != IsAllowUserExtendLayout)
            {
                m_AllowUserExtendLaout = IsAllowUserExtendLayout;
                OnStateChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region 恢复布局的顺序

        /// <summary>
        /// 当需要恢复布局发生的事件
        /// </summary>
        public event EventHandler RestoreDefaultOrder;

        protected virtual void OnRestoreDefaultOrder(object sender, EventArgs e)
        {
            // The null check makes raising the event harmless when nobody has subscribed; the two
            // raise methods below follow the same pattern.
            if (RestoreDefaultOrder != null)
            {
                RestoreDefaultOrder(sender, e);
            }
        }
        #endregion

        #region 事件处理

        /// <summary>
        /// 当状态发生变化时引发的事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnStateChanged(object sender, EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(sender, e);
            }
        }

        /// <summary>
        /// 当布局发生变化时发生的事件
        /// </summary>
        public event EventHandler<ScreenModeChangedEventArgs> ScreenModeChanged;

        protected virtual void OnScreenModeChanged(object sender, ScreenModeChangedEventArgs e)
        {
            if (ScreenModeChanged != null)
            {
                ScreenModeChanged(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// 获取第一个包含指定ViewPlay的布局
        /// </summary>
        /// <param name="ViewPlay">指定的ViewPlay</param>
        /// <returns>第一个包含指定ViewPlay的布局,若为null，则表示没有找到布局</returns>
        public virtual AbstractLayoutEngine GetFirstLayoutByViewPlay(Control ViewPlay)
        {
            // Returns null without searching the registers when the owner has no current layout.
            if (CurrentLayout != null)
            {
                // The current layout is checked first, so a window already on screen never causes
                // a layout switch.
                if (CurrentLayout.Controls.IndexOf(ViewPlay) >= 0)
                {
                    return CurrentLayout;
                }

                // Searches only the registers of the current screen mode, in registration order,
                // and returns the first match.
                IList<ILayoutRegister> registers = GetLayoutRegister();
                foreach (ILayoutRegister register in registers)
                {
                    AbstractLayoutEngine layout = register.GetLayout();
                    // Each candidate gets the owner assigned before its controls are inspected.
                    layout.Owner = m_Owner;
                    if (layout.Controls.IndexOf(ViewPlay) >= 0)
                    {
                        return layout;
                    }
                }
            }

            return null;
        }
    }
}
