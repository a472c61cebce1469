using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 实时视图的播放显示
    /// </summary>
    public interface IViewPlay:IPlay, IPlayPatrol,IDisposable
    {
        #region 事件
        /// <summary>
        /// 播放图像前
        /// </summary>
         event EventHandler BeforePlayVideo;
        /// <summary>
        /// 播放图像后
        /// </summary>
         event EventHandler AfterPlayVideo;
        /// <summary>
        /// 停止图像前
        /// </summary>
         event EventHandler BeforeStopVideo;
        /// <summary>
        /// 停止图像后
        /// </summary>
         event EventHandler AfterStopVideo;
        #endregion

        /// <summary>
        /// 返回当前播放的摄像机
        /// </summary>
        CameraDevice CameraDevice { get; }
        /// <summary>
        /// 返回上一次播放过的摄像机
        /// </summary>
        CameraDevice LastCameraDevice { get; }
        /// <summary>
        /// 播放模式
        /// </summary>
        PlayModel VideoPlayModel { get; set; }

        /// <summary>
        /// 获取当前播放视图的状态
        /// </summary>
        ViewPlayStates CurrentPlayState { get; }
        /// <summary>
        /// 是否录像
        /// </summary>
        bool IsRecord2 { get; set; }
        /// <summary>
        /// 是否在巡回
        /// </summary>
        bool IsPatrol2 { get; set; }
        /// <summary>
        /// 播放video
        /// </summary>
        /// <param name="CameraDevice">摄像机</param>
        bool PlayVideo(CameraDevice CameraDevice);
        /// <summary>
        /// 播放视频
        /// </summary>
        /// <returns></returns>
        bool PlayVideo();
        /// <summary>
        /// 停止视频
        /// </summary>
        bool StopVideo();
    }
    /// <summary>
    /// 播放模式
    /// </summary>
    public enum PlayModel
    {
        /// <summary>
        /// 流畅
        /// </summary>
        Fluency,
        /// <summary>
        /// 实时
        /// </summary>
        RealTime
    }

    /// <summary>
    /// 播放视图的播放状态
    /// </summary>
    public enum ViewPlayStates
    { 
        /// <summary>
        /// 正在实时画面
        /// </summary>
        RealPlay,
        /// <summary>
        /// 走巡回
        /// </summary>
        PatrolPlay,
        /// <summary>
        /// 文件播放
        /// </summary>
        FilePlayBack,
        /// <summary>
        /// 正常实时画面(RealPlay 的别名)
        /// </summary>
        Normal = RealPlay,
        /// <summary>
        /// 巡回(PatrolPlay 的别名)
        /// </summary>
        Patrol = PatrolPlay
    }
}
