/*
 * Wraps the base video player's pan, tilt, zoom, iris and focus commands so that each continuous
 * operation also keeps a flag callers can poll. Every Begin method sets its flag and forwards to
 * the base method of the same name. Every End method forwards and clears it, so a flag reads true
 * from its Begin call until the matching End. The methods are declared with new, so they hide the
 * base ones rather than override them: a call made through a reference typed as ViewPlay runs the
 * base version and leaves the flags unchanged. Auto-pan keeps no flag of its own and reports the
 * base class's IsPanAutoRun instead.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 提供<see cref="IControlableViewPlay"/>接口的视频播放类
    /// </summary>
    public class NewControlableViewPlay : ViewPlay, IControlableViewPlay
    {
        #region 成员变量

        /// <summary>
        /// One flag per continuous direction or lens operation. Each starts false and is changed
        /// only by its own Begin/End pair below. Starting one operation does not reset the others,
        /// so several flags can be true at the same time.
        /// </summary>
        private bool m_IsUpping;
        private bool m_IsDownning;
        private bool m_IsRighting;
        private bool m_IsLefting;
        private bool m_IsZoomOutting;
        private bool m_IsZoomInning;
        private bool m_IsIRISEnlarging;
        private bool m_IsIRISShring;
        private bool m_IsFocusOuting;
        private bool m_IsFocusIning;

        #endregion

        #region IControlableViewPlay Members

        #region 上下左右操作

        /// <summary>向上移动状态。默认值false。是否正在操作。</summary>
        public bool IsUpping
        {
            get { return m_IsUpping; }
        }
        /// <summary>
        /// 开始向上移动
        /// </summary>
        public new void BeginUp()
        {
            // The flag is set before the base call, so if base.BeginUp throws, IsUpping stays true
            // until EndUp runs. All the other Begin methods use the same order.
            m_IsUpping = true;
            base.BeginUp();
        }
        /// <summary>
        /// 结束向上移动
        /// </summary>
        public new void EndUp()
        {
            // Here the base call comes first and the flag is cleared after it, so a throw from
            // base.EndUp leaves IsUpping true. The down, right, left and zoom End methods use this
            // same order.
            base.EndUp();
            m_IsUpping = false;
        }

        /// <summary>向下移动状态。默认值false。是否正在操作。</summary>
        public bool IsDownning
        {
            get { return m_IsDownning; }
        }
        /// <summary>
        /// 开始向下移动
        /// </summary>
        public new void BeginDown()
        {
            m_IsDownning = true;
            base.BeginDown();
        }
        /// <summary>
        /// 结束向下移动
        /// </summary>
        public new void EndDown()
        {
            base.EndDown();
            m_IsDownning = false;
        }

        /// <summary>向右移动状态。默认值false。是否正在操作。</summary>
        public bool IsRighting
        {
            get { return m_IsRighting; }
        }
        /// <summary>
        /// 开始向右移动
        /// </summary>
        public new void BeginRight()
        {
            m_IsRighting = true;
            base.BeginRight();
        }
        /// <summary>
        /// 结束向右移动
        /// </summary>
        public new void EndRight()
        {
            base.EndRight();
            m_IsRighting = false;
        }

        /// <summary>向左移动状态。默认值false。是否正在操作。</summary>
        public bool IsLefting
        {
            get { return m_IsLefting; }
        }
        /// <summary>
        /// 开始向左移动
        /// </summary>
        public new void BeginLeft()
        {
            m_IsLefting = true;
            base.BeginLeft();
        }
        /// <summary>
        /// 结束向左移动
        /// </summary>
        public new void EndLeft()
        {
            base.EndLeft();
            m_IsLefting = false;
        }

        /// <summary>方向自动巡航状态。</summary>
        public bool IsPanAuto
        {
            // No local field backs this property. It returns the base class's IsPanAutoRun, so its
            // value follows however the base class maintains that state.
            get { return IsPanAutoRun; }
        }
        /// <summary>
        /// 开始方向自动巡航功能
        /// </summary>
        public new void BeginPanAuto()
        {
            // Only forwards to the base method. Redeclaring it with new gives it the same hiding
            // behaviour as the other Begin/End methods without adding any state.
            base.BeginPanAuto();
        }
        /// <summary>
        /// 结束方向自动巡航功能
        /// </summary>
        public new void EndPanAuto()
        {
            base.EndPanAuto();
        }

        #endregion

        #region 镜头控制

        /// <summary>镜头缩小状态。默认值false。是否正在操作。</summary>
        public bool IsZoomOutting
        {
            get { return m_IsZoomOutting; }
        }
        /// <summary>
        /// 开始镜头缩小操作
        /// </summary>
        public new void BeginZoomOut()
        {
            m_IsZoomOutting = true;
            base.BeginZoomOut();
        }
        /// <summary>
        /// 结束镜头缩小操作
        /// </summary>
        public new void EndZoomOut()
        {
            base.EndZoomOut();
            m_IsZoomOutting = false;
        }

        /// <summary>镜头放大状态。默认值false。是否正在操作。</summary>
        public bool IsZoomInning
        {
            get { return m_IsZoomInning; }
        }
        /// <summary>
        /// 开始镜头放大操作
        /// </summary>
        public new void BeginZoomIn()
        {
            m_IsZoomInning = true;
            base.BeginZoomIn();
        }
        /// <summary>
        /// 结束镜头放大操作
        /// </summary>
        public new void EndZoomIn()
        {
            base.EndZoomIn();
            m_IsZoomInning = false;
        }

        /// <summary>光圈变大状态。默认值false。是否正在操作。</summary>
        public bool IsIRISEnlarging
        {
            get { return m_IsIRISEnlarging; }
        }
        /// <summary>
        /// 开始光圈放大操作
        /// </summary>
        public new void BeginIRISEnlarge()
        {
            m_IsIRISEnlarging = true;
            base.BeginIRISEnlarge();
        }
        /// <summary>
        /// 结束光圈放大操作
        /// </summary>
        public new void EndIRISEnlarge()
        {
            // Unlike the movement and zoom End methods, the iris and focus End methods clear their
            // flag before the base call. The flag therefore already reads false while
            // base.EndIRISEnlarge runs, and it stays false even if that call throws.
            m_IsIRISEnlarging = false;
            base.EndIRISEnlarge();
        }

        /// <summary>光圈变小状态。默认值false。是否正在操作。</summary>
        public bool IsIRISShring
        {
            get { return m_IsIRISShring; }
        }
        /// <summary>
        /// 开始光圈缩小操作
        /// </summary>
        public new void BeginIRISShring()
        {
            m_IsIRISShring = true;
            base.BeginIRISShring();
        }
        /// <summary>
        /// 结束光圈缩小操作
        /// </summary>
        public new void EndIRISShring()
        {
            m_IsIRISShring = false;
            base.EndIRISShring();
        }

        /// <summary>焦距变大状态。默认值false。是否正在操作。</summary>
        public bool IsFocusOuting
        {
            get { return m_IsFocusOuting; }
        }
        /// <summary>
        /// 开始焦距变大操作
        /// </summary>
        public new void BeginFocusOut()
        {
            m_IsFocusOuting = true;
            base.BeginFocusOut();
        }
        /// <summary>
        /// 结束焦距变大操作
        /// </summary>
        public new void EndFocusOut()
        {
            m_IsFocusOuting = false;
            base.EndFocusOut();
        }

        /// <summary>焦距变近状态。默认值false。是否正在操作。</summary>
        public bool IsFocusIning
        {
            get { return m_IsFocusIning; }
        }
        /// <summary>
        /// 开始焦距变近操作
        /// </summary>
        public new void BeginFocusIn()
        {
            m_IsFocusIning = true;
            base.BeginFocusIn();
        }
        /// <summary>
        /// 结束焦距变近操作
        /// </summary>
        public new void EndFocusIn()
        {
            m_IsFocusIning = false;
            base.EndFocusIn();
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// 提供<see cref="IControlContestViewPlay"/>接口的可控视频播放UI类
    /// </summary>
    public class ControlContestViewPlay : NewControlableViewPlay, IControlContestViewPlay
    {
    }
}
