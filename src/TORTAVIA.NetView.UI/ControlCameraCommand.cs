namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 云台控制命令, 其数值作为命令号交给播放控件
    /// </summary>
    public enum ControlCameraCommand
    {
        /// <summary>
        /// 灯光电源
        /// </summary>
        Light_PowerOn,
        /// <summary>
        /// 雨刷电源
        /// </summary>
        Wiper_PowerOn,
        /// <summary>
        /// 风扇电源
        /// </summary>
        Fan_PowerOn,
        /// <summary>
        /// 加热器电源
        /// </summary>
        Heater_PowerOn,
        /// <summary>
        /// 辅助设备电源
        /// </summary>
        AUX_PowerOn,
        /// <summary>
        /// 倍率变大
        /// </summary>
        Zoom_In,
        /// <summary>
        /// 倍率变小
        /// </summary>
        Zoom_Out,
        /// <summary>
        /// 焦点前调
        /// </summary>
        Focus_In,
        /// <summary>
        /// 焦点后调
        /// </summary>
        Focus_Out,
        /// <summary>
        /// 光圈扩大
        /// </summary>
        Iris_Enlarge,
        /// <summary>
        /// 光圈变小
        /// </summary>
        Iris_Shring,
        /// <summary>
        /// 云台向上
        /// </summary>
        Tilt_Up,
        /// <summary>
        /// 云台向下
        /// </summary>
        Tilt_Down,
        /// <summary>
        /// 云台向左
        /// </summary>
        Pan_Left,
        /// <summary>
        /// 云台向右
        /// </summary>
        Pan_Right,
        /// <summary>
        /// 云台自动
        /// </summary>
        Pan_Auto,
        /// <summary>
        /// 设置预置位
        /// </summary>
        Set_Preset,
        /// <summary>
        /// 删除预置位
        /// </summary>
        Clear_Preset,
        /// <summary>
        /// 转到预置位
        /// </summary>
        GoTo_Preset
    }
}
