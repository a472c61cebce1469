using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 实时视图的播放显示,可控类型
    /// </summary>
    public interface IControlableViewPlay : IViewPlay, IControlContest
    {
        /// <summary>
        /// 获取或设置 灯光的开关状态
        /// </summary>
        Power LightPower { get; set; }
        /// <summary>
        /// 获取或设置 风扇的开关状态
        /// </summary>
        Power FanPower { get; set; }
        /// <summary>
        /// 获取或设置 雨刷的开关状态
        /// </summary>
        Power WiperPower { get; set; }
        /// <summary>
        /// 获取或设置 加温器的开关状态
        /// </summary>
        Power HeaterPower { get; set; }
        /// <summary>
        /// 获取或设置 辅助开关的开关状态
        /// </summary>
        Power AUXPower { get; set; }

        #region 云台的基本操作
        /// <summary>
        /// 获取 云台向上活动是否开始(不是继续活动)
        /// </summary>
        bool IsUpping { get; }
        /// <summary>
        /// 开始云台向上活动
        /// </summary>
        void BeginUp();
        /// <summary>
        /// 停止云台向上活动
        /// </summary>
        void EndUp();

        /// <summary>
        /// 获取 云台向下活动是否开始(不是继续活动)
        /// </summary>
        bool IsDownning { get; }
        /// <summary>
        /// 开始云台向下活动
        /// </summary>
        void BeginDown();
        /// <summary>
        /// 停止云台向下活动
        /// </summary>
        void EndDown();

        /// <summary>
        /// 获取 云台局右活动是否开始(不是继续活动)
        /// </summary>
        bool IsRighting { get; }
        /// <summary>
        /// 云台向右活动
        /// </summary>
        void BeginRight();
        /// <summary>
        /// 停止云台向右活动
        /// </summary>
        void EndRight();

        /// <summary>
        /// 获取 云台局左活动是否开始(不是继续活动)
        /// </summary>
        bool IsLefting { get; }
        /// <summary>
        /// 云台向左活动
        /// </summary>
        void BeginLeft();
        /// <summary>
        /// 停止云台向左活动
        /// </summary>
        void EndLeft();

        /// <summary>
        /// 获取 云台自动活动是否开始(不是继续活动)
        /// </summary>
        bool IsPanAutoRun { get; }
        /// <summary>
        /// 云台向自动活动
        /// </summary>
        void BeginPanAuto();
        /// <summary>
        /// 停止云台向自动活动
        /// </summary>
        void EndPanAuto();

        /// <summary>
        /// 获取 云台局外变倍活动是否开始(不是继续活动)
        /// </summary>
        bool IsZoomOutting { get; }
        /// <summary>
        /// 云台向外变倍活动
        /// </summary>
        void BeginZoomOut();
        /// <summary>
        /// 停止云台向外变倍活动
        /// </summary>
        void EndZoomOut();

        /// <summary>
        /// 获取 云台局内变倍活动是否开始(不是继续活动)
        /// </summary>
        bool IsZoomInning { get; }
        /// <summary>
        /// 云台向内变倍活动
        /// </summary>
        void BeginZoomIn();
        /// <summary>
        /// 停止云台向内变倍活动
        /// </summary>
        void EndZoomIn();

        /// <summary>
        /// 获取 IRS的光圈放大活动是否开始(不是继续活动)
        /// </summary>
        bool IsIRISEnlarging { get; }
        /// <summary>
        /// 光圈放大
        /// </summary>
        void BeginIRISEnlarge();
        /// <summary>
        /// 停止光圈放大
        /// </summary>
        void EndIRISEnlarge();

        /// <summary>
        /// 获取 IRS的光圈缩小活动是否开始(不是继续活动)
        /// </summary>
        bool IsIRISShring { get; }
        /// <summary>
        /// 光圈缩小
        /// </summary>
        void BeginIRISShring();
        /// <summary>
        /// 停止光圈缩小
        /// </summary>
        void EndIRISShring();

        /// <summary>
        /// 获取 IRS的焦距拉近活动是否开始(不是继续活动)
        /// </summary>
        bool IsFocusOuting { get; }
        /// <summary>
        /// 焦距拉近
        /// </summary>
        void BeginFocusOut();
        /// <summary>
        /// 停止焦距拉近
        /// </summary>
        void EndFocusOut();

        /// <summary>
        /// 获取 IRS的焦距拉进活动是否开始(不是继续活动)
        /// </summary>
        bool IsFocusIning { get; }
        /// <summary>
        /// 焦距拉进
        /// </summary>
        void BeginFocusIn();
        /// <summary>
        /// 停止焦距拉进
        /// </summary>
        void EndFocusIn();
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
        /// <summary>
        /// 获取或设置 控制速度
        /// </summary>
        int ControlSpeed { get; set; }
        #endregion
    }
}
