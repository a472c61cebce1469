using System;
using ICSharpCode.Core;
using System.Windows.Forms;
using System.Timers;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 播放窗口的基本接口
    /// </summary>

    public interface IPlay
    {
        #region 事件
        /// <summary>
        /// 初始化前
        /// </summary>
        event EventHandler BeforeInitialize;
        /// <summary>
        /// 初始化后
        /// </summary>
        event EventHandler AfterInitialize;
        /// <summary>
        /// 反初始化前
        /// </summary>
        event EventHandler BeforeUnInitialize;
        /// <summary>
        /// 反初始化后
        /// </summary>
        event EventHandler AfterUnInitialize;

        /// <summary>
        /// 录像前
        /// </summary>
        event EventHandler<RecordEventArgs> BeforeRecording;
        /// <summary>
        /// 录像后
        /// </summary>
        event EventHandler<RecordEventArgs> AfterRecording;

        /// <summary>
        /// 保存图片后
        /// </summary>
        event EventHandler<PictureSavedEventArgs> PictureSaved;

        /// <summary>
        /// 改变声音后
        /// </summary>
        event EventHandler SoundChanged;
        /// <summary>
        /// 状态改变后
        /// </summary>
        event EventHandler<StateEventArgs> StateChange;
        /// <summary>
        /// 收到数据的速度改变
        /// </summary>
        event EventHandler<DataRateEventArgs> ReceivingDataRate;
        /// <summary>
        /// 文件丢失的速度改变
        /// </summary>
        event EventHandler<DataLoseRateArgs> LosingDataRate;
        /// <summary>
        /// 跟随鼠标方向
        /// </summary>
        event EventHandler<NotifySelectRECTArgs> NotifySelectRECT;
        /// <summary>
        /// 放大改变
        /// </summary>
        event EventHandler<MagnifyEventArgs> MagnifyChanged;
        /// <summary>
        /// 播放图像前
        /// </summary>
        event EventHandler BeforePlayAction;
        /// <summary>
        /// 播放图像后
        /// </summary>
        event EventHandler AfterPlayAction;
        /// <summary>
        /// 停止图像前
        /// </summary>
        event EventHandler BeforeStopAction;
        /// <summary>
        /// 停止图像后
        /// </summary>
        event EventHandler AfterStopAction;

        /// <summary>
        /// 左键的操作发生状态变化时
        /// </summary>
        event EventHandler<MouseFunctionStateChangingEventArgs> MouseFunctionStateChanging;
        #endregion

        #region 属性
        /// <summary>
        /// 是否可用
        /// </summary>
        bool Selected { get; set; }
        /// <summary>
        /// 是否已经初始化
        /// </summary>
        bool Initialized { get;}
        /// <summary>
        /// 是否有声音
        /// </summary>
        bool Sound { get; set; }
        /// <summary>
        /// 是否正在录像
        /// </summary>
        bool IsRecording { get;}
        /// <summary>
        /// 是否正在播放
        /// </summary>
        bool IsPlaying { get;}
        /// <summary>
        /// 是否显示网络状况
        /// </summary>
        bool IsShowStateBar { get; set; }
        /// <summary>
        /// 数据速率
        /// </summary>
        double DataRate { get; }
        /// <summary>
        /// 文件丢失速率
        /// </summary>
        double LoseDataRate { get;}
        /// <summary>
        /// 允许保存图片
        /// </summary>
        bool EnableSavePicture { get; set; }
        /// <summary>
        /// 允许保存视频
        /// </summary>
        bool EnableSaveVideo { get; set; }
        /// <summary>
        /// 是否正在巡回
        /// </summary>
        bool IsPatroling { get; }
        /// <summary>
        /// 编号
        /// </summary>
        int VideoNo { get; set; }
        /// <summary>
        /// 鼠标功能状态
        /// </summary>
        MouseFunction MouseFunctionState { get; set; }
        /// <summary>
        /// 窗口的放大状态
        /// </summary>
        VideoMagnify PartMagnifyState { get; }


        /// <summary>
        /// 恢复视频窗口大小,相当于点击ReBack按钮
        /// </summary>
        void ReStoreVideo();

        #region 选中状态窗口框颜色
        /// <summary>
        /// 获取或设置播放时选中方形的颜色
        /// </summary>
        System.Drawing.Color PlayingSelectedFrameColor { get;set;}
        /// <summary>
        /// 获取或设置停止播放时选中方形的颜色
        /// </summary>
        System.Drawing.Color StoppedSelectedFrameColor { get; set; }
        /// <summary>
        /// 获取或设置默认方形的颜色
        /// </summary>
        System.Drawing.Color DefaultFrameColor { get; set; }
        /// <summary>
        /// 获取或设置失去焦点时选中方形的颜色
        /// </summary>
        System.Drawing.Color DeactivateSelectedFrameColor { get; set; }

        #endregion

        /// <summary>
        /// 获取或设置是否在右键时自动获取当前视图窗口右键菜单
        /// </summary>
        bool IsAutoContextMenu { get; set; }

        /// <summary>
        /// 获取播放窗口状态栏
        /// </summary>
        Control StateBar { get; }
        #endregion


        #region 方法
        /// <summary>
        /// 初始化播放窗口
        /// </summary>
        /// <param name="ServerIP">登陆服务器的IP</param>
        /// <param name="ServerPort">登录服务器的端口</param>
        /// <param name="UserId">用户名</param>
        /// <returns> 成功否。</returns>
        bool Initialize(string ServerIP, int ServerPort, string UserId);
        /// <summary>
        /// 反初始化窗口
        /// </summary>
        void UnInitialize();
        /// <summary>
        /// 保存图片到文件fileName,后缀以.bmp结尾.
        /// </summary>
        /// <param name="PictureFullName">要保存的文件路径，包括文件名 ,以.bmp结尾.</param>
        /// <returns>保存是否成功。</returns>
        bool SavePicture(string PictureFullName);
        /// <summary>
        /// 开始录像
        /// </summary>
        /// <param name="VideoFullName">要保存的视频全名称(包括路径和文件名)，　以.asf结尾.</param>
        /// <returns>成功否</returns>
        bool StartRecordVideo(string VideoFullName);
        /// <summary>
        /// 停止录像
        /// </summary>
        /// <returns>成功否</returns>
        bool StopRecordVideo();
        #endregion


    }
    /// <summary>
    /// 鼠标左链的动作
    /// </summary>
    public enum MouseFunction
    {
        /// <summary>
        /// 鼠标左链的动作是正常的
        /// </summary>
        Normal,
        /// <summary>
        /// 鼠标左链的动作是放大缩小窗口
        /// </summary>
        Magnify,
        /// <summary>
        /// 鼠标左链的动作是控制摄像头的位置
        /// </summary>
        Control,
        /// <summary>
        /// 鼠标控制(Control 的别名)
        /// </summary>
        MouseControl = Control,
        /// <summary>
        /// 局部放大(Magnify 的别名)
        /// </summary>
        MagnifyPart = Magnify
    }

    /// <summary>
    /// 播放状态
    /// </summary>
    public enum PlayStateType 
    {
        /// <summary>
        /// 其它状态
        /// </summary>
        Other = 0,
        /// <summary>
        /// 正在初试化服务器IP和端口 
        /// </summary>
        Ready,
        /// <summary>
        /// 正在连接服务器 
        /// </summary>
        Connecting,
        /// <summary>
        /// 正在连接成功 
        /// </summary>
        Connected,
        /// <summary>
        /// 正在连接失败 
        /// </summary>
        Connected_Fail,
        /// <summary>
        /// 正在获取路由 
        /// </summary>
        Getting_Router,
        /// <summary>
        /// 正在重新连接 
        /// </summary>
        ReConnecting,

        /// <summary>
        /// 正在请求视频 
        /// </summary>
        Requesting_Video,
        /// <summary>
        /// 请求视频失败 
        /// </summary>
        Requested_Fail,
        /// <summary>
        ///  正在播放视频
        /// </summary>
        Playing,
        /// <summary>
        /// 正在播放并保存视频 
        /// </summary>
        Playing_Recording,
        /// <summary>
        /// 中断播放视频 
        /// </summary>
        Interrupt_Video,
        /// <summary>
        /// 中断保存视频 
        /// </summary>
        Interrupt_Recording,
        /// <summary>
        /// 停止 
        /// </summary>
        Stop,
        /// <summary>
        /// 获取路由超时 
        /// </summary>
        GettingRouter_Overtime,
        /// <summary>
        /// 没有路由 
        /// </summary>
        Geted_NonRouter,
        /// <summary>
        /// 请求视频超时 
        /// </summary>
        Requesting_Overtime,
        /// <summary>
        /// 连接服务器超时 
        /// </summary>
        Connecting_Overtime,
        /// <summary>
        /// 用户停止
        /// </summary>
        User_Halt,
        /// <summary>
        /// 连接时错误
        /// </summary>
        Connect_Error,
        /// <summary>
        /// 视频服务器下线
        /// </summary>
        PU_OffLine,
        /// <summary>
        /// 暂停播放视频文件
        /// </summary>
        Pause_Replay_VideoFile, //用于远程文件回放 專用
        /// <summary>
        /// COM初始化失败
        /// </summary>
        COM_INIT_Error,
      
    }

    /// <summary>
    /// 视频的局部放大状态
    /// </summary>
    public enum VideoMagnify
    {
        /// <summary>
        /// 未启动
        /// </summary>
        Stop =0,
        /// <summary>
        /// 已经启动放大
        /// </summary>
        Start,
        /// <summary>
        /// 已经恢复正常状态
        /// </summary>
        Reback,
        /// <summary>
        /// 未放大(Stop 的别名)
        /// </summary>
        NoMagnify = Stop
    }
}
