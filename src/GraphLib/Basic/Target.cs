/*
 * Extends Entity with selection, keyboard and drag events, a tracker reference, and front/back
 * ordering that is handed to Site.Abstract. The Selected setter only forwards requests to
 * Site.Abstract. The internal SetSelected is what flips the flag and raises Select or Unselect,
 * and only on a real change. Hover handling adds hints on top of Entity's behaviour, showing them
 * only while the target is hovered and not selected.
 */
using GraphLib.Interface;
using GraphLib.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace GraphLib.Basic
{
    /// <summary>
    /// 可在目标面板(TargetPanle)中显示的图元对象
    /// </summary>
    public abstract class Target : Entity, ITarget
    {

        /// <summary>
        /// 按下按键时激发
        /// </summary>
        public KeyEventHandler KeyDown;
        /// <summary>
        /// 按键时激发
        /// </summary>
        public KeyPressEventHandler KeyPress;
        /// <summary>
        /// 弹起时激发
        /// </summary>
        public KeyEventHandler KeyUp;
        /// <summary>
        /// 是否被选中
        /// </summary>
        private bool mSelected;
        /// <summary>
        /// 跟踪器
        /// </summary>
        private Tracker mTracker;
        /// <summary>
        /// 选中时发生
        /// </summary>
        public event EventHandler Select;
        /// <summary>
        /// 取消选中时发生
        /// </summary>
        public event EventHandler Unselect;
        /// <summary>
        /// 放下可用鼠标事件激发
        /// </summary>
        public event DragEventHandler DragDrop;
        /// <summary>
        /// 鼠标进入是激发
        /// </summary>
        public event DragEventHandler DragEnter;

        /// <summary>
        /// This internal flag, backed by dragEntered, is settable only within this assembly.
        /// </summary>
        internal bool DragEntered
        {
            get
            {
                return dragEntered;
            }
            set
            {
                dragEntered = value;
            }
        }

        bool dragEntered = false;

        /// <summary>
        /// 初始化
        /// </summary>
        public Target()
        {
            // Each constructor chains to the matching Entity constructor and then calls
            // InitTarget, which does nothing at present.
            InitTarget();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="site">图元所在现场</param>
        public Target(IGraphSite site) : base(site)
        {
            InitTarget();
        }

        /// <summary>
        /// 从序列化对象中构造Entity
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        public Target(SerializationInfo info) : base(info)
        {
            InitTarget();
        }

        /// <summary>
        /// 将图元设置到集合栈顶
        /// </summary>
        public virtual void BringToFront() 
        {
             // Site and Site.Abstract must be non-null; the reordering itself is done there.
             Site.Abstract.BringToFront(this);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public virtual void Delete()
		{
		}

        /// <summary>
        /// 触发键盘按下事件
        /// </summary>
        /// <param name="e">KeyEventArgs</param>
        protected internal virtual void DoKeyDown(KeyEventArgs e)
        {
            // KeyDown, KeyPress and KeyUp are public delegate fields, not events, so they are null
            // until assigned and outside code can also replace them.
            if (KeyDown != null)
                KeyDown(this, e);
        }

        /// <summary>
        /// 触发按键事件
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        protected internal virtual void DoKeyPress(KeyPressEventArgs e)
        {
            if (KeyPress != null)
                KeyPress(this, e);
        }
        /// <summary>
        /// 触发键盘弹起事件
        /// </summary>
        /// <param name="e">KeyEventArgs</param>
        protected internal virtual void DoKeyUp(KeyEventArgs e)
        {
            if (KeyUp != null)
                KeyUp(this, e);
        }
        
        /// <summary>
        /// 鼠标进入时事件处理
        /// </summary>
        protected internal override void DoMouseEnter()
        {
            // Entity's handler runs first, setting the hover flag and redrawing; the hint then
            // appears only when the target is not selected.
            base.DoMouseEnter();
            if (!mSelected)
            {
                DisplayHint();
            }

        }

        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        protected internal override void DoMouseLeave()
        {
            base.DoMouseLeave();
            // The hint is hidden on leave whether or not the target is selected.
            HideHint();
        }

        /// <summary>
        /// 鼠标移动处理动作
        /// </summary>
        protected internal override void DoMouseMove(MouseButtons button, int clicks, int x, int y, int delta)
		{
			base.DoMouseMove(button, clicks, x, y, delta);
			// Hovered stays true between enter and leave, so moving over an unselected target
			// keeps the hint shown and moving over a selected one hides it.
			if (Hovered && !mSelected)
				DisplayHint();
			else
				HideHint();
		}

        /// <summary>
        /// 选中操作
        /// </summary>
        protected virtual void DoSelect()
        {
            if (Select != null)
                Select(this, new EventArgs());
        }

        /// <summary>
        /// 释放图元选中状态
        /// </summary>
        protected virtual void DoUnselect()
        {
            if (Unselect != null)
                Unselect(this, new EventArgs());
        }

        /// <summary>
        /// 获取鼠标在某个坐标点时的光标形状
        /// </summary>
        /// <param name="p">坐标点</param>
        /// <returns>光标</returns>
        public override Cursor GetCursor(PointF p)
        {
            // A selected target shows the selection cursor from MouseCursors; otherwise the
            // default from Entity is used.
            if (Selected)
                return MouseCursors.Select;
            return base.GetCursor(p);
        }

        /// <summary>
        /// 获取序列化后Target需要的数据
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Target writes no extra keys, so the selection state and tracker are not serialized.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// 初始化图元
        /// </summary>
        private void InitTarget()
        {

        }

        /// <summary>
        /// 将图元设置到集合栈底
        /// </summary>
        public virtual void SendToBack()
        {
            Site.Abstract.SendToBack(this);
        }
        /// <summary>
        /// 设置图元的选中状态
        /// </summary>
        /// <param name="Value">是否选中</param>
        internal void SetSelected(bool Value)
        {
            // Events fire only on a real change. For example, SetSelected(true) called twice
            // raises Select once.
            if (mSelected != Value)
            {
                mSelected = Value;
                if (Value)
                    DoSelect();
                else
                    DoUnselect();
            }
        }

        protected internal virtual void DoDragDrop(DragEventArgs drgevent)
        {
            if (DragDrop != null) DragDrop(this, drgevent);
        }

        protected internal virtual void DoDragEnter(DragEventArgs drgevent)
        {
            if (DragEnter != null) DragEnter(this, drgevent);
        }


        /// <summary>
        /// 获取修改后的区域
        /// </summary>
        protected internal virtual RectangleF AfreshRectangle
        {
            get
            {
                // The base returns RectangleF.Empty; subclasses supply real bounds.
                return RectangleF.Empty;
            }
        }

        /// <summary>
        /// 获取图元区域
        /// </summary>
        protected internal virtual RectangleF Rectangle
        {
            get
            {
                return RectangleF.Empty;
            }
        }


        /// <summary>
        /// 获取和设置是否选中
        /// </summary>
        [Browsable(false)]
        [Description("是否选中")]
        public virtual bool Selected
        {
            get
            {
                return mSelected;
            }
            set
            {
                // The flag is not changed here; it changes only through SetSelected. This setter
                // just asks Site.Abstract to select or deselect the target, so Site must be set.
                if (mSelected != value)
                {
                    if (value)
                    Site.Abstract.Selected(this);
                    else
                    Site.Abstract.Deselect(this);
                }
            }
        }

        /// <summary>
        /// 获取和设置跟踪器
        /// </summary>
        [Browsable(false)]
        public virtual Tracker Tracker
        {
            get
            {
                return mTracker;
            }
            set
            {
                // The tracker is stored as given.
                mTracker = value;
            }
        }
    }
}
