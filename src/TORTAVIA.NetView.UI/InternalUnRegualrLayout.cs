/*
 * Base for layouts whose panes differ in size, where up, down, left and right cannot be worked out
 * from a grid. Derived classes fill DirectionMatrix, and the four directional moves are handed to
 * an InternalDirectionManager built from this layout and that matrix. The manager is recreated
 * whenever these classes refill RealList or reorder it by a drag. Next simply steps through the
 * indexes with wraparound.
 */
using System;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 管理上下左右位置关系的接口
    /// </summary>
    public class InternalUnRegualrLayout : AbstractLayoutEngine
    {
        private AbstractDirectionManager m_DirectionManager;
        /// <summary>
        /// 用于确定上下左右的矩阵
        /// </summary>
        protected byte[,] DirectionMatrix;
        public InternalUnRegualrLayout()
        {
            // OnFillData and DragedControl both replace this manager, so the matrix in use is the
            // one present at the latest of those calls.
            m_DirectionManager = new InternalDirectionManager(this, DirectionMatrix);
        }
        /// <summary>
        /// 当前选中项
        /// </summary>
        private int cIndex
        {
            get
            {
                if (SelectedControl == null) { return 0; }
                int index = RealList.IndexOf(SelectedControl);
                return index < 0 ? 0 : index;
            }
        }
        #region ILayout 成员
        /// <summary>
        /// 获得下一个有效控件
        /// </summary>
        public override void Next()
        {
            // Wraps using the pane count. Example: with 6 panes, index 5 goes to 0.
            int cindex = (cIndex + 1) % m_VideoCount;
            m_Owner.Controls[cindex].Select();
        }
        /// <summary>
        /// 上一个 
        /// </summary>
        public override void Up()
        {
            m_DirectionManager.Up();
        }
        /// <summary>
        /// 下一个
        /// </summary>
        public override void Down()
        {
            m_DirectionManager.Down();
        }
        /// <summary>
        /// 左边
        /// </summary>
        public override void Left()
        {
            m_DirectionManager.Left();
        }
        /// <summary>
        /// 右边
        /// </summary>
        public override void Right()
        {
            m_DirectionManager.Right();
        }
        /// <summary>
        /// 拖拽之后需要,更新布局的方向矩阵
        /// </summary>
        /// <param name="SouControl"></param>
        /// <param name="DesControl"></param>
        protected override void DragedControl(Control SouControl, Control DesControl)
        {
            // RealList is swapped first, so the manager built next sees the new order.
            base.DragedControl(SouControl, DesControl);
            //需要拖拽之后,交换方向
            m_DirectionManager = new InternalDirectionManager(this, DirectionMatrix);
        }
        /// <summary>
        /// 重置数据之后,需要,更新布局的方向矩阵
        /// </summary>
        protected override void OnFillData()
        {
            // RealList is refilled first, so the new manager is created against the fresh list.
            base.OnFillData();
            //管理控件上下左右
            m_DirectionManager = new InternalDirectionManager(this, DirectionMatrix);
        }
        #endregion
    }
}
