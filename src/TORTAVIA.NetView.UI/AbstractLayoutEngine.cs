/*
 * Base layout engine for the video panes. When WinForms lays out a container, that container
 * becomes Owner; up to Count of its children are copied into RealList, with a second copy in
 * MirrorList, and the engine subscribes to the container's DragDrop. A drop that carries two
 * window handles swaps the matching controls inside RealList. SelectedControl tracks the focused
 * child, and derived layouts use it to reselect a pane after arranging and to move the selection
 * with Next, Up, Down, Left and Right. Dispose only unhooks the drop handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.Layout;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// Derived classes set m_VideoCount, which caps how many children RealList takes, and usually
    /// LayoutID and LayoutName. They implement the arrangement in Layout and the five navigation
    /// methods.
    /// </summary>
    public abstract class AbstractLayoutEngine : LayoutEngine, ILayout
    {
        /// <summary>
        /// 布局引擎标识
        /// </summary>
        protected string LayoutID = "";
        /// <summary>
        /// 控件集合
        /// </summary>
        protected List<Control> RealList = new List<Control>();
        /// <summary>
        /// 备份拖拽集合数据,防止进行拖拽操作之前集合已经发生变化
        /// </summary>
        protected List<Control> MirrorList = new List<Control>();
        /// <summary>
        /// 布局名称
        /// </summary>
        protected string LayoutName = "";
        #region 抽象方法
        /// <summary>
        /// 下一个
        /// </summary>
        public abstract void Next();
        /// <summary>
        /// 上一个
        /// </summary>
        public abstract void Up();
        /// <summary>
        /// 下一个
        /// </summary>
        public abstract void Down();
        /// <summary>
        /// 左一个
        /// </summary>
        public abstract void Left();
        /// <summary>
        /// 右一个
        /// </summary>
        public abstract void Right();
        #endregion
        /// <summary>
        /// 被选中的控件
        /// </summary>
        protected Control m_SelectedControl;
        /// <summary>
        /// 被选中控件的一个引用方法
        /// </summary>
        public Control SelectedControl
        {
            get
            {
                // Uses the container's ActiveControl when the owner is a container control;
                // otherwise it scans the children for one that holds focus. If neither finds a
                // control, the value from the last call or from OnFillData is kept, so the result
                // can be a control that no longer has focus.
                if (ICC != null && ICC.ActiveControl != null)
                {
                    m_SelectedControl = ICC.ActiveControl;
                }
                else if (m_Owner != null && m_Owner.Controls.Count > 0)
                {
                    foreach (Control ctl in m_Owner.Controls)
                    {
                        if (ctl.ContainsFocus)
                        {
                            m_SelectedControl = ctl;
                            break;
                        }
                    }
                }
                return m_SelectedControl;
            }
        }
        /// <summary>
        /// 布局依附的容器
        /// </summary>
        protected Control m_Owner;
        /// <summary>
        /// 布局依附的容器
        /// </summary>
        public Control Owner
        {
            get { return m_Owner; }
            internal set
            {
                if (m_Owner != value)
                {
                    if (m_Owner != null)
                    {
                        // Unhooks the old container so drops on it no longer reach this engine.
                        m_Owner.DragDrop -= new DragEventHandler(m_Owner_DragDrop);
                    }
                    m_Owner = value;
                    //获得数据
                    OnFillData();
                    //备份数据
                    MirrorList.Clear();
                    // MirrorList is copied element by element, so it keeps the order RealList had
                    // when the owner was set, even after drags reorder RealList.
                    foreach (Control c in RealList)
                    {
                        MirrorList.Add(c);
                    }
                    // ICC is null when the owner is not an IContainerControl. In that case
                    // SelectedControl scans the children for focus, and OnFillData falls back to
                    // the first child.
                    ICC = m_Owner as IContainerControl;
                    // Removing before adding keeps the handler from being attached twice if it was
                    // already on this container.
                    m_Owner.DragDrop -= new DragEventHandler(m_Owner_DragDrop);
                    m_Owner.DragDrop += new DragEventHandler(m_Owner_DragDrop);
                }
            }
        }
        /// <summary>
        /// 布局控制的控件,随时保持和容器一致
        /// </summary>
        public IList<Control> Controls
        {
            get
            {
                // Read-only view over the live list: callers see reorders made by drags but cannot
                // change the list.
                return RealList.AsReadOnly();
            }
        }
        /// <summary>
        /// 当前布局最大支持的影片的数量
        /// </summary>
        protected int m_VideoCount;
        /// <summary>
        /// 当前布局,最大支持的影片的数量
        /// </summary>
        public int Count { get { return m_VideoCount; } }
        /// <summary>
        /// 激活某个控件
        /// </summary>
        /// <param name="ActivatedControl"></param>
        protected virtual void ActivateControl(Control ActivatedControl)
        {
            // Falls back to showing and selecting the first child when the remembered control is
            // null or hidden, for example when a layout with fewer panes has just hidden it.
            if (ActivatedControl != null && ActivatedControl.Visible)
            {
                ActivatedControl.Select();
            }
            else if (m_Owner.Controls.Count > 0)
            {
                m_Owner.Controls[0].Show();
                m_Owner.Controls[0].Select();
            }
        }
        /// <summary>
        /// 加载数据,从控件容器加载数据到本地
        /// </summary>
        protected virtual void OnFillData()
        {
            RealList.Clear();
            if (Owner == null) return;
            // Takes children in container order and stops at Count. Example: with 10 children and
            // a 3x3 layout, RealList holds the first 9.
            for (int i = 0; i < Owner.Controls.Count && i < Count; i++)
            {
                RealList.Add(Owner.Controls[i]);
            }
            // With ICC present, the selection comes from its ActiveControl even when that is null.
            // The first child is chosen only when there is no ICC.
            if (ICC != null)
            {
                m_SelectedControl = ICC.ActiveControl;
                return;
            }
            if (m_Owner.Controls.Count > 0) { m_SelectedControl = m_Owner.Controls[0]; }
        }
        /// <summary>
        /// 防止关闭的时候,让视频控件在不停的拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void m_Owner_DragDrop(object sender, DragEventArgs e)
        {
            Control source = sender as Control;
            Control srcControl = null;
            Control desControl = null;
            // Drop data is text of the form "source;target", each part a window handle written as
            // a decimal number. Text that does not split into exactly two parts is ignored.
            string datas = e.Data.GetData(DataFormats.Text).ToString();
            string[] dragControlId = datas.Split(';');
            if (dragControlId.Length != 2) { return; }
            // Scans the container's children for both handles and swaps as soon as both are found.
            // If either handle is missing, nothing is swapped.
            foreach (Control c in source.Controls)
            {
                if (c.Handle.ToInt64() == Convert.ToInt64(dragControlId[0])) { srcControl = c; }
                else if (c.Handle.ToInt64() == Convert.ToInt64(dragControlId[1])) { desControl = c; }
                if (srcControl != null && desControl != null)
                {
                    DragedControl(srcControl, desControl);
                    break;
                }
            }
        }
        /// <summary>
        /// 拖拽视频窗口,此时不管当前是什么布局.都进行,方便当前进行布局的时候,可以从当前的布局下获得自己自定义of的框架
        /// </summary>
        /// <param name="SourceControl">源控件</param>
        /// <param name="DesControl">目标控件</param>
        protected virtual void DragedControl(Control SourceControl, Control DesControl)
        {
            try
            {
                Control srcControl = SourceControl;
                Control desControl = DesControl;
                int srcIndex = RealList.IndexOf(srcControl);//说明,这个垃圾代码不能删除,用于布局的切换
                int desIndex = RealList.IndexOf(desControl);//说明,这个垃圾代码不能删除,用于布局的切换
                // Both controls must already be in RealList; otherwise the drop is only logged.
                if (desIndex >= 0 && desIndex < RealList.Count && srcIndex >= 0 && srcIndex < RealList.Count)
                {
                    // Example: RealList [A,B,C,D], dragging B (index 1) onto D (index 3). Removing
                    // B gives [A,C,D]; inserting at 3 gives [A,C,D,B]; removing D gives [A,C,B];
                    // inserting at 1 gives [A,D,C,B]. Only RealList is reordered, not the
                    // container's Controls.
                    RealList.Remove(srcControl);
                    RealList.Insert(desIndex, srcControl);
                    RealList.Remove(desControl);
                    RealList.Insert(srcIndex, desControl);
                }
                else
                {
                    LoggingService.Error("Drag Control is Error by(" + srcIndex + "——>" + desIndex + ")");
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                // Any failure is logged, then rethrown as a plain Exception whose message is the
                // original exception's text.
                throw new Exception(ex.ToString());
            }
        }
        #region IManagerLayoutEngine 成员
        /// <summary>
        /// 初始化布局
        /// </summary>
        /// <param name="child"></param>
        /// <param name="specified"></param>
        public override void InitLayout(object child, BoundsSpecified specified)
        {
            base.InitLayout(child, specified);
            // Refills RealList each time the base class initialises layout for a child.
            OnFillData();
        }
        /// <summary>
        /// 布局
        /// </summary>
        /// <param name="container"></param>
        /// <param name="layoutEventArgs"></param>
        /// <returns></returns>
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            // The first layout pass for a new container sets Owner, which refills RealList and
            // MirrorList and moves the DragDrop subscription to that container.
            if (Owner != container) { Owner = container as Control; }
            return base.Layout(container, layoutEventArgs);
        }
        #endregion
        #region ILayout 成员
        /// <summary>
        /// 布局的注册器,用于一些缓存,使加载速度更快
        /// </summary>
        protected ILayoutRegister m_Register;
        /// <summary>
        /// 布局的注册器,用于一些缓存,使加载速度更快
        /// </summary>
        public virtual ILayoutRegister Register
        {
            get
            { return m_Register; }
            internal set
            {
                if (m_Register != value)
                {
                    m_Register = value;
                }
            }
        }
        /// <summary>
        /// 布局ID
        /// </summary>
        public string ID { get { return LayoutID; } }
        /// <summary>
        ///  布局名称
        /// </summary>
        public string Name
        {
            get { return LayoutName; }
            set
            {
                if (LayoutName != value)
                {
                    LayoutName = value;
                }
            }
        }
        /// <summary>
        /// 管理布局的控件集合
        /// </summary>
        protected IContainerControl ICC;
        #endregion
        #region IDisposable 成员
        /// <summary>
        /// 概要:释放资源
        /// </summary>
        public void Dispose()
        {
            if (m_Owner != null)
            {
                // Uses the same handler method as the Owner setter, so this removes the
                // subscription added there.
                m_Owner.DragDrop -= new DragEventHandler(m_Owner_DragDrop);
            }
        }
        #endregion
    }
}
