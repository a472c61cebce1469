using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 预置点控制
    /// </summary>
    public interface IPresetPositionControl
    {
        /// <summary>
        /// 添加预置点
        /// </summary>
        /// <param name="PreSetPosition">预置点</param>
        /// <returns>添加预置点是否成功</returns>
        bool AddPresetPosition(PreSetPosition PreSetPosition);
        /// <summary>
        /// 移除预置点
        /// </summary>
        /// <param name="PreSetPosition">预置点</param>
        /// <returns>移除预置点是否成功</returns>
        bool RemovePresetPosition(PreSetPosition PreSetPosition);
        /// <summary>
        /// 转向预置点
        /// </summary>
        /// <param name="PreSetPosition">预置点</param>
        /// <returns>转向预置点是否成功</returns>
        bool GoToPresetPosition(PreSetPosition PreSetPosition);
    }
}
