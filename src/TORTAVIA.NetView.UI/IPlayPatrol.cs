using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 播放巡回的动作
    /// </summary>
    public interface IPlayPatrol
    {
        /// <summary>
        /// 返回巡回器
        /// </summary>
        object Patrolor { get; }

        /// <summary>
        /// 返回上一次执行的巡回器
        /// </summary>
        object LastPatrolor { get; }

        /// <summary>
        /// 播放巡回
        /// </summary>
        /// <param name="Patrolor">巡回器</param>
        /// <param name="Camera">摄像机</param>
        /// <param name="PrePosition">预置点</param>
        /// <returns>播放巡回是否成功</returns>
        bool PlayPatrol(object Patrolor, CameraDevice Camera, PreSetPosition PrePosition);

        /// <summary>
        /// 播放巡回
        /// </summary>
        /// <param name="Patrolor">巡回器</param>
        /// <param name="Camera">摄像机</param>
        /// <param name="PrePosition">预置点</param>
        /// <param name="Description">巡回描述信息</param>
        /// <returns>播放巡回是否成功</returns>
        bool PlayPatrol(object Patrolor, CameraDevice Camera, PreSetPosition PrePosition,string Description);
        /// <summary>
        /// 停止巡回
        /// </summary>
        /// <returns>停止巡回是否成功</returns>
        bool StopPatrol();
    }
}
