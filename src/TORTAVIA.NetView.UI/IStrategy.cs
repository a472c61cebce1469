using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 视频预览策略接口。
    /// </summary>
    public interface IStrategy
    {
        event EventHandler StateChanged;

        /// <summary>
        /// RestoreOrder is what the R shortcut calls on the strategy.
        /// </summary>
        event EventHandler RestoreDefaultOrder;

        event EventHandler<ScreenModeChangedEventArgs> ScreenModeChanged;

        /// <summary>
        /// 获得或设置全屏模式
        /// </summary>
        ScreenMode ScreenMode { get; set; }

        /// <summary>
        /// Register of the layout used for full screen mode, kept apart from LayoutRegister.
        /// </summary>
        ILayoutRegister FullScreenLayoutRegister { get; }

        /// <summary>
        /// 获得当前登记的布局
        /// </summary>
        IList<ILayoutRegister> LayoutRegister { get; }
        
        /// <summary>
        /// 获取当前提供支持的所有布局窗格
        /// </summary>
        IList<LayoutEngine> Layouts { get; }
        
        /// <summary>
        /// 获取当前是否使用选择获得焦点
        /// </summary>
        bool IsFocusedPlay { get; }

        /// <summary>
        /// 获得当前是否锁定布局
        /// </summary>
        bool LockLayout { get; }
        
        /// <summary>
        /// 获得环循下一布局
        /// </summary>
        AbstractLayoutEngine CycleNextLayout { get;  }

        /// <summary>
        /// 获得当前布局的下一布局。但如果这个布局没有转换过的情况下，那么将会使用<seealso cref="IStrategy.CycleNextLayout"/>。
        /// </summary>
        AbstractLayoutEngine NextLayout { get; }
        
        /// <summary>
        /// 获得当前布局的前一布局。但如果这个布局没有转换过的情况下，那么将会使用<seealso cref="IStrategy.CyclePreviewLayout"/>。
        /// </summary>
        AbstractLayoutEngine PreviewLayout { get; }

        /// <summary>
        /// 获得环循前一布局
        /// </summary>
        AbstractLayoutEngine CyclePreviewLayout { get; }

        /// <summary>
        /// Read side of the setting changed through UpdateIsAllowUserExtendLayout.
        /// </summary>
        bool IsAllowUserExtendLayout { get; }

        /// <summary>
        /// Settable, so a strategy can be attached to a manager after it is created.
        /// </summary>
        ViewPlayManager Owner { get; set; }

        /// <summary>
        /// 获取播放器当前所在的布局
        /// </summary>
        /// <param name="ViewPlay">视频播放器</param>
        AbstractLayoutEngine GetFirstLayoutByViewPlay(Control ViewPlay);

        /// <summary>
        /// 跳转到当前播放器的所在布局
        /// </summary>
        /// <param name="ViewPlay"></param>
        void GotoLayout(Control ViewPlay);

        /// <summary>
        /// 获取一个空闲播放器
        /// </summary>
        /// <returns></returns>
        IPlay GetFreeViewPlay();

        /// <summary>
        /// 回复视频默认位置
        /// </summary>
        void RestoreOrder();

        /// <summary>
        /// 如果用户配置选择获得焦点状态改变时引发
        /// </summary>
        /// <param name="IsFocusedPlay"></param>
        void UpdateIsFocusedPlay(bool IsFocusedPlay);

        /// <summary>
        /// 如果用户配置自动开关视频的状态改变时引发
        /// </summary>
        /// <param name="IsAutoLayout"></param>
        void UpdateIsAutoLayout(bool IsAutoLayout);

        /// <summary>
        /// Changes the value returned by IsAllowUserExtendLayout.
        /// </summary>
        void UpdateIsAllowUserExtendLayout(bool IsAllowUserExtendLayout);
    }

}
